namespace HTTPREQUEST
{
	/// <summary>
	/// Request content kinds passed as HttpRequest's retry count: a JSON post retries once, as the
	/// default does.
	/// </summary>
	public static class ContentType
	{
		public const int ANDJSON = 1;
	}
}
