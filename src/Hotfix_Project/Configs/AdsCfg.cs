/*
 * One row of the ads table, read by Configures.LoadTable. Each known key fills its read-only
 * field, an unknown key is logged and skipped, and a missing key leaves the field at zero.
 */
using LitJson;
using UnityEngine;

// 广告加成配置（AdsManager.ADS_ID）
public class AdsCfg
{
    public readonly int id;
    public readonly int maxTime; //累计加成时长上限(秒)
    public readonly int effectTime; //每次广告加成时长(秒)
    public readonly float effect; //加成倍率，实际为 1 + effect

    public AdsCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            switch (key)
            {
                case "id": id = (int)data[key]; break;
                case "maxTime": maxTime = (int)data[key]; break;
                case "effectTime": effectTime = (int)data[key]; break;
                // Read as a LitJson double, so the JSON value needs a decimal point (1.0, not 1).
                case "effect": effect = (float)(double)data[key]; break;
                default:
                    Debug.LogError("AdsCfg => Key not found :" + key);
                    break;
            }
        }
    }
}
