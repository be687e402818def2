namespace HTTPREQUEST
{
	/// <summary>
	/// HttpRequest's type argument: 0 is the plain text reply.
	/// </summary>
	public enum HttpErrorCallbackType
	{
		Default
	}
}
