namespace HTTPREQUEST
{
	/// <summary>
	/// HttpRequest's type argument: GET_STRING (0) hands the reply text to the callback.
	/// </summary>
	public static class CONNECTION_RETURN_METHOD
	{
		public const int GET_STRING = 0;
	}
}
