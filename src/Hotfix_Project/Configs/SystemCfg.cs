/*
 * Holds global game tuning values read once from a JSON object whose top-level keys name sections
 * such as adminCommon or ufoCommon. The constructor walks those keys, and each section's branch
 * reads its own sub-keys into readonly fields. If a section is missing from the data, its numbers
 * stay 0 and its lists and dictionary stay null. taskCommon_openLevel is the value TaskManager
 * compares with the current district level before it counts any task progress.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SystemCfg
{
    public readonly int adminCommon_firstPrice; //第一名管理员价格
    public readonly int adminCommon_unlockLevel; //管理员首次持有人数的解锁等级
    public readonly int adminCommon_hireMax; //管理员聘用上限
    public readonly double adminCommon_priceAdd; //管理员价格倍率
    public readonly List<int> adminCommon_beginAdmin; //管理员初始头像
    public readonly int adminCommon_forceGoldcount; //管理员数量大于这个值播放金币动效
    public readonly List<int> adminCommon_beginPrice; //管理员前几位的价格
    public readonly KeyValuePair<int, int> adminCommon_guideLevel; //管理员引导解锁

    public readonly int adventureCommon_cooldown; //冷却时长
    public readonly int adventureCommon_effect; //加成倍率（千分比例）
    public readonly int adventureCommon_resetCooldown; //重置冷却时间
    public readonly List<AdventureType> adventureCommon_firstColor; //开局两张卡的颜色

    public readonly int researchCommon_effect; //加成倍率（千分比例）
    public readonly int researchCommon_cooldown; //冷却时间

    public readonly double offlineCommon_offlineRate; //离线收益倍率
    public readonly int offlineCommon_adsAdd; //额外三倍离线收益，每天观看次数
    public readonly int offlineCommon_cashAdd; //花费钞票X额外5倍离线收益
    public readonly int offlineCommon_cashCost; //花费钞票X额外5倍离线收益

    public readonly Dictionary<int, int> talentCommon; //天赋技能升级消耗
    public readonly int freeUpgradeUnlockLv; //开放等级
    public readonly int freeUpgradeCashCost; //花费钞票
    public readonly int freeUpgradeInterval; //免费升级间隔时间(S)

    public readonly int freeVehicle_upgradeUnlockLevel; //未解锁时解锁赛道等级减去该值开始免费送，之后使用正常解锁等级送
    public readonly int freeVehicle_minusLevel; // 解锁赛道等级减去该值
    public readonly int freeVehicle_firstInterval; //赠送的初始倒计时
    public readonly int freeVehicle_interval; //免费赠送跑车的间隔时间(S)

    public readonly int ufoUnlockLv; //开放等级
    public readonly int ufoCashCost; //花费钞票关闭免费UFO
    public readonly int ufoUpdateInterval; //免费UFO间隔时间(分钟)
    public readonly int ufoStayTime; //间隔时间(分钟)
    public readonly List<UFOType> ufoFirstType; //第一个UFO的类型
    public readonly int ufoFirstInterval; //初始间隔时间(分钟)

    public readonly int guide_freeVehicleGuideLevel; //免费赠送跑车进度条引导时的等级
    public readonly int guide_adsBonusGuideLevel; //广告翻倍引导时的等级
    public readonly int guide_talentGuideItem; //天赋引导时的goldId

    public readonly int taskCommon_openLevel;	//解锁任务系统的赛道等级

    // 离线时长
    public readonly int offlineBonus_offlineTime; // 离线时长阈值,单位为秒
    public readonly int offlineBonus_onlineTime; // 在线时间阈值，单位为秒
    
    // 体粉比(全局)
    public readonly List<int> effectCommon_speedupSection;
    public readonly List<int> effectCommon_boostSection;

    public SystemCfg(JsonData data)
    {
        // Sections are matched by exact, case-sensitive string comparison. The order of sections
        // in the JSON does not matter, but a section under any other spelling falls through to the
        // error log.
        foreach (string key in data.Keys)
        {
            if ("adminCommon" == key)
            {
                var jsonValue = data[key];

                adminCommon_firstPrice = (int) jsonValue["firstPrice"];
                adminCommon_unlockLevel = (int) jsonValue["unlockLevel"];
                adminCommon_hireMax = (int) jsonValue["hireMax"];
                adminCommon_priceAdd = (double) jsonValue["priceAdd"];
                JsonData value_beginAdmin = jsonValue["beginAdmin"];
                adminCommon_beginAdmin = new List<int>();
                // Array order is kept, so index 0 of beginAdmin and of beginPrice is the first
                // entry in the config.
                for (int i = 0; i < value_beginAdmin.Count; i++) adminCommon_beginAdmin.Add((int) value_beginAdmin[i]);
                JsonData value_beginPrice = jsonValue["beginPrice"];
                adminCommon_beginPrice = new List<int>();
                for (int i = 0; i < value_beginPrice.Count; i++) adminCommon_beginPrice.Add((int) value_beginPrice[i]);
                adminCommon_forceGoldcount = (int) jsonValue["forceGoldcount"];
                // guideLevel must be an array of at least two numbers. Element 0 becomes the
                // pair's Key and element 1 its Value, and any further elements are ignored.
                int guideLevel0 = (int) jsonValue["guideLevel"][0];
                int guideLevel1 = (int) jsonValue["guideLevel"][1];
                adminCommon_guideLevel = new KeyValuePair<int, int>(guideLevel0, guideLevel1);
            }
            else if ("adventureCommon" == key)
            {
                var jsonValue = data[key];

                adventureCommon_cooldown = (int) jsonValue["cooldown"];
                adventureCommon_effect = (int) jsonValue["effect"];
                adventureCommon_resetCooldown = (int) jsonValue["resetCooldown"];
                JsonData first_color = jsonValue["firstColor"];
                adventureCommon_firstColor = new List<AdventureType>();
                // Each number is cast straight to AdventureType, and a C# enum cast does not check
                // that the value names a defined member.
                for (int i = 0; i < first_color.Count; i++)
                    adventureCommon_firstColor.Add((AdventureType) (int) first_color[i]);
            }
            else if ("researchCommon" == key)
            {
                var jsonValue = data[key];

                researchCommon_effect = (int) jsonValue["effect"];
                researchCommon_cooldown = (int) jsonValue["cooldown"];
            }
            else if ("offlineCommon" == key)
            {
                var jsonValue = data[key];

                offlineCommon_offlineRate = (double) jsonValue["offlineRate"];
                offlineCommon_adsAdd = (int) jsonValue["adsAdd"];
                offlineCommon_cashAdd = (int) jsonValue["cashAdd"];
                offlineCommon_cashCost = (int) jsonValue["cashCost"];
            }
            else if ("talentCommon" == key)
            {
                var jsonValue = data[key];

                // Talent costs arrive as a JSON object whose keys are strings, and those keys are
                // converted to ints here.
                talentCommon = new Dictionary<int, int>();
                foreach (string key_ in jsonValue.Keys)
                {
                    // Keys that do not parse as integers are skipped without a log. If two keys
                    // parse to the same number, such as "1" and "01", Dictionary.Add throws on the
                    // second one.
                    if (int.TryParse(key_, out int _key))
                    {
                        talentCommon.Add(_key, (int) jsonValue[key_]);
                    }
                }
            }
            else if ("freeUpgradeCommon" == key)
            {
                var jsonValue = data[key];

                // The JSON key names here differ from the field names: freeUpgradeUnlockLv is read
                // from upgradeUnlockLevel.
                freeUpgradeUnlockLv = (int) jsonValue["upgradeUnlockLevel"];
                freeUpgradeCashCost = (int) jsonValue["cashCost"];
                freeUpgradeInterval = (int) jsonValue["interval"];
            }
            else if ("freeVehicleCommon" == key)
            {
                var jsonValue = data[key];

                // freeVehicle_upgradeUnlockLevel is read from the key UnlockLevel, with a capital
                // U.
                freeVehicle_upgradeUnlockLevel = (int) jsonValue["UnlockLevel"];
                freeVehicle_minusLevel = (int) jsonValue["minusLevel"];
                freeVehicle_firstInterval = (int) jsonValue["firstInterval"];
                freeVehicle_interval = (int) jsonValue["interval"];
            }
            else if ("ufoCommon" == key)
            {
                var jsonValue = data[key];

                ufoUnlockLv = (int) jsonValue["UnlockLevel"];
                ufoCashCost = (int) jsonValue["cashCost"];
                ufoUpdateInterval = (int) jsonValue["interval"];
                ufoStayTime = (int) jsonValue["stayTime"];
                JsonData first_type = jsonValue["firstType"];
                ufoFirstType = new List<UFOType>();
                // This uses the same unchecked enum cast as firstColor, so values are not
                // validated against UFOType's members.
                for (int i = 0; i < first_type.Count; i++) ufoFirstType.Add((UFOType) (int) first_type[i]);
                ufoFirstInterval = (int) jsonValue["firstInterval"];
            }
            else if ("guideCommon" == key)
            {
                var jsonValue = data[key];

                guide_freeVehicleGuideLevel = (int) jsonValue["freeVehicleGuideLevel"];
                guide_adsBonusGuideLevel = (int) jsonValue["adsBonusGuideLevel"];
                guide_talentGuideItem = (int) jsonValue["talentGuideItem"];
            }
            else if ("taskCommon" == key)
            {
                var jsonValue = data[key];

                taskCommon_openLevel = (int) jsonValue["openLevel"];
            }
            else if ("offlineBonusCommon" == key)
            {
                var jsonValue = data[key];

                offlineBonus_offlineTime = (int) jsonValue["offlineTime"];
                offlineBonus_onlineTime = (int) jsonValue["onlineTime"];
            }
            else if ("effectCommon" == key)
            {
                var jsonValue = data[key];
                
                var speedupSection = jsonValue["speedupSection"];
                effectCommon_speedupSection = new List<int>();
                // Both section lists keep the JSON array order. An empty array gives an empty
                // list, while a missing effectCommon section leaves both lists null.
                for (var i = 0; i < speedupSection.Count; i++) effectCommon_speedupSection.Add((int) speedupSection[i]);

                var boostSection = jsonValue["boostSection"];
                effectCommon_boostSection = new List<int>();
                for (var i = 0; i < boostSection.Count; i++) effectCommon_boostSection.Add((int) boostSection[i]);
            }
            else
            {
                // An unknown section is logged and skipped, and parsing continues with the
                // remaining keys.
                Debug.LogError("SystemCfg => Key not found :" + key);
            }
        }
    }
}
