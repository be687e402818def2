namespace HTTPREQUEST
{
	public partial class HttpRequest
	{
		/// <summary>
		/// Request kinds, cast to the retry count: a POST retries once, as the default does.
		/// </summary>
		public enum REQUESTTYPE
		{
			GET,
			POST
		}

		public enum requestType
		{
			GET,
			POST
		}

		/// <summary>
		/// How the request goes out, passed as the retry count: a request body retries once.
		/// </summary>
		public static class ParameterPostType
		{
			public const int REQUEST_BODY = 1;
		}
	}
}
