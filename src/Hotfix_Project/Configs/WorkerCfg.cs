/*
 * Reads one worker definition from JSON and logs unknown keys. After all keys are read, it divides
 * the effect value by 100 for two effect types.
 */
using LitJson;
using UnityEngine;

public class WorkerCfg
{
    public readonly int id;
    public readonly string name; //伴侣名称
    public readonly int color; //颜色
    public readonly WorkerType effectType; //效果类型
    public readonly float effectVal; //效果值
    public readonly long effectDuration; //效果持续时长[分钟]
    public readonly long effectCooldown; //效果冷却时长[分钟]
    public readonly int weight; //出现几率[权重]
    public readonly string desc; //说明改描述
    
    public WorkerCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                id = (int) data[key];
            }
            else if ("name" == key)
            {
                name = (string) data[key];
            }
            else if ("color" == key)
            {
                color = (int) data[key];
            }
            else if ("type" == key)
            {
                effectType = (WorkerType) (int) data[key];
            }
            else if ("prop" == key)
            {
                // prop is read as an int and widened to float, so the later division keeps
                // fractions.
                effectVal = (int) data[key];
            }
            else if ("effectTime" == key)
            {
                // Duration and cooldown arrive as ints and are widened to long.
                effectDuration = (int) data[key];
            }
            else if ("cooldown" == key)
            {
                effectCooldown = (int) data[key];
            }
            else if ("weight" == key)
            {
                weight = (int) data[key];
            }
            else if ("desc" == key)
            {
                string desc_ = (string) data[key];
                desc = Configures.GetInfo(desc_);
            }
            else
            {
                Debug.LogError("WorkerCfg => Key not found :" + key);
            }
        }

        // This step runs after the loop, so it works whether type comes before or after prop in
        // the JSON. For example, prop 150 with CoinAdd gives effectVal 1.5, while any other type
        // keeps 150.
        if (effectType == WorkerType.AutomobileAccelerate || effectType == WorkerType.CoinAdd)
        {
            effectVal /= 100;
        }
    }
}
