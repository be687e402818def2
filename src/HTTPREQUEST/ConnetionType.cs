namespace HTTPREQUEST
{
	/// <summary>
	/// How often a request is retried, cast to HttpRequest's retry count: once.
	/// </summary>
	public enum ConnetionType
	{
		none,
		once
	}
}
