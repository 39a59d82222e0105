/*
 * Drives startup and login for the entry scene. Start sets up TCP, HTTP, message handling, Lua and
 * analytics unless the hall scene is already loaded. A login request then runs two chained
 * coroutines: an HTTP login that stores the character and session cookie, then a gateway request
 * that sends that cookie back and stores the gateway address and key before opening the World TCP
 * connection. HTTP errors show a retry box that restarts the whole chain, and offline mode skips
 * the network and loads the Hall scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using usercmd;
using System.Collections;
using Net;

public class Login : MonoBehaviour
{

	public InputField obj;

	void Start()
	{
        // In the hall scene, none of the setup below runs, so the input field stays as it is and
        // no services are initialised here.
        if (LoadSceneUtil.Instance.isHallScene())
        {
            return;
        }

		// 设置账号输入框不可见
		if (null != obj) {
			obj.gameObject.SetActive (false);
		}
        
        LSingleton<TcpHelper>.Instance.Init();

        GameObject http_obj = new GameObject ("Http");
		Http http = http_obj.AddComponent<Http> ();
		http.init ();

        MsgHandler.instance.Init();

        NetWorkModuleHelper nwm = SingletonForMono<NetWorkModuleHelper>.Instance;
        LuaManager.getInstance().reloadLua(false);
        SingletonForMono<UserDataAnalysisProxy>.Instance.initSDK();
    }

    public void ReqHttpLogin()
	{
        UserDataAnalysisProxy.onEvent("登录");

        // The account is the device's unique identifier, so each device logs in as one account;
        // the same value is also sent as the "dev" field.
        Globals.account = SystemInfo.deviceUniqueIdentifier;
        SampleDebuger.Log("Login.ReqHttpLogin: " + Globals.account);
		StartCoroutine(httpLogin());
	}

    public static WWWForm createLoginForm() {
        WWWForm form = new WWWForm();
        form.AddField("c", (int)MsgType.UserLogin);
        form.AddField("a", Globals.account);
        form.AddField("n", System.Uri.EscapeDataString(Globals.charName));
        string pwd = "";
        form.AddField("p", System.Uri.EscapeDataString(pwd));
        form.AddField("ver", System.Uri.EscapeDataString("1"));
        form.AddField("dev", System.Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier));
        form.AddField("device", System.Uri.EscapeDataString("android"));
        form.AddField("r", 1);
        form.AddField("phonetype", System.Uri.EscapeDataString(SystemInfo.deviceModel));
        form.AddField("switchacc", "0");

        // The signature is the MD5 of _Md5Key followed by the decimal value of the UserLogin
        // command, so it depends only on the command type and not on the other fields.
        string msgMd5 = Globals.ToMd5(Globals._Md5Key + (int)MsgType.UserLogin);
        form.AddField("sign", System.Uri.EscapeDataString(msgMd5));
        form.AddField("openid", System.Uri.EscapeDataString(string.Empty));

        
        return form;
    }
	

	IEnumerator httpLogin()
	{
		WWW login_result = new WWW (Globals._url,createLoginForm());
		//C#向WWW方法发送了一个POST请求“
		
        yield return login_result;
        // A transport error and a server MsgError reply both lead to the same retry prompt.
        if (!string.IsNullOrEmpty(login_result.error))
        {
            SampleDebuger.LogError("Error login request: " + login_result.error);
            loginFailTips();
        }
        else {
            // The body is parsed into a UMessage, and its command byte is checked before the
            // payload is read as RetLoginMsg.
            UMessage uMsg = UMessage.ParseHttp(login_result.bytes, login_result.bytes.Length);
            if (uMsg.MsgCmd == (byte)MsgType.MsgError) {
                SampleDebuger.LogError("Login.httpLogin: error 登陆失败 account: " + Globals.account);
                loginFailTips();
            }
            else {
                RetLoginMsg retLMsg = uMsg.ReadProto<RetLoginMsg>();
                Globals.charId = retLMsg.AccID;
                Globals.charName = retLMsg.Name;
                // The cookie store is emptied first, so only this login's SET-COOKIE value is sent
                // with the gateway request.
                Globals.cookies.Clear();
                Globals.cookies["COOKIE"] = login_result.responseHeaders["SET-COOKIE"];


                // The gateway request starts only after a successful login, because it needs the
                // cookie stored just above.
                StartCoroutine(RequestEnterGateway());
            }
        }
	}

	IEnumerator RequestEnterGateway(){
		//其他数据，会从这里的POST，原理和上面一样
        WWWForm form = new WWWForm();
        form.AddField("c", (int)MsgType.ReqConGateWay);
        form.AddField("ver", System.Uri.EscapeDataString("1"));
        form.AddField("model", "5");
        form.AddField("map", string.Empty);
        form.AddField("ticketnum", "0");
        form.AddField("teamid", "0");
        form.AddField("match", "0");
        string msgMd5 = Globals.ToMd5(Globals._Md5Key + (int)MsgType.ReqConGateWay);
        form.AddField("sign", System.Uri.EscapeDataString(msgMd5));
        form.AddField("param", System.Uri.EscapeDataString("0"));

        // The cookie dictionary is passed as request headers, which links this request to the
        // session from the login reply.
        WWW login_gateway = new WWW(Globals._url, form.data,Globals.cookies);
		yield return login_gateway;
        if (!string.IsNullOrEmpty(login_gateway.error))
        {
            SampleDebuger.LogError("Error gateway request: " + login_gateway.error);
            loginFailTips();
            yield break;
        }
        UMessage msg = UMessage.ParseHttp(login_gateway.bytes, login_gateway.bytes.Length);
        // Unlike a transport error, a MsgError reply here only logs and stops, without showing the
        // retry prompt.
        if (msg.MsgCmd == (byte)MsgType.MsgError) {
            SampleDebuger.LogError("Login.RequestEnterGateway: error 登陆失败 account: " + Globals.account);
            yield break;
        }
        RetConGateWay ackmsg = msg.ReadProto<RetConGateWay>();
        // The gateway address and key are stored in Globals before the World connection is
        // started.
        Globals.gateway_address = ackmsg.Addr;
        Globals.gateway_login_key = ackmsg.Key;

        //连接世界服务器
        LSingleton<TcpHelper>.Instance.ConnectServer (EConnectType.World);
    }

    void loginFailTips() {
        // Retry calls ReqHttpLogin, which reads the device ID again and runs both requests from
        // the start.
        ConfirmBox.create("登录失败, 请检查您的网络连接", ReqHttpLogin, null, "重试", "取消");
    }

    public void offlineMode() {

        UserDataAnalysisProxy.onEvent("离线模式");

        // The flag is set before the scene load, so code that runs in the Hall scene can already
        // see it.
        Globals.offlineMode = true;
        LoadSceneUtil.Instance.loadSceneAct("Hall", null);
    }
}
