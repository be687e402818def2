/*
 * Holds one crafting recipe read from JSON. A new instance is empty. init copies each field from a
 * lowercase JSON key and then derives productType from the product item id. The recipe lists up to
 * four material slots, one unique material, one rare item with three amounts, and a cost given as
 * a type and an amount.
 */
using Newtonsoft.Json.Linq;

public class recipeModel
{
	public string unitId;
	public int unitSortingNo;
	public int recipeTab;
	public int recipeSortingNo;
	public string costType;
	public int cost;

	public string productionItemId;
	public int grade;

	public string materialItem1;
	public int materialAmount1;

	public string materialItem2;
	public int materialAmount2;

	public string materialItem3;
	public int materialAmount3;

	public string materialItem4;
	public int materialAmount4;

	public string uniqueItem1;
	public int uniqueAmount1;

	/// <summary>
	/// Read from "advancedcraftingtype" and written to the log during init.
	/// </summary>
	public int advancedCraftingType;

	/// <summary>
	/// Only one rare item id is read, and it is paired with three amounts.
	/// </summary>
	public string rareItemId1;
	public int rareAmount1;
	public int rareAmount2;
	public int rareAmount3;

	public int recipeId;

	/// <summary>
	/// Derived in init from the second character of productionItemId rather than read from JSON.
	/// </summary>
	public int productType;
	public string productName;

	public recipeModel()
	{
	}

	/// <summary>
	/// The JSON keys do not always match the field names: productionItemId comes from
	/// "productitemid" and productName from "iteminame".
	/// </summary>
	public void init(JToken obj)
	{
		this.unitId = obj.Value<string>("unitid");
		this.unitSortingNo = obj.Value<int>("unitsortingno");
		this.recipeTab = obj.Value<int>("recipetab");
		this.recipeSortingNo = obj.Value<int>("recipesortingno");
		this.costType = obj.Value<string>("costtype");
		this.cost = obj.Value<int>("cost");

		this.productionItemId = obj.Value<string>("productitemid");
		this.grade = obj.Value<int>("grade");
		this.materialItem1 = obj.Value<string>("materialitemid1");
		this.materialAmount1 = obj.Value<int>("materialamount1");
		this.materialItem2 = obj.Value<string>("materialitemid2");
		this.materialAmount2 = obj.Value<int>("materialamount2");
		this.materialItem3 = obj.Value<string>("materialitemid3");
		this.materialAmount3 = obj.Value<int>("materialamount3");
		this.materialItem4 = obj.Value<string>("materialitemid4");
		this.materialAmount4 = obj.Value<int>("materialamount4");
		this.uniqueItem1 = obj.Value<string>("uniquematerialitemid1");
		this.uniqueAmount1 = obj.Value<int>("uniquematerialamount1");
		this.advancedCraftingType = obj.Value<int>("advancedcraftingtype");

		CCLog.Log("crafting type is : " + advancedCraftingType + ", and id is : " + recipeId);

		this.rareItemId1 = obj.Value<string>("rarematerialitemid1");
		this.rareAmount1 = obj.Value<int>("rarematerialamount1");
		this.rareAmount2 = obj.Value<int>("rarematerialamount2");
		this.rareAmount3 = obj.Value<int>("rarematerialamount3");

		this.recipeId = obj.Value<int>("recipeid");
		this.productName = obj.Value<string>("iteminame");

		// The second character of the product id must be a digit. For an id "x5..." the substring
		// is "5", so productType is 5. A non-digit makes int.Parse throw, and an id shorter than
		// two characters makes Substring throw.
		this.productType = int.Parse(this.productionItemId.ToString().Substring(1, 1));
	}
}
