/*
 * Builds the in-app purchase catalogue from a JSON object with up to three sections, "cash",
 * "card" and "gift". Each section is an object of point entries that are parsed into IAPPointCfg
 * and stored under the point's own id. Any other top-level key is logged as an error and skipped.
 * GetPoint looks an id up across the sections in cash, card, gift order, and GetPoints flattens
 * all three into one list in the same order.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class IAPCfg
{
    public readonly Dictionary<int, IAPPointCfg> cashPoints = null;
    public readonly Dictionary<int, IAPPointCfg> cardPoints = null;
    public readonly Dictionary<int, IAPPointCfg> giftPoints = null;

    // Constructor
    public IAPCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "cash":
                    cashPoints = new Dictionary<int, IAPPointCfg>();
                    JsonData cashSubData = data[key];
                    // The section's sub-keys are not used; only the point's "id" field decides its
                    // dictionary key, so two entries with the same id in one section make Add
                    // throw.
                    foreach (var subKey in cashSubData.Keys)
                    {
                        IAPPointCfg point = new IAPPointCfg(cashSubData[subKey]);
                        cashPoints.Add(point.id, point);
                    }
                    break;
                case "card":
                    cardPoints = new Dictionary<int, IAPPointCfg>();
                    JsonData cardSubData = data[key];
                    foreach (var subKey in cardSubData.Keys)
                    {
                        IAPPointCfg point = new IAPPointCfg(cardSubData[subKey]);
                        cardPoints.Add(point.id, point);
                    }
                    break;
                case "gift":
                    giftPoints = new Dictionary<int, IAPPointCfg>();
                    JsonData giftSubData = data[key];
                    foreach (var subKey in giftSubData.Keys)
                    {
                        IAPPointCfg point = new IAPPointCfg(giftSubData[subKey]);
                        giftPoints.Add(point.id, point);
                    }
                    break;
                default:
                    {
                        Debug.LogError("IAPCfg => Key not found :" + key);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first match in cash, then card, then gift, so an id present in both cash and
    /// gift yields the cash entry; an id found in none gives null.
    /// </summary>
    public IAPPointCfg GetPoint(int nId)
    {
        foreach (var key in cashPoints.Keys)
        {
            if (nId == key)
                return cashPoints[key];
        }
        foreach (var key in cardPoints.Keys)
        {
            if (nId == key)
                return cardPoints[key];
        }
        foreach (var key in giftPoints.Keys)
        {
            if (nId == key)
                return giftPoints[key];
        }
        return null;
    }

    /// <summary>
    /// A new list is built on each call, so adding to or removing from it leaves the dictionaries
    /// unchanged.
    /// </summary>
    public List<IAPPointCfg> GetPoints()
    {
        List<IAPPointCfg> result = new List<IAPPointCfg>();
        foreach (var key in cashPoints.Keys)
        {
            result.Add(cashPoints[key]);
        }
        foreach (var key in cardPoints.Keys)
        {
            result.Add(cardPoints[key]);
        }
        foreach (var key in giftPoints.Keys)
        {
            result.Add(giftPoints[key]);
        }
        return result;
    }
}
