/*
 * Holds one inventory entry parsed from a JSON token, resolving its item id to a base item through
 * a shared lookup.
 */
using Newtonsoft.Json.Linq;
using EVNEREN;

public class InvenItemModel
{
    public string itemid;
    public BaseItemModel baseItem;
    public int count;

    public InvenItemModel()

    {
    
    }

    public InvenItemModel(Newtonsoft.Json.Linq.JToken obj)
    {
        itemid = obj.Value<string>("itemid");
        baseItem = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemid];
        count = obj.Value<int>("count");
    }

}
