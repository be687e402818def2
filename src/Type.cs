/// <summary>
/// The connection kind that the friend screens pass as HttpRequest's retry count: a URL connection retries once,
/// as the default does.
/// </summary>
public static class Type
{
	public const int HTTP_URLCONNECTION = 1;
}
