/*
 * Keeps one asynchronous TCP client connection and turns its byte stream into UMessage packets for
 * TcpHelper. Connect binds a socket and starts a connect on recvArgs, and the same args then drive
 * the receive loop in socket_recv_process: read a four-byte header, take the body length from its
 * first two bytes, read the body (in several steps if it arrives in pieces), parse it, then read
 * the next header. Sends take a SocketAsyncEventArgs from a locked pool and return it when the
 * send completes, and the sent message goes back to UMessagePool. Callbacks and received messages
 * are not called here but queued on TcpHelper under this socket's type. A link found broken while
 * sending or receiving ends in Dispose followed by a null message under resumeMessageID.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

namespace Net
{
    public class USocket
    {
        // 请求服务器,创建的socket对象
        private Socket socket;

        /// <summary>
        /// Selects this connection in TcpHelper (callback queue, lock array slot, GetTcpConnection)
        /// and, when 0, makes getCmdId build ids from MsgCmd and MsgParam.
        /// </summary>
        public int type;
        //接收数据缓冲区
        public const int BUFFER_LENGTH = 65535 + UMessage.HEAD_SIZE;
        /// <summary>
        /// Holds one whole packet, header plus body: the header's two length bytes allow a body of
        /// at most 65535 bytes.
        /// </summary>
        private byte[] receiveBuffer;

        private OnSocketCallback onConnect;
        private OnSocketCallback onConnectFail;
        private OnSocketCallback onClose;
        private OnSocketCallback OnError;

        /// <summary>
        /// One args object serves the connect and then every receive; socket_recv_process tells
        /// them apart by LastOperation. Each receive is started only from the completion of the one
        /// before, so at most one is pending.
        /// </summary>
        private SocketAsyncEventArgs recvArgs = new SocketAsyncEventArgs();
        /// <summary>
        /// Starts with one args and grows only when every pooled args is busy. Dispose sets it to
        /// null, which internalSend and poolSendArgs both check.
        /// </summary>
        private Stack<SocketAsyncEventArgs> sendArgsPool = new Stack<SocketAsyncEventArgs>();//发送缓冲区变量]

        private IPEndPoint ipEndPoint;//保存socket连接的ip节点信息

        byte[] header = new byte[4];
        /// <summary>
        /// msgLeng is the body length of the packet being read; readLen counts body bytes still
        /// missing and index those already in, so the next read writes at HEAD_SIZE + index.
        /// </summary>
        private int msgLeng = 0;//接收的包体数据长度
        int readLen = 0; //一共要读取出的长度（实际是msgLeng+消息头长度）
        /// <summary>
        /// Four bytes are read as the header, though getMsgLeng uses only the first two.
        /// </summary>
        int HEAD_SIZE = 4; //消息头长度
        int index = 0; // 接收到的数据放置的位置偏移
        bool isProcessHeader = true;//是否处于处理消息头阶段

        /// <summary>
        /// The parameterless form leaves type at 0, so ids are derived from MsgCmd and MsgParam and
        /// TcpHelper slot 0 is used.
        /// </summary>
        public USocket()
        {
            init();
        }
        public USocket(int type)
        {
            this.type = type;
            init();
        }
        /// <summary>
        /// Runs once per instance from the constructors: hooks the receive handler and seeds the
        /// send pool with one args.
        /// </summary>
        void init()
        {
            receiveBuffer = new byte[BUFFER_LENGTH];

            // 事件 当 Scoket对象 请求服务器连接成功后，调用的函数
            this.onConnect = null;
            this.onConnectFail = null;
            this.onClose = null;
            this.OnError = null;
            recvArgs.Completed += new EventHandler<SocketAsyncEventArgs>(socket_recv_process);
            sendArgsPool.Push(createSendArgs());
        }
        /// <summary>
        /// Every send args, whether made for the initial pool or on demand, routes its completion
        /// to socket_send_process.
        /// </summary>
        SocketAsyncEventArgs createSendArgs()
        {
            SocketAsyncEventArgs ret = new SocketAsyncEventArgs();
            ret.Completed += new EventHandler<SocketAsyncEventArgs>(socket_send_process);
            return ret;
        }

        /// <summary>
        /// The lock is needed because completions push args back from I/O threads while sends pop
        /// them; an empty pool yields a fresh args instead of waiting.
        /// </summary>
        SocketAsyncEventArgs getSendArgs()
        {
            lock (sendArgsPool)
            {
                if (sendArgsPool.Count == 0)
                {
                    return createSendArgs();
                }
                return sendArgsPool.Pop();
            }
        }
        void poolSendArgs(SocketAsyncEventArgs pArgs)
        {
            Stack<SocketAsyncEventArgs> pool = sendArgsPool;
            // After Dispose there is no pool: args whose send completes late are released instead.
            if (pool == null)
            {
                pArgs.Dispose();
                return;
            }
            lock (pool)
            {
                pool.Push(pArgs);
            }
        }
        /// <summary>
        /// 将接收到的数组 转换成 两字节的数值
        /// </summary>
        int getMsgLeng(byte[] lenBuf)
        {
            // Little-endian: byte 0 is the low byte, byte 1 the high, e.g. bytes 0x10, 0x02 give
            // 16 + 2*256 = 528; the result lies between 0 and 65535.
            return lenBuf[0] + (lenBuf[1] << 8);
        }
        /// <summary>
        /// 连接远端地址(异步)
        /// </summary>
        public void Connect(IPEndPoint ipEnd,
            OnSocketCallback onConnect = null,
            OnSocketCallback onConnectFail = null,
            OnSocketCallback onClose = null,
            OnSocketCallback onError = null)
        {
            // Callbacks given here replace those of any earlier call; a null onConnectFail or
            // onError is skipped where it would be queued.
            ipEndPoint = ipEnd;
            this.onConnect = onConnect;
            this.onConnectFail = onConnectFail;
            this.OnError = onError;
            this.onClose = onClose;

            // Socket creation and Bind run before the try, so an exception there reaches the
            // caller rather than onConnectFail; port 0 lets the system choose the local port.
            socket = new Socket(ipEnd.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            if (ipEnd.AddressFamily == AddressFamily.InterNetworkV6)
            {
                socket.Bind(new IPEndPoint(IPAddress.IPv6Any, 0));
            }
            else
            {
                socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            }

            try
            {
                recvArgs.UserToken = this;
                recvArgs.RemoteEndPoint = ipEnd;
                // A connect that finished at once raises no Completed event, so it is handled here.
                if (!socket.ConnectAsync(recvArgs))
                    socket_recv_process(this, recvArgs);
            }
            catch (Exception err)
            {
                // A throw from starting the connect, such as after Dispose has set recvArgs to
                // null, is reported as a connect failure.
                Debug.Log(" error = " + err);
                if (onConnectFail != null)
                {
                    TcpHelper.Instance.EnqueueStateCallbk(type, onConnectFail);
                }
            }
        }

        //设置Tcp Keep-Alive：空闲15秒后开始检测，之后每隔15秒检测一次连接是否断开。
        void setKeepAliveArgs()
        {
            try
            {
                //是否启用Keep-Alive
                int dummy = 0;
                // Three 32-bit unsigned values are packed, the on flag at offset 0, idle time at 4
                // and interval at 8, since SizeOf(int) is 4, for 12 bytes in all.
                byte[] inOptionValues = new byte[System.Runtime.InteropServices.Marshal.SizeOf(dummy) * 3];

                BitConverter.GetBytes((uint)1).CopyTo(inOptionValues, 0);
                //开始首次检测前的没有传送数据的时间(毫秒)
                BitConverter.GetBytes((uint)15000).CopyTo(inOptionValues, Marshal.SizeOf(dummy));
                //两次检测之间的时间间隔(毫秒)
                BitConverter.GetBytes((uint)15000).CopyTo(inOptionValues, Marshal.SizeOf(dummy) * 2);
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, inOptionValues);
            }
            catch (System.Exception e)
            {
                // A failure is only logged; the connection carries on without these settings.
                UnityEngine.Debug.LogError(" set keepalive failed,e=:" + e.ToString() + " \n e=:" + e.StackTrace);
            }
        }


        /// <summary>
        /// Returns at once; the message stays with the send until its completion hands it back to
        /// UMessagePool, so the caller must not reuse it.
        /// </summary>
        public void Send(UMessage message, bool isToSelf = false)
        {
            internalSend(message);
        }
        private void internalSend(UMessage message)
        {
            // After Dispose (pool null) or before Connect (socket null) the call does nothing.
            if (sendArgsPool == null || socket == null)
            {
                return;
            }
            try
            {
                SocketAsyncEventArgs args = getSendArgs();
                // Sends the first message.Length bytes of the message's buffer; UserToken lets the
                // completion find the message to pool it.
                args.SetBuffer(message.Buffer, 0, message.Length);
                args.UserToken = message;

                // A false return means the send is already done and no Completed event follows, so
                // the handler is called here.
                bool willRaiseEvent = socket.SendAsync(args);
                if (!willRaiseEvent)
                {
                    socket_send_process(this, args);
                }
            }
            catch (Exception err)
            {
                // A throw while starting the send is treated as a lost link: the message is
                // pooled, OnError queued, the socket disposed and resumeMessageID pushed with no
                // message.
                Debug.LogWarning(" internal send error" + err);
                UMessagePool.Instance.putMsg(message);

                if (OnError != null)
                {
                    TcpHelper.Instance.EnqueueStateCallbk(type, OnError);
                }
                Dispose();
                TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
            }
        }
        /// <summary>
        /// Blocks until the socket takes the bytes; a failure, including a null socket, queues
        /// OnError but neither disposes the socket nor pools the message.
        /// </summary>
        public void SendImmediate(UMessage message)
        {
            try
            {
                socket.Send(message.Buffer, 0, message.Length, SocketFlags.None);
            }
            catch (System.Exception err)
            {
                UnityEngine.Debug.LogError("err = " + err);
                if (OnError != null)
                {
                    TcpHelper.Instance.EnqueueStateCallbk(type, OnError);
                }
            }
        }

        private ushort getCmdId(UMessage message)
        {
            // Type 0 rebuilds the id with UMessage.GetMsgId from MsgCmd and MsgParam; other types
            // use MsgId directly.
            if (type == 0)
            {
                return UMessage.GetMsgId(message.MsgCmd, message.MsgParam);
            }
            return message.MsgId;   //消息id
        }

        /// <summary>
        /// socket状态
        /// </summary>
        /// <returns>The socket stat.</returns>
        public bool GetSocketState()
        {
            // Connected reflects the last operation, so this can stay true after the peer has gone
            // until a read or write fails.
            if (socket == null)
            {
                return false;
            }
            else
            {
                if (socket.Connected)
                {
                    return true;
                }
            }
            return false;

        }

        void onMessage(UMessage msg)
        {
            // Messages for which checkFrameData returns true are not queued here; the rest go to
            // TcpHelper under their id when the connection has a callback for it, else under
            // luaMessageID, with the per-type lock held over lookup and push.
            msg.ReadHead();
            if (!CombatNetworkHelper.checkFrameData(msg))
            {
                // 往消息队列添加对应的消息协议  
                lock (TcpHelper.Instance.lockExecCallbkQue[type])
                {
                    TcpConnection tcp_Connection = TcpHelper.Instance.GetTcpConnection(type);
                    if (tcp_Connection == null)
                    {
                        // Without a connection for this type the message is logged and not queued.
                        SampleDebuger.LogError("undefined connection");
                        return;
                    }

                    ushort msgId = getCmdId(msg);
                    if (tcp_Connection.callbackDict.ContainsKey(msgId)) //自动消息
                    {
                        TcpHelper.Instance.pushGameMsg(msg, msgId, type, false);
                    }
                    else //回到函数消息
                    {
                        TcpHelper.Instance.pushGameMsg(msg, TcpConnection.luaMessageID, type, false);
                    }
                }
            }
        }

        void parseMsg()
        {
            // Reads header plus body from the start of receiveBuffer, e.g. msgLeng 528 gives 532
            // bytes, and decompresses before dispatch; this must finish before readMsgHeader
            // reuses the buffer.
            UMessage revMsg = UMessage.Parse(receiveBuffer, msgLeng + HEAD_SIZE);
            revMsg.Decompress();
            onMessage(revMsg);
            isProcessHeader = true;
        }

        //recvsocket有消息进来
        //协议：2个字节长度+1个字节id+内容
        //从socket读取数据都是小端在前，大端在后，显示了小端模式，因为大部分pc都是小端模式
        void readMsgHeader()//获取包头
        {
            isProcessHeader = true;
            // index returns to 0 so the next body is written straight after the header.
            index = 0;
            recvArgs.SetBuffer(receiveBuffer, 0, HEAD_SIZE); //设置缓冲区
            // A false return means the data is already in the buffer and no Completed event will
            // fire, so it is handled here as the event would be.
            if (!socket.ReceiveAsync(recvArgs))
            {
                SampleDebuger.Log("异步接收 转 同步接收处理.");
                socket_recv_process(this, recvArgs);
            }
        }

        void readMsgBody(int offset, int len)
        {
            // offset counts body bytes already in; the read writes len bytes at HEAD_SIZE +
            // offset, e.g. a 1000-byte body with 600 received asks for 400 at 604.
            isProcessHeader = false;
            recvArgs.SetBuffer(receiveBuffer, HEAD_SIZE + offset, len);
            // A read that finished at once goes through the completion handler too, which reads on
            // until the body is complete; each step shrinks readLen.
            if (!socket.ReceiveAsync(recvArgs))
            {
                socket_recv_process(this, recvArgs);
            }
        }



        /// <summary>
        /// Completion handler for recvArgs, also called directly on synchronous completions;
        /// switching on LastOperation lets one args carry the connect and then the receive loop.
        /// </summary>
        private void socket_recv_process(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Connect:
                    if (e.SocketError == SocketError.Success)
                    {
                        // onConnect is queued before the first header read starts.
                        TcpHelper.Instance.EnqueueStateCallbk(type, onConnect);
                        //开始接收数据
                        readMsgHeader();
                    }
                    else
                    {
                        SampleDebuger.LogError("error = " + e.LastOperation);
                        // Only the socket is closed here; recvArgs and the send pool remain,
                        // unlike on a receive failure.
                        SocketClose();
                        if (onConnectFail != null)
                        {
                            TcpHelper.Instance.EnqueueStateCallbk(type, onConnectFail);
                        }
                    }

                    break;
                case SocketAsyncOperation.Receive:
                    //若无数据包则表示对方连接已关闭
                    if (e.SocketError == SocketError.Success) //正常接收数据包,内容不为零
                    {
                        // Zero bytes with Success means the peer closed the connection in an
                        // orderly way, unless an empty body was asked for.
                        if (e.BytesTransferred == 0 && (isProcessHeader || readLen > 0))
                        {
                            Dispose();
                            SampleDebuger.Log("recv 0 bytes buffer, server close the socket");
                            TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
                            break;
                        }

                        if (isProcessHeader) //处理包头
                        {
                            // A header split across segments: the rest of it is read first.
                            int headRead = e.Offset + e.BytesTransferred;
                            // E.g. 3 of 4 header bytes in: headRead is 3, so 1 byte is asked for
                            // at offset 3; that completion gives Offset 3 + 1 = 4 and parsing goes
                            // on.
                            if (headRead < HEAD_SIZE)
                            {
                                e.SetBuffer(receiveBuffer, headRead, HEAD_SIZE - headRead);
                                if (!socket.ReceiveAsync(e))
                                    socket_recv_process(this, e);
                                break;
                            }
                            // The header is parsed here, once all four bytes are in.
                            msgLeng = getMsgLeng(receiveBuffer); // 获取包头
                            // readLen starts as the whole body length with index 0, so the first
                            // body read asks for all of it.
                            readLen = msgLeng;
                            readMsgBody(index, readLen);
                        }
                        else if (e.BytesTransferred < readLen) //若一帧数据包大于缓冲区。
                        {
                            // A short body read: index moves forward and readLen shrinks, e.g. a
                            // 1000-byte body with 600 received leaves index 600 and readLen 400.
                            index += e.BytesTransferred;
                            readLen = readLen - e.BytesTransferred;
                            readMsgBody(index, readLen);

                        }
                        else //处理包体
                        {
                            // The body is complete and is parsed before the next header read
                            // overwrites the start of receiveBuffer; a zero-length body also lands
                            // here, since 0 is not less than readLen 0.
                            parseMsg();
                            readMsgHeader();
                        }
                    }
                    else if (e.SocketError == SocketError.OperationAborted) // 主动与网关服务器断开连接  应该会走到这里
                    {
                        // The client closed the socket itself (Dispose): no drop to report.
                        SampleDebuger.Log(e.LastOperation + " closed: " + e.SocketError);
                    }
                    else
                    {
                        // Any other socket error is reported as a drop after closing everything.
                        Dispose();
                        SampleDebuger.Log(e.LastOperation + " break: " + e.SocketError);
                        TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
                    }

                    break;
                case SocketAsyncOperation.Disconnect:

                    SampleDebuger.Log("recv disconnect" + e.LastOperation);
                    // A completed disconnect operation is handled as a drop as well.
                    Dispose();
                    TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
                    break;
                default:
                    SampleDebuger.LogError("未处理的连接状态:" + e.LastOperation);
                    break;
            }
        }
        void socket_send_process(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Send: //发送成功，
                    // The message is pooled on every Send completion, whether or not it succeeded.
                    UMessagePool.Instance.putMsg(e.UserToken as UMessage);
                    // A failed send drops the link as a failed receive does; the client's own close
                    // is no drop.
                    if (e.SocketError != SocketError.Success && e.SocketError != SocketError.OperationAborted)
                    {
                        Dispose();
                        TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
                    }
                    break;
                case SocketAsyncOperation.Disconnect: //连接异常

                    // A disconnect completion on send args pools the message and reports a drop.
                    UMessagePool.Instance.putMsg(e.UserToken as UMessage);
                    SampleDebuger.LogError("Send fail, socket disconnect");
                    Dispose();
                    TcpHelper.Instance.pushGameMsg(null, TcpConnection.resumeMessageID, type, false);
                    break;
                default:
                    SampleDebuger.LogError("unhandle operation result" + e.LastOperation);
                    break;
            }
            // Every completion, including failed ones, returns the args to the pool, or releases
            // them once Dispose has cleared it.
            poolSendArgs(e); //放回对象池
        }

        private void SocketClose()
        {
            if (socket != null)
            {
                // Close also ends pending operations, whose completions report OperationAborted,
                // which both handlers treat as no drop.
                socket.Close();
                socket = null;
            }
        }

        public void Dispose()
        {
            // Each step checks for null, so a second call does nothing; the try keeps a throw here
            // from reaching the receive and send paths that call Dispose.
            try
            {
                SocketClose();

                if (recvArgs != null)
                {
                    recvArgs.Dispose();
                    recvArgs = null;
                }
                if (sendArgsPool != null)
                {
                    foreach (SocketAsyncEventArgs e in sendArgsPool)
                    {
                        if (e != null)
                        {
                            e.Dispose();
                        }
                    }
                    // With the pool null, internalSend returns early and poolSendArgs disposes
                    // args that complete later.
                    sendArgsPool = null;
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarning("释放连接发生异常：" + e.ToString());
            }
        }
    }
}
