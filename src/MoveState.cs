/// <summary>
/// The "moving" value of another player in the town reply.
/// </summary>
public enum MoveState
{
	Idle,
	Move
}
