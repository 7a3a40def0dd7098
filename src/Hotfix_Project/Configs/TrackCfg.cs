/*
 * Reads one track definition from a JSON object, including its rebuild entries keyed by number.
 * Cost values are stored in the JSON as strings and converted to double, while the other numbers
 * are read directly as ints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds a rebuild cost and multiple, and TrackCfg builds one from each rebuildInfo entry.
/// </summary>
public class TrackRebuildCfg
{
    public readonly double cost;
    public readonly int multiple;
    public TrackRebuildCfg(double _cost, int _multiple)
    {
        cost = _cost;
        multiple = _multiple;
    }
}

public class TrackCfg
{
    public readonly int id;
    public readonly string name;
    public readonly int planet;
    public readonly double unlockCost;
    public readonly int multiple;
    public readonly int hireCost;
    /// <summary>
    /// This is created together with the object, so it is empty rather than null when rebuildInfo
    /// is absent.
    /// </summary>
    public readonly Dictionary<int, TrackRebuildCfg> rebuild = new Dictionary<int, TrackRebuildCfg>();
    public TrackCfg(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if ("id" == key)
            {
                id = (int) data[key];
            }
            else if ("name" == key)
            {
                string _name = (string) data[key];
                name = Configures.GetInfo(_name);
            }
            else if ("planet" == key)
            {
                planet = (int) data[key];
            }
            else if ("unlockCost" == key)
            {
                string _unlockCost = (string) data[key];
                // Parsing with the invariant culture keeps "1.5" meaning one and a half even on
                // devices whose locale uses a comma as the decimal separator.
                unlockCost = Convert.ToDouble(_unlockCost, CultureInfo.InvariantCulture);
            }
            else if ("multiple" == key)
            {
                multiple = (int) data[key];
            }
            else if ("hireCost" == key)
            {
                hireCost = (int) data[key];
            }
            else if ("rebuildInfo" == key)
            {
              JsonData rebuildDataInfo = data[key];
              foreach (string j in rebuildDataInfo.Keys)
              {
                  // rebuildInfo is an object keyed by numeric strings. int.Parse throws on a
                  // non-numeric key, and Dictionary.Add throws if the same number appears twice.
                  int key_ = int.Parse(j);
                  JsonData _info = rebuildDataInfo[j];
                  string _cost = (string)_info["cost"];
                  int _multiple = (int)_info["multiple"];
                  TrackRebuildCfg value = new TrackRebuildCfg(Convert.ToDouble(_cost, CultureInfo.InvariantCulture), _multiple);
                  rebuild.Add(key_, value);
              }
            }
            else
            {
                Debug.LogError("TrackCfg => Key not found :" + key);
            }
        }
    }
}
