-- Server messages with no C# handler arrive here from TcpConnection.ReceiveViaLua: the message id,
-- its body as a string and when it was received (ms). Scripts register a handler for an id.
NetManager = { handlers = {} }

function NetManager.register(id, handler)
    NetManager.handlers[id] = handler
end

function NetManager.receiveMsg(id, buffer, timeStamp)
    print(string.format("NetManager.receiveMsg: id %d, %d bytes, at %d", id, #buffer, timeStamp))
    local handler = NetManager.handlers[id]
    if handler then
        handler(buffer, timeStamp)
    end
end
