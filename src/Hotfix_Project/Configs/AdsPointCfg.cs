/*
 * One row of the ads point table, read the same way as AdsCfg. Known keys fill the fields, unknown
 * ones are logged, and missing ones stay zero; "style" is cast to AdsStyles with no range check.
 */
using LitJson;
using UnityEngine;

// 广告点配置
public class AdsPointCfg
{
    public readonly int id;
    public readonly int rate; //出现概率(百分比)
    public readonly AdsStyles style; //广告形式

    public AdsPointCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            switch (key)
            {
                case "id": id = (int)data[key]; break;
                case "rate": rate = (int)data[key]; break;
                case "style": style = (AdsStyles)(int)data[key]; break;
                default:
                    Debug.LogError("AdsPointCfg => Key not found :" + key);
                    break;
            }
        }
    }
}
