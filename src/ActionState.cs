namespace EVNEREN
{
	/// <summary>
	/// The way a town character faces.
	/// </summary>
	public enum ActionState
	{
		FRONT,
		REAR
	}
}
