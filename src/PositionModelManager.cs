using Newtonsoft.Json.Linq;

/// <summary>
/// The formation slots a battle places its units on. The server's "position" object holds, for each
/// team size, the [x, y] of every slot: {"3": [[x, y], [x, y], [x, y]], ...}.
/// </summary>
public class PositionModelManager
{
	private const float SLOT_GAP_X = 120f;
	private const float SLOT_GAP_Y = 60f;

	private JToken positionData;

	public void setData(JToken position)
	{
		positionData = position;
	}

	/// <summary>
	/// Slot index of a team of count units. A size the data lacks gets the plain formation: each unit
	/// one gap behind the one before, on three lanes.
	/// </summary>
	public float[] getPostion(int index, int count)
	{
		JArray slots = null;
		if (positionData != null && positionData.Type == JTokenType.Object) {
			slots = positionData.Value<JArray>(count.ToString());
		}
		if (slots != null && index < slots.Count) {
			JArray slot = (JArray)slots[index];
			return new float[] { slot[0].Value<float>(), slot[1].Value<float>() };
		}
		return new float[] { -index * SLOT_GAP_X, ((index % 3) - 1) * SLOT_GAP_Y };
	}
}
