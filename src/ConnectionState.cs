/// <summary>
/// The "connection" value of another player in the town reply.
/// </summary>
public enum ConnectionState
{
	Off,
	On
}
