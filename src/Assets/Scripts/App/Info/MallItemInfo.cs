/*
 * Holds one shop product's purchase record in the save: its id, how many times it was bought and
 * when it was last bought. It is written to JSON by GetJsonData and read back by InitWithJson. Its
 * config entry is looked up lazily from Configures.mall, and that entry plus the buy count give
 * the sold-out state, the current price and the reward bundle. IncBuyCount is the only change made
 * here; it marks the shared save dirty and raises BuyCountUpdateEvent.
 */
using System;
using System.Collections.Generic;
using LitJson;

// A shop product of the save: how often it was bought and when last
public class MallItemInfo : ModelInfoBase
{
    protected int m_nId;
    protected int m_nBuyCount = 0;
    protected long m_nBuyTimestamp = 0;
    protected MallItemCfg m_cfg = null;

    public event EventHandler BuyCountUpdateEvent;

    public MallItemInfo(int nId, MallInfo owner)
    {
        m_nId = nId;
    }

    public static MallItemInfo CreateWithJsonData(JsonData data, MallInfo owner)
    {
        // The id starts at 0 and is replaced only when the JSON carries the id key, so a record
        // without it keeps id 0.
        MallItemInfo info = new MallItemInfo(0, owner);
        info.InitWithJson(data);
        return info;
    }

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json[MallInfoDataKey.ID] = m_nId;
        json[MallInfoDataKey.BUY_COUNT] = m_nBuyCount;
        json[MallInfoDataKey.BUY_TIME] = m_nBuyTimestamp;
        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        // Unknown keys are skipped and missing ones keep their defaults, so partial records still
        // load.
        foreach (string key in data.Keys)
        {
            if (key == MallInfoDataKey.ID)
                m_nId = (int)data[key];
            else if (key == MallInfoDataKey.BUY_COUNT)
                m_nBuyCount = (int)data[key];
            else if (key == MallInfoDataKey.BUY_TIME)
                m_nBuyTimestamp = MTUtils.JsonData2Timestamp(data[key]);
        }
        return true;
    }

    public int GetId()
    {
        return m_nId;
    }

    // The product's entry in the shop groups of Configures.mall
    public MallItemCfg GetConfigure()
    {
        // The result is cached only once a match is found, so with no match every call scans all
        // groups again; if the same id appears more than once, the last one scanned wins.
        if (m_cfg == null)
        {
            foreach (MallGroupCfg group in Configures.mall)
            {
                foreach (MallItemCfg cfg in group.content)
                {
                    if (cfg.id == m_nId)
                        m_cfg = cfg;
                }
            }
        }
        return m_cfg;
    }

    public int GetBuyCount()
    {
        return m_nBuyCount;
    }

    public void IncBuyCount(long nTimestamp)
    {
        m_nBuyCount++;
        m_nBuyTimestamp = nTimestamp;
        // m_bDirty is static, so this flags the whole save for writing, not just this record.
        m_bDirty = true;
        if (BuyCountUpdateEvent != null)
            BuyCountUpdateEvent(this, EventArgs.Empty);
    }

    // Normal while it can be bought; when sold out, the state the config gives
    public MallItemState GetState()
    {
        MallItemCfg cfg = GetConfigure();
        if (cfg == null)
            return MallItemState.None;
        // A count of -1 means unlimited; for example, count 3 after 3 buys returns sellOutStatus.
        if (cfg.count != -1 && m_nBuyCount >= cfg.count)
            return cfg.sellOutStatus;
        return MallItemState.Normal;
    }

    // Price per currency id; each purchase adds priceAdd
    public Dictionary<int, double> GetPrice()
    {
        Dictionary<int, double> price = new Dictionary<int, double>();
        MallItemCfg cfg = GetConfigure();
        if (cfg.cost != null)
        {
            foreach (KeyValuePair<int, int> pair in cfg.cost)
                price[pair.Key] = pair.Value + (double)cfg.priceAdd * m_nBuyCount;
        }
        return price;
    }

    // What one purchase gives: item id -> count (paid products give their IAP point's rewards)
    public Dictionary<int, int> RewardUnpack()
    {
        Dictionary<int, int> rewards = new Dictionary<int, int>();
        MallItemCfg cfg = GetConfigure();
        // A positive payID takes precedence, so the config's own reward list is not used for paid
        // products; a repeated item id keeps its last count rather than a sum.
        if (cfg.payID > 0)
        {
            foreach (IAPRewardCfg reward in Configures.iap.GetPoint(cfg.payID).rewards)
                rewards[reward.rewardId] = reward.num;
        }
        else if (cfg.reward != null)
        {
            foreach (MallRewardCfg reward in cfg.reward)
                rewards[reward.id] = reward.count;
        }
        return rewards;
    }
}
