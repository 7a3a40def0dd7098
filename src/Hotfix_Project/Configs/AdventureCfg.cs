/*
 * One adventure card row, keyed in Configures.adventure by its quality, so each quality may have
 * only one row. The constructor reads keys in any order. It turns "desc" into text through
 * Configures.GetInfo, so the info table must be loaded first, and both reward arrays go through
 * ReadRewards. Unknown keys are logged and skipped.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 探险卡配置，按品质(type)索引
public class AdventureCfg
{
    public readonly int id;
    public readonly AdventureType type; //品质
    public readonly int weight; //随机权重
    public readonly int time; //耗时(秒)
    public readonly string desc; //名称
    public readonly List<AdventureRewardType> bonus = new List<AdventureRewardType>(); //主奖励(随机一个)
    public readonly List<AdventureRewardType> otherBonus = new List<AdventureRewardType>(); //附加奖励池
    public readonly int otherAmount; //附加奖励个数(<= otherBonus.Count)

    public AdventureCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            JsonData jd = data[key];
            switch (key)
            {
                case "id": id = (int)jd; break;
                case "type": type = (AdventureType)(int)jd; break;
                case "weight": weight = (int)jd; break;
                case "time": time = (int)jd; break;
                case "desc": desc = Configures.GetInfo((string)jd); break;
                case "bonus": ReadRewards(jd, bonus); break;
                case "otherBonus": ReadRewards(jd, otherBonus); break;
                case "otherAmount": otherAmount = (int)jd; break;
                default:
                    Debug.LogError("AdventureCfg => Key not found :" + key);
                    break;
            }
        }
    }

    /// <summary>
    /// Appends one AdventureRewardType per array element; each element is an object with integer
    /// "id", "min" and "max", and a missing field there throws instead of defaulting.
    /// </summary>
    static void ReadRewards(JsonData jd, List<AdventureRewardType> lst)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            lst.Add(new AdventureRewardType((int)jd[i]["id"], (int)jd[i]["min"], (int)jd[i]["max"]));
        }
    }
}
