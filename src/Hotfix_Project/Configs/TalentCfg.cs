/*
 * Reads one talent entry from a JSON object, mapping each known key to a readonly field and
 * logging any key it does not recognise.
 */
using LitJson;
using UnityEngine;

public class TalentCfg
{
    public readonly int id;
    public readonly int type;
    public readonly string desc;
    public readonly SkillPointType skillType; //解锁色块类型
    public readonly int prop; //属性值(小数点后2位)
    public readonly int upgrade; //升级点
    public readonly int maxLevel; //最大解锁点
    public readonly int para; //外观

    public TalentCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                id = (int) data[key];
            }
            else if ("type" == key)
            {
                type = (int) data[key];
            }
            else if ("desc" == key)
            {
                string desc_ = (string) data[key];
                // desc holds what Configures.GetInfo returns for the raw string, not the raw
                // string itself.
                desc = Configures.GetInfo(desc_);
            }
            else if ("function" == key)
            {
                // The value comes from the JSON key function, not a key named skillType. Its
                // number is cast to SkillPointType without a range check.
                skillType = (SkillPointType) (int) data[key];
            }
            else if ("prop" == key)
            {
                prop = (int) data[key];
            }
            else if ("upgrade" == key)
            {
                upgrade = (int) data[key];
            }
            else if ("maxLevel" == key)
            {
                maxLevel = (int) data[key];
            }
            else if ("para" == key)
            {
                para = (int) data[key];
            }
            else
            {
                Debug.LogError("TalentCfg => Key not found :" + key);
            }
        }
    }
}
