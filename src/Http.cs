/*
 * Polls HTTP POST requests each frame and routes their replies. Requests are kept by request id
 * until done. Replies are parsed into UMessages and passed to a C# callback registered for the
 * command, or to Lua when none is registered. An error reply starts one relogin coroutine, which
 * refreshes the cookie and then resends the request remembered by the last Send.
 */
using System.Collections;
using System.Collections.Generic;
using Net;
using UnityEngine;
using LuaInterface;


public class Http : MonoBehaviour
{
    /// <summary>
    /// Set by init; a second init destroys the previous instance's GameObject.
    /// </summary>
    public static Http instance { get; private set; }
    public delegate void OnHttpCallback(UMessage msg);

    /// <summary>
    /// Overwritten by every Send, even during relogin, so only the most recent request is resent
    /// after relogin.
    /// </summary>
    private WWWForm _lastReqForm = null;
	private int _lastReqId = 0;

    /// <summary>
    /// True from the start of a relogin until a login succeeds; Send then records the request but
    /// does not issue it.
    /// </summary>
    private bool isInRelogin;
    /// <summary>
    /// One pending WWW per request id; sending the same id again replaces the earlier request,
    /// whose reply is then never read.
    /// </summary>
    Dictionary<int, WWW> http_result_map = new Dictionary<int, WWW>();
    Dictionary<ushort, OnHttpCallback> callbackDict = new Dictionary<ushort, OnHttpCallback>();

    public void init()
    {
        if (null != instance)
        {
            DestroyImmediate(instance.gameObject);
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        parseHttpMsg();
    }

    /// <summary>
    /// Without a cookie the WWWForm is posted as is; with a cookie the raw form bytes are posted
    /// with Globals.cookies as headers.
    /// </summary>
    public void Send( int pId, WWWForm form, bool with_cookie = true)
    {
		_lastReqId = pId;
		_lastReqForm = form;

		if(isInRelogin)
		{
			return;
		}

        if(with_cookie == false)
        http_result_map[pId] = new WWW(Globals._url, form);
        else
		http_result_map[pId] = new WWW(Globals._url, form.data, Globals.cookies);
    }

    public void SendFromLua( int pId )
    {
        WWWForm form = new WWWForm();
        form.AddField("c", pId);
        Send( pId, form );
    }

    /// <summary>
    /// Each Lua entry becomes a string field via ToString, next to "c". Both tables are disposed
    /// once copied, so the caller must not use pFormData afterwards.
    /// </summary>
    public void SendFromLua(int pId, LuaTable pFormData)
    {
        WWWForm form = new WWWForm();
        form.AddField("c", pId);

        if (null != pFormData)
        {
            LuaDictTable tableData = pFormData.ToDictTable();
            foreach (DictionaryEntry readOnlyVal in tableData)
            {
                form.AddField(readOnlyVal.Key.ToString(), readOnlyVal.Value.ToString());
            }

            tableData.Dispose();
            pFormData.Dispose();
        }
        
        Send(pId, form);
    }

    public void RegistMsg(ushort msgid, OnHttpCallback callback)
    {
        callbackDict[msgid] = callback;
    }

    /// <summary>
    /// Replies are collected first and removed after the loop, because changing http_result_map
    /// while enumerating it would throw; callbacks that call Send also run outside the enumeration.
    /// </summary>
    void parseHttpMsg()
    {
        List<int> remove_ids = null;
        List<UMessage> parse_msgs = null;
        bool reLogin = false;

        foreach (KeyValuePair<int, WWW> pair in http_result_map )
        {
            WWW results = pair.Value;

            if( results != null && results.isDone )
            {
                UMessage msg = UMessage.ParseHttp(results.bytes, results.bytes.Length);

                // An error reply triggers relogin and is removed without being dispatched.
                if ((byte)usercmd.MsgType.MsgError == msg.MsgCmd)
                {
                    SampleDebuger.LogError("消息id: = " + pair.Key + " 失败");
                    reLogin = true;
                }
                else if (0 == msg.MsgCmd)
                {
                    WarningBox.create("网络异常！请检查您的网络连接", null, "确定");
                }
                else
                {
                    if( null == parse_msgs )
                    {
                        parse_msgs = new List<UMessage>();
                    }

                    parse_msgs.Add(msg);
                }

                if( null == remove_ids )
                {
                    remove_ids = new List<int>();
                }
                remove_ids.Add(pair.Key);
            }
        }

        if (null != parse_msgs)
        {
            for (int i = 0, cnt = parse_msgs.Count; i < cnt; i++)
            {
                UMessage msg = parse_msgs[i];
                OnHttpCallback onMsgCallback;

                // A C# handler's message is returned to the pool here; ReceiveViaLua returns the
                // Lua path's message itself.
                if (callbackDict.TryGetValue(msg.MsgCmd, out onMsgCallback))
                {
                    // do with c#
                    onMsgCallback(msg);
                    // push back to pool
                    UMessagePool.Instance.putMsg(msg);
                }
                else
                {
                    // default receive with lua
                    TcpConnection.ReceiveViaLua(msg);
                }
            }
        }

        if (null != remove_ids)
        {
            for (int i = remove_ids.Count - 1; i > -1; i--)
            {
                http_result_map.Remove(remove_ids[i]);
            }
        }

        // isInRelogin keeps a second error from starting another coroutine.
        if( reLogin && !isInRelogin )
        {
			isInRelogin = true;
            StartCoroutine(httpRelogin());
        }
    }

    /// <summary>
    /// Posts a fresh login form without cookies. On a transport error or an error reply, it starts
    /// a new coroutine and ends this one, so retries continue until a login succeeds.
    /// </summary>
    IEnumerator httpRelogin()
    {
        WWW login_result = new WWW( Globals._url, Login.createLoginForm() );

        yield return login_result;
        if ( string.IsNullOrEmpty(login_result.error) )
		{
            UMessage reMsg = UMessage.ParseHttp(login_result.bytes, login_result.bytes.Length);
            if ((byte)usercmd.MsgType.MsgError != reMsg.MsgCmd)
            {
                Globals.cookies.Clear();
                // The cookie jar is replaced by the single SET-COOKIE header, which Send then uses
                // because with_cookie defaults to true.
                Globals.cookies["COOKIE"] = login_result.responseHeaders["SET-COOKIE"];

                isInRelogin = false;
                Send(_lastReqId, _lastReqForm);

                // break
                yield break;
            }
		}

		StartCoroutine(httpRelogin());
    }
}
