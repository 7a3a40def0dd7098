/*
 * Converts an adventure reward between its fields and LitJson. The JSON object holds the reward
 * id, the main reward id and count, and an array of sub-reward objects, each pairing an id with a
 * count. GetJsonData writes that shape and InitWithJson reads it back key by key.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AdventureRewardInfo : ModelInfoBase
{
    public int id;          //大奖id
    /// <summary>
    /// Written out as SUB_ID and SUB_COUNT pairs, in the dictionary's enumeration order.
    /// </summary>
    public Dictionary<int, int> subReward = new Dictionary<int, int>();         //小奖ids         key=nTeam_id  value=value
    public int mainRewardId;        //主要奖励的id

    public int mainRewardCount;    //主要奖励的count

    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Object);
        data[AdventureRewardInfoDataKey.ID] = id;
        data[AdventureRewardInfoDataKey.MAIN_ID] = mainRewardId;
        data[AdventureRewardInfoDataKey.MAIN_COUNT] = mainRewardCount;

        JsonData subData = new JsonData();
        subData.SetJsonType(JsonType.Array);
        foreach (var item in subReward.Keys)
        {
            JsonData subItemData = new JsonData();
            subItemData.SetJsonType(JsonType.Object);

            subItemData[AdventureRewardInfoDataKey.SUB_ID] = item;
            subItemData[AdventureRewardInfoDataKey.SUB_COUNT] = subReward[item];

            subData.Add(subItemData);
        }
        data[AdventureRewardInfoDataKey.SUB] = subData;

        return data;
    }
    public override bool InitWithJson(JsonData data)
    {
        // Unrecognised keys are ignored, and a missing key leaves its field at its current value.
        foreach (string key in data.Keys)
        {
            if (key == AdventureRewardInfoDataKey.ID)
            {
                id = (int)data[key];
            }
            else if (key == AdventureRewardInfoDataKey.MAIN_ID)
            {
                mainRewardId = (int)data[key];
            }
            else if (key == AdventureRewardInfoDataKey.MAIN_COUNT)
            {
                mainRewardCount = (int)data[key];
            }
            else if (key == AdventureRewardInfoDataKey.SUB)
            {
                JsonData subData = data[key];

                for (int i = 0; i < subData.Count; i++)
                {
                    JsonData subItemData = subData[i];

                    int nId = (int)subItemData[AdventureRewardInfoDataKey.SUB_ID];
                    int nCount = (int)subItemData[AdventureRewardInfoDataKey.SUB_COUNT];

                    // Adds into the existing dictionary without clearing it, so a sub id already
                    // present makes Add throw ArgumentException. On success the method returns
                    // true.
                    subReward.Add(nId, nCount);
                }
            }
        }
        return true;
    }
}
