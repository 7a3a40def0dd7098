/*
 * Reads one task definition from a JSON object into readonly fields and logs unknown keys.
 * TaskManager uses args as the target count: progress is clamped to it, and the step that first
 * reaches it raises a stats event.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TaskCfg
{
    public readonly int id;
    public readonly TaskEffectType effectType; //任务表现形式
    public readonly TaskType type; //任务类型
    public readonly int son; //儿子任务
    public readonly int father; //父亲任务
    public readonly int args; //参数
    public readonly string desc; //描述
    public readonly Dictionary<int, int> bonus; //奖励

    public TaskCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                id = (int) data[key];
            }
            else if ("task_type" == key)
            {
                // task_type fills effectType, while the separate key type fills the type field.
                effectType = (TaskEffectType) (int) data[key];
            }
            else if ("type" == key)
            {
                type = (TaskType) (int) data[key];
            }
            else if ("desc" == key)
            {
                string _desc = (string) data[key];
                desc = Configures.GetInfo(_desc);
            }
            else if ("son" == key)
            {
                son = (int) data[key];
            }
            else if ("father" == key)
            {
                father = (int) data[key];
            }
            else if ("args" == key)
            {
                args = (int) data[key];
            }
            else if ("bonus" == key)
            {
                bonus = new Dictionary<int, int>();
                JsonData temp = data[key];
                // bonus is an array of {id, num} objects that becomes an id-to-amount map. A
                // repeated id makes Dictionary.Add throw, and an absent bonus key leaves the field
                // null.
                for (int j = 0; j < temp.Count; j++)
                {
                    int _key = (int) temp[j]["id"];
                    int _value = (int) temp[j]["num"];
                    bonus.Add(_key, _value);
                }
            }
            else
            {
                Debug.LogError("TaskCfg => Key not found :" + key);
            }
        }
    }
}
