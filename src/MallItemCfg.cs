/*
 * Parses one shop item from a JSON object into readonly fields. Numbers are copied directly,
 * "type" and "sellOutStatus" are cast to enums, "cost" becomes a map and "reward" becomes a list
 * of MallRewardCfg. Unknown keys are logged as errors; absent keys leave defaults, so cost and
 * reward stay null.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class MallItemCfg
{
    public readonly int id;
    public readonly string title;
    public readonly int payID;
    public readonly int count;
    public readonly MallCfgViewType type;
    public readonly int group;
    public readonly int time;
    public readonly MallItemState sellOutStatus;
    /// <summary>
    /// A map from parsed key to amount, filled only from the "cost" object.
    /// </summary>
    public readonly Dictionary<int, int> cost;
    public readonly List<MallRewardCfg> reward;
    public readonly int priceAdd;

    // Constructor
    public MallItemCfg(JsonData data)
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
                case "payID":
                    payID = (int)data[key];
                    break;
                case "group":
                    group = (int)data[key];
                    break;
                case "count":
                    count = (int)data[key];
                    break;
                case "type":
                    // The integer is cast straight to the enum, so a number with no named member
                    // is still stored without error.
                    type = (MallCfgViewType)((int)data[key]);
                    break;
                case "time":
                    time = (int)data[key];
                    break;
                case "cost":
                    {
                        JsonData costJD = data[key];
                        cost = new Dictionary<int, int>();
                        foreach (var subKey in costJD.Keys)
                        {
                            // The cost object's keys are ids written as strings, e.g. {"2":500}
                            // gives cost[2] = 500; a non-numeric key makes int.Parse throw.
                            int k = int.Parse(subKey);
                            cost.Add(k, (int)costJD[subKey]);
                        }
                    }
                    break;
                case "reward":
                    {
                        JsonData rewardJD = data[key];
                        // The reward entries keep their array order.
                        reward = new List<MallRewardCfg>();
                        for (int i = 0; i < rewardJD.Count; i++)
                        {
                            MallRewardCfg rewardCfg = new MallRewardCfg(rewardJD[i]);
                            reward.Add(rewardCfg);
                        }
                    }
                    break;
                case "priceAdd":
                    priceAdd = (int)data[key];
                    break;
                case "sellOutStatus":
                    // This uses the same unchecked enum cast as "type".
                    sellOutStatus = (MallItemState)((int)data[key]);
                    break;
                default:
                    Debug.LogError("MallItemCfg => Key not found :" + key);
                    break;

            }
        }
    }
}
