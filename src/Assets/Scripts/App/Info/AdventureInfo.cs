/*
 * Holds one player's adventure state. It keeps a current adventure id, a status window and an
 * ad-cooldown window stored as long timestamps, a reset time, a counter, and reward slots keyed 0
 * to n-1. InitWithJson and GetJsonData move this state to and from a LitJson object, and each slot
 * goes through AdventureRewardInfo's own JSON methods. Slots are rolled from a per-type config,
 * either by a weighted random type or from a given list of types. Each slot gets a main reward and
 * distinct sub-rewards. Setters mark the model dirty and raise their event only when the stored
 * value changes, except SetCount.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class AdventureInfo:ModelInfoBase
{
    protected long m_nStartTimestamp;
    protected long m_nEndTimestamp;
    protected long m_nAdsCoolStartTimestamp;
    protected long m_nAdsCoolEndTimestamp;
    protected long m_nResetTimestamp;
    protected int m_nCount;

    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Object);
        data[AdventureInfoDataKey.ID] = m_nId;
        data[AdventureInfoDataKey.START_TIME] = m_nStartTimestamp;
        data[AdventureInfoDataKey.END_TIME] = m_nEndTimestamp;
        data[AdventureInfoDataKey.ADS_START_COOLDOWN] = m_nAdsCoolStartTimestamp;
        data[AdventureInfoDataKey.ADS_END_COOLDOWN] = m_nAdsCoolEndTimestamp;
        data[AdventureInfoDataKey.RESET_TIME] = m_nResetTimestamp;
        data[AdventureInfoDataKey.COUNT] = m_nCount;
        // Slot keys are not written. The array holds only the reward objects, in the map's
        // enumeration order, and InitWithJson re-keys them by array position.
        JsonData arr = new JsonData();
        arr.SetJsonType(JsonType.Array);
        foreach (int key in m_mapListInfo.Keys)
        {
            AdventureRewardInfo info = m_mapListInfo[key];
            arr.Add(info.GetJsonData());
        }
        data[AdventureInfoDataKey.LIST] = arr;
        return data;
    }
    /// <summary>
    /// Reads only the keys it recognises and ignores the rest. Keys missing from data leave their
    /// fields as they were. Always returns true.
    /// </summary>
    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if (key == AdventureInfoDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if (key == AdventureInfoDataKey.START_TIME)
            {
                m_nStartTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if (key == AdventureInfoDataKey.END_TIME)
            {
                m_nEndTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if (key == AdventureInfoDataKey.ADS_START_COOLDOWN)
            {
                m_nAdsCoolStartTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if (key == AdventureInfoDataKey.ADS_END_COOLDOWN)
            {
                m_nAdsCoolEndTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if (key == AdventureInfoDataKey.RESET_TIME)
            {
                m_nResetTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if (key == AdventureInfoDataKey.LIST)
            {
                // Slots are keyed by array index 0..Count-1 with Add, so this expects an empty
                // map. Loading into an instance that already holds slot 0 throws
                // ArgumentException.
                JsonData arr = data[key];
                for (int i=0;i<arr.Count;i++) {
                    AdventureRewardInfo rewardInfo = new AdventureRewardInfo();
                    rewardInfo.InitWithJson(arr[i]);
                    m_mapListInfo.Add(i,rewardInfo);
                }
            }
            else if (key == AdventureInfoDataKey.COUNT)
            {
                m_nCount = (int)data[key];
            }
        }
        return true;
    }

    public int GetCurId()
    {
        return m_nId;
    }

    public void SetCurId(int nId)
    {
        // Compares before assigning, so setting the same id raises no StatusUpdateEvent and leaves
        // the dirty flag alone. The event fires before m_bDirty is set.
        if (nId != m_nId)
        {
            m_nId = nId;
            if (StatusUpdateEvent != null)
            {
                StatusUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public DateTime GetStatusStartTime()
    {
        return MTUtils.Timestamp2DateTime(m_nStartTimestamp);
    }

    public void SetStatusStartTime(DateTime t)
    {
        long time = MTUtils.DateTime2Timestamp(t);
        // The comparison is on timestamps, so two DateTime values that convert to the same
        // timestamp count as no change. Start and end both raise StatusTimeUpdateEvent, so a
        // handler cannot tell which one moved.
        if(time!= m_nStartTimestamp)
        {
            m_nStartTimestamp = time;
            if (StatusTimeUpdateEvent != null)
            {
                StatusTimeUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public DateTime GetStatusEndTime()
    {
        return MTUtils.Timestamp2DateTime(m_nEndTimestamp);
    }

    public void SetStatusEndTime(DateTime t)
    {
        long time = MTUtils.DateTime2Timestamp(t);
        if (time!=m_nEndTimestamp)
        {
            m_nEndTimestamp = time;
            if (StatusTimeUpdateEvent != null)
            {
                StatusTimeUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public DateTime GetAdsCoolDownStartTime()
    {
        return MTUtils.Timestamp2DateTime(m_nAdsCoolStartTimestamp);
    }

    public void SetAdsCoolDownStartTime(DateTime t)
    {
        long time = MTUtils.DateTime2Timestamp(t);
        if (time != m_nAdsCoolStartTimestamp)
        {
            m_nAdsCoolStartTimestamp = time;
            if (AdsCoolDownTimeUpdateEvent != null)
            {
                AdsCoolDownTimeUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public DateTime GetAdsCoolDownEndTime()
    {
        return MTUtils.Timestamp2DateTime(m_nAdsCoolEndTimestamp);
    }

    public void SetAdsCoolDownEndTime(DateTime t)
    {
        long time = MTUtils.DateTime2Timestamp(t);
        if (time != m_nAdsCoolEndTimestamp)
        {
            m_nAdsCoolEndTimestamp = time;
            if (AdsCoolDownTimeUpdateEvent != null)
            {
                AdsCoolDownTimeUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public Dictionary<int,AdventureRewardInfo> GetListInfo()
    {
        // Returns the live dictionary, not a copy. Edits made through it do not set m_bDirty or
        // raise ListUpdateEvent.
        return m_mapListInfo;
    }

    public AdventureRewardInfo CreateRewardInfoWithType(AdventureType type,Dictionary<AdventureType, AdventureCfg> cfg)
    {
        AdventureRewardInfo info = new AdventureRewardInfo();

        // Throws KeyNotFoundException if cfg has no entry for type. The bonus list must be
        // non-empty, or indexing it throws.
        AdventureCfg typeCfg = cfg[type];
        info.id = typeCfg.id;
        
        int randomIndex = MTUtils.Random(0, typeCfg.bonus.Count);
        AdventureRewardType rewardType = typeCfg.bonus[randomIndex];
        info.mainRewardId = rewardType.id;
        // The upper bound passed is max + 1, matching the index draw bounded by bonus.Count. If
        // Random's upper bound is exclusive, min 2 and max 5 give amounts 2..5.
        info.mainRewardCount = MTUtils.Random(rewardType.min, rewardType.max + 1);

        // Picks otherAmount distinct sub-rewards from otherBonus. Each one gets its own amount
        // drawn from its min..max the same way.
        List<AdventureRewardType> subReward = GetConfigSubReward(typeCfg.otherBonus, typeCfg.otherAmount);
        for (int j = 0; j < subReward.Count; j++)
        {
            AdventureRewardType reward = subReward[j];
            info.subReward.Add(reward.id, MTUtils.Random(reward.min, reward.max + 1));
        }
        return info;
    }

    public void InitListWithConfig(int count, Dictionary<AdventureType, AdventureCfg> cfg)
    {
        int totalWeight = 0;
        foreach (AdventureType type in cfg.Keys)
        {
            AdventureCfg typeCfg = cfg[type];
            totalWeight += typeCfg.weight;
        }

        for (int i = 0; i < count; i++)
        {
            // Weighted pick for each slot. With weights A=3 and B=1 in key order, totalWeight is
            // 4. A roll of 0..2 is below 3 and picks A. A roll of 3 drops to 0 after subtracting 3
            // and picks B. Both loops walk cfg.Keys in the same order, so each type's range is
            // consistent within a call.
            int randomWeight = MTUtils.Random(0, totalWeight);
            foreach (AdventureType type in cfg.Keys)
            {
                AdventureCfg typeCfg = cfg[type];

                if (randomWeight < typeCfg.weight)
                {
                    // Keys 0..count-1 are added with Add, so the map must be empty first, as
                    // ResetList ensures. An existing key throws.
                    m_mapListInfo.Add(i, CreateRewardInfoWithType(type, cfg));
                    break;
                }
                randomWeight -= typeCfg.weight;
            }

        }

        m_bDirty = true;
        if (ListUpdateEvent != null)
        {
            ListUpdateEvent(this, new EventData());
        }
    }
    
    
    private List<AdventureRewardType> GetConfigSubReward(List<AdventureRewardType> lst, int count)
    {
        // Works on copies. Removing from otherBonusArr leaves the config list intact, and the
        // returned entries are new objects, not the config's own.
        List<AdventureRewardType> otherBonusArr = new List<AdventureRewardType>();
        for (int i = 0; i < lst.Count; i++)
        {
            AdventureRewardType type = lst[i];
            AdventureRewardType reward = new AdventureRewardType(type.id, type.min, type.max);
            otherBonusArr.Add(reward);
        }
        List<AdventureRewardType> subArr = new List<AdventureRewardType>();
        // Draws without replacement, so the picks are distinct entries. count must not exceed
        // lst.Count, because once the pool is empty the next index into it throws.
        for (int i = 0; i < count; i++)
        {
            int randomIndex = MTUtils.Random(0, otherBonusArr.Count);
            AdventureRewardType otherBonus = otherBonusArr[randomIndex];
            subArr.Add(otherBonus);
            otherBonusArr.RemoveAt(randomIndex);
        }
        return subArr;
    }
    
        
    public void ResetList(int count,Dictionary<AdventureType,AdventureCfg> cfg)
    {
        if (m_mapListInfo.Count > 0)
        {
            m_mapListInfo.Clear();
        }
        InitListWithConfig(count,cfg);
    }

    /// <summary>
    /// Builds exactly one slot per entry, with slot i of type lstType[i] and random rewards.
    /// Repeated types give separate slots.
    /// </summary>
    public void ResetList(List<AdventureType> lstType,Dictionary<AdventureType, AdventureCfg> cfg)
    {
        if (m_mapListInfo.Count > 0)
        {
            m_mapListInfo.Clear();
        }
        for (int i = 0; i < lstType.Count; i++)
        {
            m_mapListInfo.Add(i, CreateRewardInfoWithType(lstType[i], cfg));
        }
        
        m_bDirty = true;

        if (ListUpdateEvent != null)
        {
            ListUpdateEvent(this, new EventData());
        }
    }
    public DateTime GetResetTime()
    {
        return MTUtils.Timestamp2DateTime(m_nResetTimestamp);
    }

    public void SetResetTime(DateTime t)
    {
        long time = MTUtils.DateTime2Timestamp(t);
        if (time != m_nResetTimestamp)
        {
            m_nResetTimestamp = time;
            if (ListResetTimeUpdateEvent != null)
            {
                ListResetTimeUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }
    public int GetCount()
    {
        return m_nCount;
    }

    /// <summary>
    /// Neither compares nor raises an event; every call marks dirty.
    /// </summary>
    public void SetCount(int val)
    {
        m_nCount = val;
        m_bDirty = true;
    }
    #region event
    public event EventHandler StatusUpdateEvent;
    public event EventHandler StatusTimeUpdateEvent;
    public event EventHandler AdsCoolDownTimeUpdateEvent;
    public event EventHandler ListUpdateEvent;
    public event EventHandler ListResetTimeUpdateEvent;

    public class EventData : EventArgs
    {

    }
    #endregion
    protected int m_nId = -1;
    protected Dictionary<int, AdventureRewardInfo> m_mapListInfo = new Dictionary<int, AdventureRewardInfo>();
}
