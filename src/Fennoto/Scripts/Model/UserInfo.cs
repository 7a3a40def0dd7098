/*
 * Holds the player's saved game state and a separate worker record, and converts both to and from
 * LitJson trees. UserInfo keeps cash, the current planet and track ids, lists of planets, cards
 * and items, a reward-count map, a task map and several sub-models that serialize themselves.
 * GetJsonData writes each of these under a UserInfoDataKey key, and InitWithJson reads the same
 * keys back. Setters and mutators raise their own change event with an EventData payload and set
 * the static ModelInfoBase.m_bDirty flag, which all model instances share. WorkerInfo follows the
 * same pattern for one worker's status, times, price and in-use flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Runtime.CompilerServices;

public class UserInfo: ModelInfoBase
{
    /// <summary>
    /// SetCash keeps cash at zero or above, but InitWithJson assigns the saved value directly
    /// without that clamp.
    /// </summary>
    protected int m_nCash;
    /// <summary>
    /// The current planet and track ids are plain ints. Their setters raise events and mark the
    /// model dirty only when the value actually changes.
    /// </summary>
    protected int m_nCurPlanetId;
    protected int m_nCurTrackId;

    // field events
    public event System.EventHandler CashUpdateEvent;
    public event System.EventHandler PlanetIdUpdateEvent;
    public event System.EventHandler TrackIdUpdateEvent;
    /// <summary>
    /// Raised for both additions and removals. EventData.itemInfo carries the item but not which of
    /// the two happened.
    /// </summary>
    public event System.EventHandler ItemUpdateEvent;
    /// <summary>
    /// Carries an empty EventData, so handlers must call GetRewardCount to read the new value.
    /// </summary>
    public event System.EventHandler RewardUpdateEvent;

    /// <summary>
    /// Planets are kept in save order and addressed 1-based through GetBigMapWithIndex.
    /// </summary>
    protected List<PlanetInfo> m_lstPlanets = new List<PlanetInfo>();
    protected List<CardInfo> m_lstCards = new List<CardInfo>();
    protected List<ItemInfo> m_lstItems = new List<ItemInfo>();

    protected ScienceTreeInfo m_science = new ScienceTreeInfo();
    protected AdventureInfo m_adventure = new AdventureInfo();

    /// <summary>
    /// Reward counts keyed by RewardType. A type with no entry reads as 0, and ChangeRewardCount
    /// never stores a negative count.
    /// </summary>
    protected Dictionary<RewardType, int> m_reward = new Dictionary<RewardType, int>();

    protected UFOInfo m_ufo = new UFOInfo();

    /// <summary>
    /// Tasks keyed by TaskInfo.GetId(). They are saved as a plain array of task objects and rebuilt
    /// into this map on load.
    /// </summary>
    protected Dictionary<int, TaskInfo> m_task = new Dictionary<int, TaskInfo>(); 
    protected GuideInfo m_guide = new GuideInfo();
    protected TriggerTipsInfo m_triggerTips = new TriggerTipsInfo();
    protected MallInfo m_mall = new MallInfo();

    // events data defination
    public class EventData: System.EventArgs
    {
        /// <summary>
        /// One payload type serves every UserInfo event. Only SetCash fills cashOffset and only the
        /// item methods fill itemInfo, so every other event delivers 0 and null.
        /// </summary>
        public int cashOffset;
        public ItemInfo itemInfo;
    }
    
    public UserInfo() : base()
    {
    }

    /// <summary>
    /// Builds a fresh JSON object on each call. Each collection is given an explicit JsonType
    /// before filling, so an empty list or map still has its array or object type.
    /// </summary>
    public override JsonData GetJsonData()
    {
        JsonData rootJD = new JsonData();
        rootJD[UserInfoDataKey.CASH] = m_nCash;
        rootJD[UserInfoDataKey.CUR_PLANET] = m_nCurPlanetId;
        rootJD[UserInfoDataKey.CUR_TRACK] = m_nCurTrackId;
        rootJD[UserInfoDataKey.SCIENCE_TREE] = m_science.GetJsonData();
        rootJD[UserInfoDataKey.ADVENTURE] = m_adventure.GetJsonData();

        // Mega planets
        JsonData planetsJD = new JsonData();
        planetsJD.SetJsonType(JsonType.Array);
        for (var i = 0; i < m_lstPlanets.Count; ++i)
        {
            planetsJD.Add(m_lstPlanets[i].GetJsonData());
        }
        rootJD[UserInfoDataKey.PLANETS] = planetsJD;

        // Card info list
        var jdCards = new JsonData();
        jdCards.SetJsonType(JsonType.Array);
        for (var i = 0; i < m_lstCards.Count; ++i)
        {
            jdCards.Add(m_lstCards[i].GetJsonData());
        }
        rootJD[UserInfoDataKey.CARD] = jdCards;

        // Item list
        var jsonDataItems = new JsonData();
        jsonDataItems.SetJsonType(JsonType.Array);
        for (var i = 0; i < m_lstItems.Count; ++i)
        {
            jsonDataItems.Add(m_lstItems[i].GetJsonData());
        }
        rootJD[UserInfoDataKey.ITEMS] = jsonDataItems;

        // reward
        var jdReward = new JsonData();
        jdReward.SetJsonType(JsonType.Object);
        foreach (var pair in m_reward)
        {
            // JSON object keys are strings, so the enum is written as its integer value in text
            // form; e.g. a RewardType whose value is 3 is stored under "3".
            int index = (int)pair.Key;
            jdReward[index.ToString()] = pair.Value;
        }
        rootJD[UserInfoDataKey.REWARD] = jdReward;

        // tasks
        var jdTask = new JsonData();
        jdTask.SetJsonType(JsonType.Array);
        // Only the task values are written. On load, the map keys are recovered from each task's
        // own GetId.
        foreach (var pair in m_task)
        {
            TaskInfo task = pair.Value;
            jdTask.Add(task.GetJsonData());
        }
        rootJD[UserInfoDataKey.TASK] = jdTask;

        // ufo
        rootJD[UserInfoDataKey.UFO] = m_ufo.GetJsonData();

        // guide
        rootJD[UserInfoDataKey.GUIDE] = m_guide.GetJsonData();

        // trigger diamond
        rootJD[UserInfoDataKey.TRIGGER_TIPS] = m_triggerTips.GetJsonData();

        // mall
        rootJD[UserInfoDataKey.MALL] = m_mall.GetJsonData();

        return rootJD;
    }

    /// <summary>
    /// Walks whatever keys the data has, in any order. Unknown keys are ignored, and missing keys
    /// leave the current fields and collections as they are. Each array element becomes a new
    /// object appended to the existing list, in saved order.
    /// </summary>
    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if(key == UserInfoDataKey.CASH)
            {
                m_nCash = (int)data[key];
            }
            else if(key == UserInfoDataKey.CUR_PLANET)
            {
                m_nCurPlanetId = (int)data[key];
            }
            else if(key == UserInfoDataKey.CUR_TRACK)
            {
                m_nCurTrackId = (int)data[key];
            }
            else if(key == UserInfoDataKey.CARD)
            {
                JsonData subJD = data[key];
                for(var i = 0; i < subJD.Count; ++i)
                {
                    CardInfo ci = new CardInfo();
                    ci.InitWithJson(subJD[i]);
                    m_lstCards.Add(ci);
                }
            }
            else if(key == UserInfoDataKey.PLANETS)
            {
                JsonData subJD = data[key];
                for(var i = 0; i < subJD.Count; ++i)
                {
                    PlanetInfo pi = new PlanetInfo();
                    pi.InitWithJson(subJD[i]);
                    m_lstPlanets.Add(pi);
                }
            }
            else if(key == UserInfoDataKey.ITEMS)
            {
                JsonData subJD = data[key];
                for(var i = 0; i < subJD.Count; ++i)
                {
                    ItemInfo ii = new ItemInfo();
                    ii.InitWithJson(subJD[i]);
                    m_lstItems.Add(ii);
                }
            }
            else if (key == UserInfoDataKey.SCIENCE_TREE)
            {
                JsonData subJD = data[key];
                m_science.InitWithJson(subJD);
            }
            else if (key == UserInfoDataKey.ADVENTURE)
            {
                JsonData subJD = data[key];
                m_adventure.InitWithJson(subJD);
            }
            else if (key == UserInfoDataKey.REWARD)
            {
                JsonData subJD = data[key];
                foreach (string k in subJD.Keys)
                {
                    int index;
                    // Keys that do not parse as integers are skipped. Parsed ones are cast back to
                    // RewardType, reversing the encoding in GetJsonData.
                    if (int.TryParse(k, out index))
                    {
                        RewardType type = (RewardType)index;
                        int v = (int)subJD[k];
                        m_reward.Add(type, v);
                    }
                }
            }
            else if(key == UserInfoDataKey.TASK)
            {
                JsonData subJD = data[key];
                for(var i = 0; i < subJD.Count; ++i)
                {
                    TaskInfo task = new TaskInfo();
                    task.InitWithJson(subJD[i]);
                    // The map key is read from the task after InitWithJson has filled it, so each
                    // saved task object must contain its own id.
                    m_task.Add(task.GetId(), task);
                }
            }
            else if (key == UserInfoDataKey.UFO)
            {
                JsonData subJD = data[key];
                m_ufo.InitWithJson(subJD);
            }
            else if(key == UserInfoDataKey.GUIDE)
            {
                JsonData subJD = data[key];
                m_guide.InitWithJson(subJD);
            }
            else if(key == UserInfoDataKey.TRIGGER_TIPS)
            {
                JsonData subJD = data[key];
                m_triggerTips.InitWithJson(subJD);
            }
            else if(key == UserInfoDataKey.MALL)
            {
                JsonData subJD = data[key];
                m_mall.InitWithJson(subJD);
            }
        }

        return true;
    }

    /// <summary>
    /// The index is 1-based: index 1 returns m_lstPlanets[0] and index Count returns the last
    /// planet. Zero, negatives or anything above Count give null instead of throwing.
    /// </summary>
    public PlanetInfo GetBigMapWithIndex(int index)
    {
        if(index > 0 && index <= m_lstPlanets.Count)
        {
            return m_lstPlanets[index-1];
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, not a copy. Changes made through it raise no event and do not set
    /// m_bDirty.
    /// </summary>
    public List<PlanetInfo> GetBigMaps()
    {
        return m_lstPlanets;
    }

    public int GetCash()
    {
        return m_nCash;
    }

    /// <summary>
    /// Does nothing when val equals the current cash. Otherwise the offset is taken from the
    /// requested value before negatives are clamped to zero, and CashUpdateEvent receives that
    /// offset. For example, cash 100 with val 130 stores 130 and reports +30.
    /// </summary>
    public void SetCash(int val)
    {
        Debug.Log("==========Cash New Val: " + val);
        if(val != m_nCash)
        {
            int offset = val - m_nCash;
            m_nCash = Math.Max(val, 0);

            // send event

            if(CashUpdateEvent != null)
            { 
                EventData ed = new EventData();
                ed.cashOffset = offset;
                CashUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
        }
    }

    public int GetCurPlanetId()
    {
        return m_nCurPlanetId;
    }

    /// <summary>
    /// Raises PlanetIdUpdateEvent with an empty EventData only when the id changes. Setting the
    /// same id does nothing and leaves the dirty flag alone.
    /// </summary>
    public void SetCurPlanetId(int val)
    {
        if(m_nCurPlanetId != val)
        {
            m_nCurPlanetId = val;
           
            // send event
            if(PlanetIdUpdateEvent != null)
            {
                EventData ed = new EventData();
                PlanetIdUpdateEvent(this, ed);
            }
 
            ModelInfoBase.m_bDirty = true;
        }
    }

    public int GetCurTrackId()
    {
        return m_nCurTrackId;
    }

    /// <summary>
    /// Same change-only rule as SetCurPlanetId, raising TrackIdUpdateEvent instead.
    /// </summary>
    public void SetCurTrackId(int val)
    {
        if(m_nCurTrackId != val)
        {
            m_nCurTrackId = val;
           
            // send event
            if(TrackIdUpdateEvent != null)
            {
                EventData ed = new EventData();
                TrackIdUpdateEvent(this, ed);
            }
 
            ModelInfoBase.m_bDirty = true;
        }
    }

    /// <summary>
    /// Appends without checking for duplicates, so the same ItemInfo can appear more than once. The
    /// event fires and the model is marked dirty on every call.
    /// </summary>
    public void AddItem(ItemInfo item)
    {
        m_lstItems.Add(item);

        if(ItemUpdateEvent != null)
        {
            EventData ed = new EventData();
            ed.itemInfo = item;
            ItemUpdateEvent(this, ed);
        }
        ModelInfoBase.m_bDirty = true;
    }

    /// <summary>
    /// List.Remove drops only the first matching entry. When nothing matches it returns false with
    /// no event and no dirty mark.
    /// </summary>
    public bool RemoveItem(ItemInfo item)
    {
        if(m_lstItems.Remove(item))
        {

            if(ItemUpdateEvent != null)
            {
                EventData ed = new EventData();
                ed.itemInfo = item;
                ItemUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
            return true;
        }
        return false;
    }

    public List<ItemInfo> GetItems()
    {
        return m_lstItems;
    }

    public ScienceTreeInfo GetScienceTree()
    {
        return m_science;
    }

    public AdventureInfo GetAdventure()
    {
        return m_adventure;
    }

    /// <summary>
    /// Absent types read as 0, so callers need not create entries first.
    /// </summary>
    public int GetRewardCount(RewardType type)
    {
        int count;
        if (m_reward.TryGetValue(type, out count))
        {
            return count;
        }

        return 0;
    }

    /// <summary>
    /// Adds a signed delta. A missing entry starts at 0 and the result is clamped at 0; e.g. a
    /// count of 3 with c = -5 stores 0, and with c = 4 stores 7. A zero delta returns early with no
    /// event. Any non-zero delta stores the entry, raises RewardUpdateEvent and marks dirty, even
    /// when clamping leaves the count unchanged.
    /// </summary>
    public void ChangeRewardCount(RewardType type, int c)
    {
        if (c == 0)
            return;
        int count = 0;
        {
            int v;
            if (m_reward.TryGetValue(type, out v))
            {
                count = v;
            }
        }
        count = count + c;
        count = Math.Max(count, 0);
        m_reward[type] = count;
        EventData ed = new EventData();
        RewardUpdateEvent?.Invoke(this, ed);
        ModelInfoBase.m_bDirty = true;
    }

    public UFOInfo GetUFO()
    {
        return m_ufo;
    }

    /// <summary>
    /// Creates a task with the requested id when none exists, stores it in the map and marks the
    /// model dirty so the new task is saved. An existing task is returned as it is.
    /// </summary>
    public TaskInfo GetTask(int nId, long t)
    {
        TaskInfo ti = null;
        if(!m_task.TryGetValue(nId, out ti))
        {
            ti = new TaskInfo(nId);
            m_task.Add(nId, ti);
            ModelInfoBase.m_bDirty = true;
        }

        return ti;
    }

    public GuideInfo GetGuide()
    {
        return m_guide;
    }

    public TriggerTipsInfo GetTriggerTips()
    {
        return m_triggerTips;
    }

    public MallInfo GetMall()
    {
        return m_mall;
    }
}

/// <summary>
/// Serializable state of one worker: its WorkStatus, id, in-use flag, start and end times stored as
/// long timestamps, and purchase price.
/// </summary>
public class WorkerInfo: ModelInfoBase
{
    protected WorkStatus m_eStatus = WorkStatus.Idle;
    protected int m_nId;
    protected bool m_bIsUsing;
    protected long m_nStartTimestamp;
    protected long m_nEndTimestamp;
    protected double m_fBuyPrice;

    // field events
    public event System.EventHandler UsingUpdateEvent;
    public event System.EventHandler StatusUpdateEvent;
    public event System.EventHandler StatusTimeUpdateEvent;
    public event System.EventHandler PriceUpdateEvent;

    // events data defination
    public class EventData: System.EventArgs
    {
    }

    public WorkerInfo() : base()
    {
    }

    /// <summary>
    /// Status is written as its integer value and both times as raw timestamps, the forms
    /// InitWithJson reads back.
    /// </summary>
    public override JsonData GetJsonData()
    {
        JsonData rootJD = new JsonData();
        rootJD.SetJsonType(JsonType.Object);
        rootJD[WorkerInfoDataKey.ID] = m_nId;
        rootJD[WorkerInfoDataKey.STATE] = (int)m_eStatus;
        rootJD[WorkerInfoDataKey.START_TIME] = m_nStartTimestamp;
        rootJD[WorkerInfoDataKey.END_TIME] = m_nEndTimestamp;
        rootJD[WorkerInfoDataKey.PRICE] = m_fBuyPrice;
        rootJD[WorkerInfoDataKey.USING] = m_bIsUsing;
        
        return rootJD;
    }

    /// <summary>
    /// Uses the same key walk as UserInfo.InitWithJson: only the six known keys are read, and
    /// absent ones keep their current values. Timestamps go through MTUtils.JsonData2Timestamp
    /// rather than a direct cast.
    /// </summary>
    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if(key == WorkerInfoDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if(key == WorkerInfoDataKey.USING)
            {
                m_bIsUsing = (bool)data[key];
            }
            else if(key == WorkerInfoDataKey.STATE)
            {
                m_eStatus = (WorkStatus)((int)data[key]);
            }
            else if(key == WorkerInfoDataKey.START_TIME)
            {
                m_nStartTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if(key == WorkerInfoDataKey.END_TIME)
            {
                m_nEndTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
            else if(key == WorkerInfoDataKey.PRICE)
            {
                m_fBuyPrice = (double)data[key];
            }
        }

        return true;
    }

    public WorkStatus GetStatus()
    {
        return m_eStatus;
    }

    public void SetStatus(WorkStatus e)
    {
        if(e != m_eStatus)
        {
            m_eStatus = e;
            // send event
            if(StatusUpdateEvent != null)
            {
                EventData ed = new EventData();
                StatusUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
        }
    }

    public int GetId()
    {
        return m_nId;
    }

    /// <summary>
    /// Changes only the field: no event is raised and m_bDirty is not set.
    /// </summary>
    public void SetId(int nId)
    {
        m_nId = nId;
    }

    public void SetUsing(bool use)
    {
        if(use != m_bIsUsing)
        {
            m_bIsUsing = use;

            // send event
            if(UsingUpdateEvent != null)
            {
                EventData ed = new EventData();
                UsingUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
        }
    }

    public bool GetUsing()
    {
        return m_bIsUsing;
    }

    public DateTime GetStatusStartTime()
    {
        return MTUtils.Timestamp2DateTime(m_nStartTimestamp);
    }

    /// <summary>
    /// The DateTime is converted to a timestamp first, and the change test compares timestamps. Two
    /// DateTimes that convert to the same value therefore count as no change.
    /// </summary>
    public void SetStatusStartTime(DateTime t)
    {
        long ts = MTUtils.DateTime2Timestamp(t);
        if(ts != m_nStartTimestamp)
        {
            m_nStartTimestamp = ts;

            if(StatusTimeUpdateEvent != null)
            {
                EventData ed = new EventData();
                StatusTimeUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
        }
    }

    public DateTime GetStatusEndTime()
    {
        return MTUtils.Timestamp2DateTime(m_nEndTimestamp);
    }

    /// <summary>
    /// Raises the same StatusTimeUpdateEvent as SetStatusStartTime, so a handler cannot tell from
    /// the event which bound moved.
    /// </summary>
    public void SetStatusEndTime(DateTime t)
    {
        long ts = MTUtils.DateTime2Timestamp(t);
        if(ts != m_nEndTimestamp)
        {
            m_nEndTimestamp = ts;

            if(StatusTimeUpdateEvent != null)
            {
                EventData ed = new EventData();
                StatusTimeUpdateEvent(this, ed);
            }
            ModelInfoBase.m_bDirty = true;
        }
    }

    public double GetPrice()
    {
        return m_fBuyPrice;
    }

    /// <summary>
    /// Unlike the other setters, raises PriceUpdateEvent on every call, even with an unchanged
    /// price, and does not set m_bDirty.
    /// </summary>
    public void SetPrice(double p)
    {
        m_fBuyPrice = p;

        if(PriceUpdateEvent != null)
        {
            EventData ed = new EventData();
            PriceUpdateEvent(this, ed);
        }
    }

}
