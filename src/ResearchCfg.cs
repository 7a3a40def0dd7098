/*
 * Parses research definitions. ResearchCfg holds an id, a track and an "info" array of arrays, and
 * each inner array becomes a dictionary of ResearchUnlockInfoCfg keyed by level.
 * ResearchUnlockInfoCfg reads one level entry with its time, its cash and a cost built from an
 * "id" and a string amount. Unknown keys in either object are logged as errors.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class ResearchUnlockInfoCfg
{
    public readonly int level;
    public readonly CostType cost;
    public readonly int time;
    public readonly int cash;

    public ResearchUnlockInfoCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "level":
                    level = (int)data[key];
                    break;
                case "time":
                    time = (int)data[key];
                    break;
                case "cash":
                    cash = (int)data[key];
                    break;
                case "cost":
                    {
                        JsonData costData = data[key];
                        // The cost object needs both "id" as an int and "num" as a string; num is
                        // parsed with the invariant culture, so "1.5" becomes 1.5 on any locale.
                        int subKey = (int)costData["id"];
                        double num = System.Convert.ToDouble((string)costData["num"], System.Globalization.CultureInfo.InvariantCulture);
                        cost = new CostType(subKey, num);
                    }
                    break;
                default:
                    {
                        Debug.LogError("ResearchCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }
}

public class ResearchCfg
{
    public readonly int id;
    public readonly int track;
    /// <summary>
    /// This is indexed first by position in the "info" array and then by level, e.g.
    /// unlockInfo[1][3] is the level 3 entry of the second inner array.
    /// </summary>
    public readonly List<Dictionary<int, ResearchUnlockInfoCfg>> unlockInfo;

    public ResearchCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "track":
                    track = (int)data[key];
                    break;
                case "info":
                    {
                        JsonData jd = data[key];
                        unlockInfo = new List<Dictionary<int, ResearchUnlockInfoCfg>>();
                        for (int i = 0; i < jd.Count; i++)
                        {
                            Dictionary<int, ResearchUnlockInfoCfg> dic = new Dictionary<int, ResearchUnlockInfoCfg>();
                            
                            JsonData skillJD = jd[i];
                            for (int j = 0; j < skillJD.Count; j++)
                            {
                                ResearchUnlockInfoCfg info = new ResearchUnlockInfoCfg(skillJD[j]);
                                // Two entries with the same level in one inner array make Add
                                // throw.
                                dic.Add(info.level, info);
                            }

                            unlockInfo.Add(dic);
                        }
                    }
                    break;
                default:
                    {
                        Debug.LogError("ResearchCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }
}
