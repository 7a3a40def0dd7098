/*
 * Parses one planet definition from a JSON object: a name passed through Configures.GetInfo, an
 * integer list of track ids, an unlock cost read from a string, and the starting coins and skill
 * points. Unknown keys are logged as errors, and missing ones leave defaults.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class PlanetCfg
{
    public readonly int id;
    public readonly string name;
    public readonly List<int> trackId;
    public readonly double unlockCost;
    public readonly int initCoins;
    public readonly int initSkillpoint;

    // Constructor
    public PlanetCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "name":
                    string strName = (string)data[key];
                    name = Configures.GetInfo(strName);
                    break;
                case "trackId":
                    {
                        JsonData tJD = data[key];
                        trackId = new List<int>();
                        for (int i = 0; i < tJD.Count; i++)
                        {
                            trackId.Add((int)tJD[i]);
                        }
                    }
                    break;
                case "unlockCost":
                    string costStr = ((string)data[key]);
                    // The invariant culture keeps "." as the decimal separator whatever the device
                    // locale, so "2.5E6" gives 2500000 even where a comma is the local separator.
                    unlockCost = System.Convert.ToDouble(costStr, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "initCoin":
                    // The JSON key is "initCoin", while the field is initCoins.
                    initCoins = (int)data[key];
                    break;
                case "initSkillpoint":
                    initSkillpoint = (int)data[key];
                    break;
                default:
                    {
                        Debug.LogError("PlanetCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }
}
