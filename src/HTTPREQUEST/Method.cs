namespace HTTPREQUEST
{
	/// <summary>
	/// Request kinds passed as HttpRequest's retry count: a POST retries once, as the default does.
	/// </summary>
	public static class Method
	{
		public const int POST = 1;
	}
}
