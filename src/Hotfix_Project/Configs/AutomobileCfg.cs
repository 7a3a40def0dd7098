using System.Globalization;
using LitJson;
using UnityEngine;

// 车辆配置：id = 赛道id*100 + 等级
public class AutomobileCfg
{
    public readonly int id;
    public readonly int lv; //等级
    public readonly string name; //名称
    public readonly double price; //金币价格
    public readonly double priceAdd; //每次购买后的涨价比例
    public readonly double cashCost; //钞票价格
    public readonly int needLv; //解锁所需赛道等级
    public readonly double profit; //每圈收益
    public readonly double speed; //每圈秒数
    public readonly int speedShow; //速度进度条(百分比)
    public readonly int profitShow; //收益进度条(百分比)
    public readonly int diamondBonus; //赛道达到此等级奖励的钞票
    public readonly int drop; //空投车辆等级
    public readonly int dropTime; //空投间隔(秒)
    public readonly int freeLevel; //看广告免费车辆等级
    public readonly int recommend; //推荐购买等级
    public readonly int maxPlace; //车位数
    public readonly int maxTrack; //同时跑圈数

    public AutomobileCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            JsonData jd = data[key];
            switch (key)
            {
                case "id": id = (int)jd; break;
                case "lv": lv = (int)jd; break;
                case "name": name = Configures.GetInfo((string)jd); break;
                case "price": price = ToDouble(jd); break;
                case "priceAdd": priceAdd = ToDouble(jd); break;
                case "cashCost": cashCost = ToDouble(jd); break;
                case "needLv": needLv = (int)jd; break;
                case "profit": profit = ToDouble(jd); break;
                case "speed": speed = ToDouble(jd); break;
                case "speedShow": speedShow = (int)jd; break;
                case "profitShow": profitShow = (int)jd; break;
                case "diamondBonus": diamondBonus = (int)jd; break;
                case "drop": drop = (int)jd; break;
                case "dropTime": dropTime = (int)jd; break;
                case "freeLevel": freeLevel = (int)jd; break;
                case "recommend": recommend = (int)jd; break;
                case "maxPlace": maxPlace = (int)jd; break;
                case "maxTrack": maxTrack = (int)jd; break;
                default:
                    Debug.LogError("AutomobileCfg => Key not found :" + key);
                    break;
            }
        }
    }

    // 数字或数字字符串（大数写成字符串）
    public static double ToDouble(JsonData jd)
    {
        // Int and long are checked before the double cast because that cast expects a JSON double.
        // For example, 1500 stored as Int returns 1500.0, and the string "2.5e20" parses to 2.5e20
        // under the invariant culture on any device locale.
        if (jd.IsInt) return (int)jd;
        if (jd.IsLong) return (long)jd;
        return jd.IsString ? double.Parse((string)jd, CultureInfo.InvariantCulture) : (double)jd;
    }
}
