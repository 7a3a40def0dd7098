/*
 * Parses one item definition from a JSON object into readonly fields and logs unknown keys. The
 * name is passed through Configures.GetInfo as soon as it is read. The description key and its
 * argument array are only collected during the loop and are combined in one Configures.GetInfo
 * call after it, so their order in the JSON does not matter. A "child" object becomes a map from
 * parsed integer keys to integer values.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class ItemCfg
{
    public readonly int id;
    public readonly string name;
    public readonly string icon;
    public readonly int type;
    public readonly int subType;
    public readonly int para;
    public readonly int effectTime;
    public readonly string desc;
    public readonly Dictionary<int, int> child;

    // Constructor
    public ItemCfg(JsonData data)
    {
        // These are the defaults when "desc" or "descArgs" is absent: an empty key and no
        // arguments.
        string inDesc = "";
        List<string> descArgs = new List<string>();
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "icon":
                    icon = (string)data[key];
                    break;
                case "name":
                    string strName = (string)data[key];
                    name = Configures.GetInfo(strName);
                    break;
                case "itemType":
                    type = (int)data[key];
                    break;
                case "subType":
                    subType = (int)data[key];
                    break;
                case "para":
                    para = (int)data[key];
                    break;
                case "effectTime":
                    effectTime = (int)data[key];
                    break;
                case "desc":
                    inDesc = (string)data[key];
                    break;
                case "descArgs":
                    {
                        JsonData jd = data[key];
                        for (int i = 0; i < jd.Count; i++)
                        {
                            // Each argument must be a JSON string, and the arguments keep array
                            // order, e.g. ["5","10"] gives { "5", "10" }.
                            descArgs.Add((string)jd[i]);
                        }
                    }
                    break;
                case "child":
                    {
                        child = new Dictionary<int, int>();
                        JsonData childKeys = data[key];
                        foreach (var item in childKeys.Keys)
                        {
                            // For {"101":2} this adds child[101] = 2; a non-numeric key makes
                            // int.Parse throw.
                            int k = int.Parse(item);
                            int v = (int)childKeys[item];
                            child.Add(k, v);
                        }
                    }
                    break;
                default:
                    {
                        Debug.LogError("ItemCfg => Key not found :" + key);
                    }
                    break;
            }
        }
        // This runs after every key has been read, so "descArgs" is known even when it follows
        // "desc".
        desc = Configures.GetInfo(inDesc, descArgs.ToArray());
    }
}
