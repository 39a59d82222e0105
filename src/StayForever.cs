using Net;
using UnityEngine;

/// <summary>
/// The "HeartBeat" object a gateway connect makes. It survives scene loads, drives TimerHeap every
/// frame and keeps the gateway link alive. Only the first one stays.
/// </summary>
public class StayForever : MonoBehaviour
{
    public const int HeartBeat_Interval = 5000;

    private static StayForever _instance;
    private TimerProxy _heartBeat;

    void Awake()
    {
        if (null != _instance)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        TimerProxy.Start(ref _heartBeat, HeartBeat_Interval, HeartBeat_Interval, sendHeartBeat);
    }

    void Update()
    {
        TimerHeap.Tick();
    }

    private void sendHeartBeat()
    {
        UMessage msg = UMessagePool.Instance.getMsg();
        msg.WriteHead((ushort)usercmd.GatewayCmd.GHeartBeat);
        LSingleton<TcpHelper>.Instance.Send(EConnectType.World, msg);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _heartBeat.clear();
            _instance = null;
        }
    }
}
