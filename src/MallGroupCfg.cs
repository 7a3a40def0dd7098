/*
 * Parses one shop group from a JSON object: id, title, a sequence value and a "content" array
 * whose elements become MallItemCfg entries in array order. Unknown keys are logged as errors and
 * skipped. If "content" is absent, the list stays null.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class MallGroupCfg
{
    public readonly int id;
    public readonly string title;
    /// <summary>
    /// MallGroupComparer sorts on this value, with lower values first.
    /// </summary>
    public readonly int sequence;
    public readonly List<MallItemCfg> content;

    // Constructor
    public MallGroupCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "title":
                    title = (string)data[key];
                    break;
                case "sequence":
                    sequence = (int)data[key];
                    break;
                case "content":
                    {
                        JsonData cJD = data[key];
                        content = new List<MallItemCfg>();
                        for (int i = 0; i < cJD.Count; i++)
                        {
                            MallItemCfg mItem = new MallItemCfg(cJD[i]);
                            content.Add(mItem);
                        }
                    }
                    break;
                default:
                    {
                        Debug.LogError("MallGroupCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }
}
