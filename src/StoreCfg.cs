/*
 * Parses one store entry from a JSON object into readonly fields and logs unknown keys. The
 * description is passed through Configures.GetInfo, the sellable flag is derived from an integer,
 * and the price increase accepts either a JSON double or a JSON int.
 */
using UnityEngine;
using LitJson;

public class StoreCfg
{
    public readonly int id;
    public readonly int itemId;
    public readonly int cash;
    public readonly int gold;
    public readonly double priceAdd;
    public readonly int num;
    public readonly bool canSell;
    public readonly string desc;
    public readonly string icon;

    // Constructor
    public StoreCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "itemID":
                    itemId = (int)data[key];
                    break;
                case "cash":
                    cash = (int)data[key];
                    break;
                case "gold":
                    gold = (int)data[key];
                    break;
                case "priceAdd":
                    {
                        JsonData jd = data[key];
                        // Checking the stored type first lets both 1.5 and 2 be read, as 1.5 and
                        // 2.0; any other type, such as a string, logs an error and leaves priceAdd
                        // at 0.
                        if (jd.IsDouble)
                        {
                            priceAdd = (double)jd;
                        }
                        else if (jd.IsInt)
                        {
                            priceAdd = (int)data[key];
                        }
                        else
                        {
                            // The message shows the key name, not the bad value.
                            Debug.LogError("StoreCfg => priceAdd Type Error :" + key);
                        }
                    }
                    break;
                case "number":
                    num = (int)data[key];
                    break;
                case "canSell":
                    // Any value other than 0 makes canSell false, so 2 does this as well as 1.
                    canSell = ((int)data[key] == 0);  //0是可购买，1是不可购买
                    break;
                case "desc":
                    {
                        string strDesc = (string)data[key];
                        desc = Configures.GetInfo(strDesc);
                    }
                    break;
                case "icon":
                    icon = (string)data[key];
                    break;
                default:
                    Debug.LogError("StoreCfg => Key not found :" + key);
                    break;
            }
        }
    }
}
