/// <summary>
/// One hot time event of the server (a bonus time for gold, fragments, combining, ...), found by its
/// type through ServerData.getHotTimeModel. A family hot time is one given to family members.
/// </summary>
public class HotTimeModel
{
	public string type;
	public bool isOn;
	public bool isFamilyTime;
}
