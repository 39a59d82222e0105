namespace ProtoBuf.Meta
{
    /// <summary>
    /// Both delegates follow the standard .NET (sender, args) event signature.
    /// </summary>
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);

    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
