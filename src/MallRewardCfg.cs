/*
 * Reads one shop reward from a JSON object, mapping "itemID" to id and "itemNumber" to count; any
 * other key is logged as an error, and missing keys leave 0.
 */
using LitJson;
using UnityEngine;

public class MallRewardCfg
{
    public readonly int id = 0;
    public readonly int count = 0;

    // Constructor
    public MallRewardCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "itemID":
                    id = (int)data[key];
                    break;
                case "itemNumber":
                    count = (int)data[key];
                    break;
                default:
                    Debug.LogError("MallRewardCfg => Key not found :" + key);
                    break;
            }
        }
    }
}
