namespace HTTPREQUEST
{
	/// <summary>
	/// Cast to HttpRequest's retry count: a request behind the connect indicator retries once.
	/// </summary>
	public enum HttpSynchronizationType
	{
		None,
		ConnectIndicator
	}
}
