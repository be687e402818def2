using EVNEREN;

/// <summary>
/// Another name for the server kinds of ServerData.SERVER_TYPE: TEST is the QA server.
/// </summary>
public static class CCNetworkType
{
	public const ServerData.SERVER_TYPE TEST = ServerData.SERVER_TYPE.QA;
}
