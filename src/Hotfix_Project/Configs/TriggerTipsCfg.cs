/*
 * Reads one tip bubble definition from JSON. Its condition object is split in two: the _andEvent,
 * _orEvent and _notEvent arrays become int lists, and every other condition entry is kept as raw
 * JsonData under its key for other code to interpret. Top-level keys other than the listed ones
 * are ignored without a log. All collections start empty at construction, so none of them is null.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TriggerTipsCfg
{
    public readonly int id; //该冒泡的表现ID
    public readonly int interval; //触发冒泡时间间隔，s
    public readonly int type; //冒泡UI，在tip_view中index
    public readonly string functionBtn; //按钮类型
    public readonly int triggerTimes; //触发次数
    public readonly int triggerTimesPerGame; //一局触发次数(开局重置)
    public readonly int sortIndex; //排序id
    public readonly int group; //组id(区分按钮，一个按钮一个组 )
    public readonly Dictionary<string, JsonData> condition = new Dictionary<string, JsonData>();
    public readonly List<int> condition_and = new List<int>();//_and条件都满足
    public readonly List<int> condition_or = new List<int>();//_or条件其中之一满足
    public readonly List<int> condition_not = new List<int>();//_not所有条件都不满足

    public TriggerTipsCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("cfgId" == key)
            {
                // The id is taken from the cfgId key.
                id = (int) data[key];
            }
            else if ("interval" == key)
            {
                interval = (int) data[key];
            }
            else if ("type" == key)
            {
                type = (int) data[key];
            }
            else if ("functionBtn" == key)
            {
                functionBtn = (string) data[key];
            }
            else if ("triggerTimes" == key)
            {
                triggerTimes = (int) data[key];
            }
            else if ("triggerTimesPerGame" == key)
            {
                triggerTimesPerGame = (int) data[key];
            }
            else if ("sort" == key)
            {
                // sortIndex is read from the key sort.
                sortIndex = (int) data[key];
            }
            else if ("group" == key)
            {
                group = (int)data[key];
            }
            else if ("condition" == key)
            {
                JsonData value = data[key];
                foreach (var arrKey in value.Keys)
                {
                    // Each event array appends to its list in order, so an empty array leaves that
                    // list empty.
                    if (arrKey == ("_andEvent"))
                    {
                        JsonData andsValue = value[arrKey];
                        for (var i = 0; i < andsValue.Count; i++)
                        {
                            condition_and.Add((int) andsValue[i]);
                        }
                    }
                    else if (arrKey == ("_orEvent"))
                    {
                        JsonData orsValue = value[arrKey];
                        for (var i = 0; i < orsValue.Count; i++)
                        {
                            condition_or.Add((int) orsValue[i]);
                        }
                    }
                    else if (arrKey == ("_notEvent"))
                    {
                        JsonData notsValue = value[arrKey];
                        for (var i = 0; i < notsValue.Count; i++)
                        {
                            condition_not.Add((int) notsValue[i]);
                        }
                    }
                    else
                    {
                        // Entries are stored as unparsed JsonData, and any condition key other
                        // than the three event arrays lands here whatever its value type.
                        condition.Add(arrKey,value[arrKey]);
                    }
                }
            }
        }
    }
}
