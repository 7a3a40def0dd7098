/*
 * Reads one UFO event definition from JSON, including a list of rewards that each come from their
 * own small object. UFORewardCfg takes id and amount from a reward object and ignores its other
 * keys, while UFOCfg logs any key it does not recognise.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UFORewardCfg
{
    public readonly int rewardId;
    public readonly int num;

    public UFORewardCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                rewardId = (int) data[key];
            }else if ("amount" == key)
            {
                // The reward count is read from the key amount and stored as num.
                num = (int)data[key];
            }
        }
    }
}


public class UFOCfg
{
    public readonly int id;
    public readonly UFOType type; //事件类型
    public readonly int weight; //事件权重
    public readonly List<UFORewardCfg> bonus; //奖励 [id,num]
    public readonly int para; //事件参数
    public readonly int needLevel; //需求等级
    public readonly string desc; //描述

    public UFOCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                id = (int) data[key];
            }
            else if ("type" == key)
            {
                int _type = (int) data[key];
                type = (UFOType) _type;
            }
            else if ("weight" == key)
            {
                weight = (int) data[key];
            }
            else if ("para" == key)
            {
                para = (int) data[key];
            }
            else if ("desc" == key)
            {
                string desc_ = (string) data[key];
                desc = Configures.GetInfo(desc_);
            }
            else if ("needLevel" == key)
            {
                needLevel = (int) data[key];
            }
            else if ("bonus" == key)
            {
                // An absent bonus key leaves the list null, and an empty array gives an empty
                // list.
                bonus = new List<UFORewardCfg>();
                JsonData bonusInfos = data[key];
                for (int i = 0; i < bonusInfos.Count; i++)
                {
                    // The local variable is also named bonus and hides the field, so this.bonus is
                    // needed to add to the list.
                    UFORewardCfg bonus = new UFORewardCfg(bonusInfos[i]);
                    this.bonus.Add(bonus);
                }
            }
            else
            {
                Debug.LogError("UFOCfg => Key not found :" + key);
            }
        }
    }
}
