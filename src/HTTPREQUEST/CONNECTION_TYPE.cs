namespace HTTPREQUEST
{
	/// <summary>
	/// Connection kinds passed as HttpRequest's retry count: an item request retries once.
	/// </summary>
	public static class CONNECTION_TYPE
	{
		public const int ITEM = 1;
	}
}
