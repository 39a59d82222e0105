namespace Net
{
	/// <summary>
	/// The link types TcpHelper keys its connections by.
	/// </summary>
	public static class EConnectType
	{
		public const int World = 1;
		public const int Room = 2;
	}
}
