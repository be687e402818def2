/*
 * Compares the options an item had before a grind with the newly rolled ones. The previous options
 * are joined into one label, and each new option gets its own generated button. init and
 * init_equip do the same work for two different owner dialogs and differ only in which owner field
 * they store. changeClicked and notchangeClicked forward the choice to whichever owner was stored.
 * Awake caches the label, so either init must follow Awake.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Text;
using EVNEREN;


public class InvenGrindOptionFixDialog : MonoBehaviour {

	private UILabel baseOptionLabel;

	private InvenAcceInfoDialog infoDialog;

	private string optionName;

	private EquipItemInfoDialog equipInfoDlg;

	void Awake()
	{
		Transform myTransform = transform;
		baseOptionLabel = myTransform.FindChild ("LabelPanel").FindChild ("Option").GetComponent<UILabel> ();
	}

	/// <summary>
	/// Number formatting is left to ServerData.changeStateValue, and "%" is added when statePercent
	/// says the type is a percentage; for example, "12" becomes "12%".
	/// </summary>
	private string makeOptionValue(string type, float value) {
		StringBuilder sb = new StringBuilder ();
		sb.Append (ServerData.changeStateValue (type, value));
		if (ServerData.statePercent (type))
			sb.Append ("%");
		return sb.ToString ();
	}

	/// <summary>
	/// The caller supplies the first previous option as previousName and previousValue; the
	/// previous second and third options come from the token's previousoption2/previous2value and
	/// previousoption3/previous3value keys.
	/// </summary>
	public void init_equip(EquipItemInfoDialog info, JToken obj, string previousName, float previousValue)
	{
		equipInfoDlg = info;
		
		string baseString = null;
		string optionString = null;
		CCLog.Log ("my token is : " + obj.ToString ());
		// optionName keeps only the first new option, and that name is what changeClicked later
		// sends to the owner.
		optionName = obj.Value<string>("option");

		float resultValue = obj.Value<float>("optionvalue");

		baseString = ServerData.changeStateName(previousName) + "  +" + makeOptionValue (previousName, previousValue);
		optionString = ServerData.changeStateName(optionName) + "  +" + makeOptionValue (optionName, resultValue);

		string previoutOption1 = string.Empty;
		string previoutOption2 = string.Empty;

		// This first assignment is overwritten once the optional previous options have been
		// appended.
		baseOptionLabel.text = baseString;
		
		// 뉴 버튼을 만든다.
		GameObject button = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);

		// This position matches the one-option layout, and the layout step at the end sets it
		// again.
		button.transform.localPosition = new Vector3 (0f, -10f, 0f);
		button.transform.GetComponentInChildren<UILabel> ().text = optionString;

		GameObject button2 = null;
		GameObject button3 = null;
		int optionCount = 1;
		// Only a value strictly above zero counts; a missing key reads as 0 through Value<float>,
		// so the previous text and the new button for that option are both left out.
		if (obj.Value<float>("option2value") > 0f) {
		
			string option2 = obj.Value<string>("option2");
			float resultValue2 = obj.Value<float>("option2value");

			string previoutOption1Name = obj.Value<string>("previousoption2");
			float previoutOption1Value = obj.Value<float>("previous2value");

			previoutOption1 = ServerData.changeStateName(previoutOption1Name) + "  +" + makeOptionValue (previoutOption1Name, previoutOption1Value);

			string option2String = ServerData.changeStateName(option2) + "  +" + makeOptionValue (option2, resultValue2);
			
			// For example, "A  +5" becomes "A  +5  ,B  +3".
			baseString = baseString + "  ," + previoutOption1;

			button2 = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);
			button2.transform.GetComponentInChildren<UILabel> ().text = option2String;

			optionCount++;
		}

		if (obj.Value<float>("option3value") > 0f) {
			
			string option3 = obj.Value<string>("option3");
			float resultValue3 = obj.Value<float>("option3value");
			
			string previoutOption2Name = obj.Value<string>("previousoption3");
			float previoutOption2Value = obj.Value<float>("previous3value");
			
			previoutOption2 = ServerData.changeStateName(previoutOption2Name) + "  +" + makeOptionValue (previoutOption2Name, previoutOption2Value);
			
			string option3String = ServerData.changeStateName(option3) + "  +" + makeOptionValue (option3, resultValue3);
			
			baseString = baseString + "  ," + previoutOption2;
			
			button3 = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);
			button3.transform.GetComponentInChildren<UILabel> ().text = option3String;
			
			optionCount++;
		}
		
		baseOptionLabel.text = baseString;

		// Buttons stack top to bottom in option order: one sits at y -10, two at 35 and -55, three
		// at 65, -10 and -85.
		if (optionCount == 1){
			button.transform.localPosition = new Vector3(0f,-10f,0f);
		}else if(optionCount == 2){
			button.transform.localPosition = new Vector3(0f,35f,0f);
			button2.transform.localPosition = new Vector3(0f,-55f,0f);
		}else if(optionCount == 3){
			button.transform.localPosition = new Vector3(0f,65f,0f);
			button2.transform.localPosition = new Vector3(0f,-10f,0f);
			button3.transform.localPosition = new Vector3(0f,-85f,0f);
		}
	}
	/// <summary>
	/// Same steps as init_equip, but the owner is stored in infoDialog.
	/// </summary>
	public void init(InvenAcceInfoDialog info, JToken obj, string previousName, float previousValue)
	{
		infoDialog = info;

		string baseString = null;
		string optionString = null;
		string previoutOption1 = string.Empty;
		string previoutOption2 = string.Empty;
		CCLog.Log ("my token is : " + obj.ToString ());

		GameObject button2 = null;
		GameObject button3 = null;
		int optionCount = 1;

		optionName = obj.Value<string>("option");
	
		float resultValue = obj.Value<float>("optionvalue");

		baseString = ServerData.changeStateName(previousName) + "  +" + makeOptionValue (previousName, previousValue);

		CCLog.LogWarning ("fix " + (baseOptionLabel != null) + previousName + previousValue);
		optionString = ServerData.changeStateName(optionName) + "  +" + makeOptionValue (optionName, resultValue);
		baseOptionLabel.text = baseString;
		
		// 뉴 버튼을 만든다.
		GameObject button = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);
		button.transform.localPosition = new Vector3(0f,-10f,0f);
		button.transform.GetComponentInChildren<UILabel> ().text = optionString;

		if (obj.Value<float>("option2value") > 0f) {
			
			string option2 = obj.Value<string>("option2");
			float resultValue2 = obj.Value<float>("option2value");

			string previoutOption1Name = obj.Value<string>("previousoption2");
			float previoutOption1Value = obj.Value<float>("previous2value");

			previoutOption1 = ServerData.changeStateName(previoutOption1Name) + "  +" + makeOptionValue (previoutOption1Name, previoutOption1Value);

			string option2String = ServerData.changeStateName(option2) + "  +" + makeOptionValue (option2, resultValue2);

			baseString = baseString + "  ," + previoutOption1;

			button2 = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);
			button2.transform.GetComponentInChildren<UILabel> ().text = option2String;

			optionCount++;
		}

		if (obj.Value<float>("option3value") > 0f) {
			
			string option3 = obj.Value<string>("option3");
			float resultValue3 = obj.Value<float>("option3value");

			string previoutOption2Name = obj.Value<string>("previousoption3");
			float previoutOption2Value = obj.Value<float>("previous3value");

			previoutOption2 = ServerData.changeStateName(previoutOption2Name) + "  +" + makeOptionValue (previoutOption2Name, previoutOption2Value);

			string option3String = ServerData.changeStateName(option3) + "  +" + makeOptionValue (option3, resultValue3);
			
			baseString = baseString + "  ," + previoutOption2;

			button3 = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/optionRouletteButton") as GameObject);
			button3.transform.GetComponentInChildren<UILabel> ().text = option3String;

			optionCount++;
		}
		
		baseOptionLabel.text = baseString;
		if(optionCount == 1){
			button.transform.localPosition = new Vector3(0f,-10f,0f);
		}else if(optionCount == 2){
			button.transform.localPosition = new Vector3(0f,35f,0f);
			button2.transform.localPosition = new Vector3(0f,-55f,0f);
		}else if(optionCount == 3){
			button.transform.localPosition = new Vector3(0f,65f,0f);
			button2.transform.localPosition = new Vector3(0f,-10f,0f);
			button3.transform.localPosition = new Vector3(0f,-85f,0f);
		}
	}

	
	/// <summary>
	/// Only destroys the popup; neither owner is told.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void closeClicked()
	{
		Destroy (this.gameObject);
	}
	/// <summary>
	/// infoDialog wins when both are set; with neither set, the click does nothing, and the popup
	/// is not destroyed here.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void changeClicked()
	{
		if (infoDialog != null) {

			infoDialog.grindChangeClickCallback(optionName);

		} else if (equipInfoDlg != null) {

			equipInfoDlg.grindChangeClickCallback(optionName);
		}
	}
	/// <summary>
	/// Uses the same owner precedence as changeClicked, but sends no option name.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void notchangeClicked()
	{
		if (infoDialog != null) {
			
			infoDialog.grindNotChnageClickCallback();
			
		} else if (equipInfoDlg != null) {
			
			equipInfoDlg.grindNotChnageClickCallback();
		}
	}
}
