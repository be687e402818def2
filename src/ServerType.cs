namespace EVNEREN
{
	/// <summary>
	/// Another name for the server kinds of ServerData.SERVER_TYPE, which ServerData.serverType holds.
	/// </summary>
	public static class ServerType
	{
		public const ServerData.SERVER_TYPE LIVE = ServerData.SERVER_TYPE.LIVE;
	}
}
