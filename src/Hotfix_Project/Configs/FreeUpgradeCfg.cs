/*
 * One free-upgrade row, read like the other config rows: known keys fill the fields, unknown ones
 * are logged, and missing ones stay zero. Example: with a highest buyable level of 10 and level 7
 * bought, the row with id 3 applies.
 */
using LitJson;
using UnityEngine;

// 买车后免费升级：id = 可买最高等级与所买等级之差
public class FreeUpgradeCfg
{
    public readonly int id;
    public readonly int rate; //触发概率(百分比)
    public readonly int addLevel; //提升的等级

    public FreeUpgradeCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            switch (key)
            {
                case "id": id = (int)data[key]; break;
                case "rate": rate = (int)data[key]; break;
                case "addLevel": addLevel = (int)data[key]; break;
                default:
                    Debug.LogError("FreeUpgradeCfg => Key not found :" + key);
                    break;
            }
        }
    }
}
