namespace HTTPREQUEST
{
	/// <summary>
	/// Request kinds, cast to HttpRequest's retry count: a POST retries once, as the default does.
	/// </summary>
	public enum RequestType
	{
		GET,
		POST
	}
}
