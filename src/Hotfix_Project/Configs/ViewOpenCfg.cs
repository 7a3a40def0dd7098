/*
 * Reads a view-opening rule from JSON and keeps its condition entries as raw JsonData by key.
 * Unrecognised top-level keys are ignored without a log.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ViewOpenCfg
{
    public readonly int id;
    public readonly string functionBtn; //按钮类型
    public readonly bool showUnlock;//是否展示解锁玩法
    public readonly Dictionary<string, JsonData> condition = new Dictionary<string, JsonData>();

    public ViewOpenCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("cfgId" == key)
            {
                id = (int)data[key];
            }
            else if ("condition" == key)
            {
                JsonData value = data[key];
                foreach (var arrKey in value.Keys)
                {
                    condition.Add(arrKey, value[arrKey]);
                }
            }
            else if ("functionBtn" == key)
            {
                functionBtn = (string)data[key];
            }else if ("showUnlock" == key)
            {
                // Only the value 1 gives true, and 0, 2 or any other integer gives false.
                showUnlock = ((int)data[key] == 1) ? true : false;
            }
        }
    }
}
