/*
 * Parses one purchase point from a JSON object: id, store code, cost, name, description and a
 * reward array of IAPRewardCfg, with any other key logged as an error. It also carries a currency
 * string that is not read from JSON; it starts at a fixed default, can be replaced through
 * SetCurrencyCode and is read back with GetCurrencyCode.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class IAPPointCfg
{
    public readonly int id = 0;
    public readonly double price;
    public readonly string name = null;
    public readonly string description = null;
    public readonly List<IAPRewardCfg> rewards = null;
    public readonly string code = null;
    protected string currencyCodeAndPrice = "￥";

    // Constructor
    public IAPPointCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "code":
                    code = (string)data[key];
                    break;
                case "cost":
                    // The cost is read as an int and widened to double, so a cost of 30 is stored
                    // as 30.0.
                    price = (int)data[key];
                    break;
                case "name":
                    name = (string)data[key];
                    break;
                case "des":
                    description = (string)data[key];
                    break;
                case "reward":
                    {
                        // The rewards keep the order of the JSON array.
                        rewards = new List<IAPRewardCfg>();
                        JsonData rewardJD = data[key];
                        for (int i = 0; i < rewardJD.Count; i++)
                        {
                            IAPRewardCfg reward = new IAPRewardCfg(rewardJD[i]);
                            rewards.Add(reward);
                        }
                    }
                    break;
                default:
                    {
                        Debug.LogError("AdsIAPPointCfgCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }

    public void SetCurrencyCode(string str)
    {
        currencyCodeAndPrice = str;
    }

    public string GetCurrencyCode()
    {
        return currencyCodeAndPrice;
    }
}
