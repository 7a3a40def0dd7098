/*
 * Holds the state of one track and maps it to and from JSON with LitJson. The state covers lock,
 * level, rebuild count, workers with a bounded purchase history, automobiles, per-id automobile
 * buy counts, energy locks, temporary income, last online time and an ad time window. Reward boxes
 * live only in memory: neither GetJsonData nor InitWithJson touches them. Most mutators set
 * m_bDirty and raise a matching event whose EventData carries the affected automobile or worker;
 * several skip both when the value is unchanged. The getters hand out the live collections, so
 * callers that change them directly raise no events and leave the dirty flag alone.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class TrackInfo : ModelInfoBase
{
    /// <summary>
    /// Event payload; each event fills only the fields that apply to it, and the rest keep their
    /// defaults.
    /// </summary>
    public class EventData : EventArgs
    {
        public AutomobileInfo automobiel = null;
        public WorkerInfo worker = null;
        public WorkerSellType sellType;
        public AddAutomobileSrcType addType;
    }

    public event EventHandler AddAutomobileEvent;
    public event EventHandler RemovegAutomobileEvent;

    public event EventHandler AddWorkerEvent;
    public event EventHandler RemoveWorkerEvent;
    public event EventHandler RebuildUpdateEvent;
    public event EventHandler LvUpdateEvent;
    public event EventHandler LockUpdateEvent;
    public event EventHandler TmpIncomeUpdateEvent;
    public event EventHandler OnlineTimeEvent;
    public event EventHandler WorkerBuyCountUpdateEvent;
    public event EventHandler EnergyLockUpdateEvent;
    public event EventHandler AdsTimeUpdateEvent;
    public event EventHandler BoxNumUpdateEvent;

    protected int m_nId = 0;
    protected bool m_bLock = true;
    protected int m_nLv = 0;
    protected int m_nRebuildCount = 0;
    protected int m_nWorkerBuyCount = 0;

    /// <summary>
    /// Upper bound on m_queWorkerHistory; AddWorkerHistory trims the list back to this size.
    /// </summary>
    protected static readonly int M_WORKER_HISTORY_MAX = 20;

    protected LinkedList<WorkerInfo> m_lstWorker = new LinkedList<WorkerInfo>();
    /// <summary>
    /// Worker ids in the order they were added through AddWorker, oldest at index 0, used as a
    /// first-in first-out queue.
    /// </summary>
    protected List<int> m_queWorkerHistory = new List<int>();
    protected LinkedList<AutomobileInfo> m_lstAutomobiles = new LinkedList<AutomobileInfo>();
    /// <summary>
    /// Automobile id mapped to how many have been bought; an id with no entry counts as 0.
    /// </summary>
    protected Dictionary<int, int> m_mapAutomobileBuyCount = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by each EnergyLockInfo's own GetId().
    /// </summary>
    protected Dictionary<int, EnergyLockInfo> m_lstEnergyLockInfo = new Dictionary<int, EnergyLockInfo>();
    /// <summary>
    /// Reward boxes; these are never serialized, so they are lost when the track is rebuilt from
    /// JSON.
    /// </summary>
    protected List<RewardBoxInfo> m_mapBoxs = new List<RewardBoxInfo>();
    protected double m_fTmpIncome = 0;
    protected long m_nLastOnlineTimestamp = 0;
    protected long m_nAdsStartTimestamp = 0;
    protected long m_nAdsEndTimestamp = 0;
    public TrackInfo() {}

    public override JsonData GetJsonData() {
        JsonData json = new JsonData();
        json[TrackInfoDataKey.ID] = m_nId;
        json[TrackInfoDataKey.LOCK] = m_bLock;
        json[TrackInfoDataKey.REBUILD] = m_nRebuildCount;
        json[TrackInfoDataKey.LV] = m_nLv;
        json[TrackInfoDataKey.WORKER_BUY_COUNT] = m_nWorkerBuyCount;
        json[TrackInfoDataKey.INCOME] = m_fTmpIncome;
        json[TrackInfoDataKey.LAST_ONLINE] = m_nLastOnlineTimestamp;
        // The ad timestamps are written under PlanetInfoDataKey key names, and InitWithJson reads
        // them back under the same names.
        json[PlanetInfoDataKey.ADS_START] = m_nAdsStartTimestamp;
        json[PlanetInfoDataKey.ADS_END] = m_nAdsEndTimestamp;

        JsonData workers = new JsonData();
        // The type is set explicitly so an empty list still writes out as a JSON array.
        workers.SetJsonType(JsonType.Array);
        foreach (WorkerInfo w in m_lstWorker)
        {
            workers.Add(w.GetJsonData());
        }
        json[TrackInfoDataKey.WORKER] = workers;

        JsonData historyList = new JsonData();
        historyList.SetJsonType(JsonType.Array);
        for(int i=0; i < m_queWorkerHistory.Count; i++)
        {
            historyList.Add(m_queWorkerHistory[i]);
        }

        json[TrackInfoDataKey.WORKER_BUY_HISTORY] = historyList;
        
        JsonData automobiles = new JsonData();
        automobiles.SetJsonType(JsonType.Array);
        foreach (AutomobileInfo a in m_lstAutomobiles) {
            automobiles.Add(a.GetJsonData());
        }
        json[TrackInfoDataKey.AUTOMOBILE] = automobiles;

        JsonData dataBuyCount = new JsonData();
        dataBuyCount.SetJsonType(JsonType.Object);
        foreach (int nId in m_mapAutomobileBuyCount.Keys) {
            // JSON object keys are strings, so int ids are written as text; InitWithJson converts
            // them back with Convert.ToInt32.
            string key = Convert.ToString(nId);
            dataBuyCount[key] = m_mapAutomobileBuyCount[nId];
        }
        json[TrackInfoDataKey.BUY_COUNT] = dataBuyCount;

        JsonData dataEnergyLock = new JsonData();
        dataEnergyLock.SetJsonType(JsonType.Object);
        foreach (int nId in m_lstEnergyLockInfo.Keys)
        {
            string key = Convert.ToString(nId);
            dataEnergyLock[key] = m_lstEnergyLockInfo[nId].GetJsonData();
        }
        json[TrackInfoDataKey.ENERGY_LOCK] = dataEnergyLock;

        return json;
    }

    /// <summary>
    /// Appends to the existing lists and maps instead of clearing them, so a second call on the
    /// same instance duplicates workers, automobiles and history. Keys that are absent keep their
    /// current values, and unknown keys are ignored.
    /// </summary>
    public override bool InitWithJson( JsonData data) {
        foreach(string key in data.Keys) {
            if(key == TrackInfoDataKey.ID) {
                m_nId = (int)data[key];
            } else if(key == TrackInfoDataKey.LV) {
                m_nLv = (int)data[key];
            } else if(key == TrackInfoDataKey.LOCK) {
                m_bLock = (bool)data[key];
            } else if(key == TrackInfoDataKey.REBUILD) {
                m_nRebuildCount = (int)data[key];
            } else if(key == TrackInfoDataKey.WORKER) {
                JsonData workers = data[key];
                for(int i=0; i<workers.Count; i++) {
                    WorkerInfo info = new WorkerInfo();
                    info.InitWithJson(workers[i]);
                    // Loaded workers bypass AddWorker, so no events fire and the purchase history
                    // is taken only from WORKER_BUY_HISTORY.
                    m_lstWorker.AddLast(info);
                }
            } else if(key == TrackInfoDataKey.WORKER_BUY_HISTORY) {
                JsonData historyList = data[key];
                for(int i=0; i<historyList.Count; i++) {
                    m_queWorkerHistory.Add((int)historyList[i]);
                }
            } else if(key == TrackInfoDataKey.WORKER_BUY_COUNT) {
                m_nWorkerBuyCount = (int)data[key];
            } else if(key == TrackInfoDataKey.AUTOMOBILE) {
                JsonData automobiles = data[key];
                for(int i=0; i<automobiles.Count; i++) {
                    AutomobileInfo info = new AutomobileInfo();
                    info.InitWithJson(automobiles[i]);
                    m_lstAutomobiles.AddLast(info);
                }
            } else if(key == TrackInfoDataKey.BUY_COUNT) {
                JsonData dataBuyCount = data[key];
                foreach (string nIdStr in dataBuyCount.Keys) {
                    int nId = Convert.ToInt32(nIdStr);
                    // A repeated id overwrites the earlier count.
                    m_mapAutomobileBuyCount[nId] = (int)dataBuyCount[nIdStr];
                }
            } else if (key == TrackInfoDataKey.ENERGY_LOCK) {
                JsonData dataEnergyLock = data[key];
                foreach (string nIdStr in dataEnergyLock.Keys)
                {
                    int nId = Convert.ToInt32(nIdStr);
                    EnergyLockInfo info = new EnergyLockInfo();
                    info.InitWithJson(dataEnergyLock[nIdStr]);
                    m_lstEnergyLockInfo[nId] = info;
                }
            } else if (key == TrackInfoDataKey.INCOME) {
                m_fTmpIncome = (double)data[key];
            } else if (key == TrackInfoDataKey.LAST_ONLINE) {
                // Timestamps are converted through MTUtils.JsonData2Timestamp rather than cast
                // directly.
                m_nLastOnlineTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            } else if (key == PlanetInfoDataKey.ADS_START) {
                m_nAdsStartTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            } else if (key == PlanetInfoDataKey.ADS_END) {
                m_nAdsEndTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
        }
        // Returns true in every case.
        return true;
    }

    public int GetId() {
        return m_nId;
    }

    public bool GetLockState() {
        return m_bLock;
    }

    public void SetLockState(bool isLock) {
        if(m_bLock != isLock) {
            m_bLock = isLock;
            // Handlers run after the new value is stored, so reading GetLockState inside them
            // gives the updated state.
            if(LockUpdateEvent != null)
                LockUpdateEvent(this, new EventData());
            m_bDirty = true;
        }
    }

    public int GetRebuild() {
        return m_nRebuildCount;
    }

    /// <summary>
    /// There is no equality check, so every call marks the track dirty and raises
    /// RebuildUpdateEvent, even when the value is the same.
    /// </summary>
    public void SetRebuild(int val) {
        m_nRebuildCount = val;
        m_bDirty = true;

        if (RebuildUpdateEvent != null)
            RebuildUpdateEvent(this, new EventData());
    }

    public int GetLv() {
        return m_nLv;
    }

    public void SetLv(int nLv) {
        if (m_nLv != nLv) {
            m_nLv = nLv;
            m_bDirty = true;

            if (LvUpdateEvent != null)
                LvUpdateEvent(this, new EventData());
        }
    }

    /// <summary>
    /// A null info returns false and changes nothing. Occupied positions are not checked here;
    /// CheckIfAutoExistAtPos does that check separately.
    /// </summary>
    public bool AddAutomobile(AutomobileInfo info, AddAutomobileSrcType type) {
		if (info != null) {
			m_lstAutomobiles.AddLast(info);
			if (AddAutomobileEvent != null)
				AddAutomobileEvent(this, new EventData { automobiel = info, addType = type });
			m_bDirty = true;
            return true;
		}
        return false;
    }

    /// <summary>
    /// Linear scan; returns true as soon as any automobile reports the given position index.
    /// </summary>
    public bool CheckIfAutoExistAtPos(int nPosIndex)
    {
        foreach (AutomobileInfo autoInfo in m_lstAutomobiles)
        {
            if(autoInfo.GetPosIndex() == nPosIndex)
            {
                return true;
            }
        }
        return false;
    }

    public bool RemoveAutomobile(AutomobileInfo info) {
        // LinkedList.Remove drops the first matching node; when there is no match it returns
        // false, raises no event and sets no dirty flag.
        if (m_lstAutomobiles.Remove(info)) {
            if (RemovegAutomobileEvent != null)
                RemovegAutomobileEvent(this, new EventData { automobiel = info });
            m_bDirty = true;
            return true;
        }
        return false;
    }

    public LinkedList<AutomobileInfo> GetAutomobiles() {
        return m_lstAutomobiles;
    }

    /// <summary>
    /// ContainsKey guards the indexer, so an unknown id returns 0 instead of throwing.
    /// </summary>
    public int GetAutomobileBuyCountWithId(int nId) {
        if (!m_mapAutomobileBuyCount.ContainsKey(nId))
            return 0;
        return m_mapAutomobileBuyCount[nId];
    }

    /// <summary>
    /// Overwrites any existing count and raises no event.
    /// </summary>
    public void SetAutomobileBuyCountWithId(int nId, int nCount) {
        m_mapAutomobileBuyCount[nId] = nCount;
        m_bDirty = true;
    }

    public Dictionary<int, EnergyLockInfo> GetEnergyLockInfos() {
        return m_lstEnergyLockInfo;
    }

    public void AddEnergyLockInfo(EnergyLockInfo info) {
        // Dictionary.Add throws ArgumentException if a lock with the same id is already stored.
        m_lstEnergyLockInfo.Add(info.GetId(), info);
        if (EnergyLockUpdateEvent != null)
            EnergyLockUpdateEvent(this, new EventData ());
        m_bDirty = true;
    }

    public double GetTmpIncome() {
        return m_fTmpIncome;
    }

    /// <summary>
    /// Stores and notifies even when the value is the same as before.
    /// </summary>
    public void SetTmpIncome(double cps) {
        m_fTmpIncome = cps;
        if (TmpIncomeUpdateEvent != null)
            TmpIncomeUpdateEvent(this, new EventData());
        m_bDirty = true;
    }

    public void SetLastOnlineTime(DateTime d) {
        // The DateTime is converted to a timestamp first, so two times that map to the same
        // timestamp count as no change.
        long timestamp = MTUtils.DateTime2Timestamp(d);
        if(timestamp != m_nLastOnlineTimestamp) {
            m_nLastOnlineTimestamp = timestamp;
            if (OnlineTimeEvent != null)
                OnlineTimeEvent(this, new EventData());
            m_bDirty = true;
        }
    }

    public DateTime GetLastOnlineTime() {
        return MTUtils.Timestamp2DateTime(m_nLastOnlineTimestamp);
    }

    public long GetLastOnlineTimestamp() {
        return m_nLastOnlineTimestamp;
    }

    public DateTime GetAdsStartTime()
    {
        return MTUtils.Timestamp2DateTime(m_nAdsStartTimestamp);
    }

    public void SetAdsStartTime(DateTime d)
    {
        long timestamp = MTUtils.DateTime2Timestamp(d);
        if (timestamp != m_nAdsStartTimestamp)
        {
            m_nAdsStartTimestamp = timestamp;
            if (AdsTimeUpdateEvent != null)
                AdsTimeUpdateEvent(this, new EventData());
            m_bDirty = true;
        }
    }

    public DateTime GetAdsEndTime()
    {
        return MTUtils.Timestamp2DateTime(m_nAdsEndTimestamp);
    }

    public void SetAdsEndTime(DateTime d)
    {
        long timestamp = MTUtils.DateTime2Timestamp(d);
        if (timestamp != m_nAdsEndTimestamp)
        {
            m_nAdsEndTimestamp = timestamp;
            if (AdsTimeUpdateEvent != null)
                AdsTimeUpdateEvent(this, new EventData());
            m_bDirty = true;
        }
    }

    public long GetAdsStartTimeStamp() {
        return m_nAdsStartTimestamp;
    }

    public long GetAdsEndTimeStamp()
    {
        return m_nAdsEndTimestamp;
    }

    public bool IsAdsEndTimeStampValid() {
        // Timestamps of 0, the default, and 1 both count as no ad end time.
        return GetAdsEndTimeStamp() > 1;
    }

    /// <summary>
    /// Writes the raw value without an event or the dirty flag, unlike SetAdsStartTime.
    /// </summary>
    public void SetAdsStartTimeStamp(long nAdsStartTimestamp)
    {
        m_nAdsStartTimestamp = nAdsStartTimestamp;
    }

    public LinkedList<WorkerInfo> GetWorkers() {
        return m_lstWorker;
    }

    /// <summary>
    /// A null worker is ignored. Otherwise the order is: append the worker, notify, then record its
    /// id in the history.
    /// </summary>
    public void AddWorker(WorkerInfo info) {
        if (info != null) {
            m_lstWorker.AddLast(info);
		    if (AddWorkerEvent != null)
                AddWorkerEvent(this, new EventData { worker = info });
            AddWorkerHistory(info.GetId());
            m_bDirty = true;
        }
    }

    /// <summary>
    /// Removing a worker leaves its id in the purchase history.
    /// </summary>
    public bool RemoveWorker(WorkerInfo info, WorkerSellType t) {
        if (m_lstWorker.Remove(info)) {
            if (RemoveWorkerEvent != null)
                RemoveWorkerEvent(this, new EventData { worker = info, sellType = t });
            m_bDirty = true;
            return true;
        }
        return false;
    }

    public int GetWorkerBuyCount() {
        return m_nWorkerBuyCount;
    }

    public void SetWorkerBuyCount(int newCount) {
        if (newCount != m_nWorkerBuyCount) {
            m_nWorkerBuyCount = newCount;
            if (WorkerBuyCountUpdateEvent != null)
                WorkerBuyCountUpdateEvent(this, new EventData {});
            m_bDirty = true;
        }
    }

    /// <summary>
    /// For example, with 20 ids stored, adding a 21st removes the entry at index 0, which keeps the
    /// 20 most recent ids.
    /// </summary>
    private void AddWorkerHistory(int nId)
    {
        m_queWorkerHistory.Add(nId);
        while(m_queWorkerHistory.Count > M_WORKER_HISTORY_MAX)
        {
            m_queWorkerHistory.RemoveAt(0);
        }
    }

    public List<int> GetWorkerHistory()
    {
        return m_queWorkerHistory;
    }

    /// <summary>
    /// Clears the history without setting the dirty flag.
    /// </summary>
    public void RemoveWorkerHistory()
    {
        m_queWorkerHistory.Clear();
    }

    public List<RewardBoxInfo> GetSortedBoxs()
    {
        // Sorts the stored list in place and returns it, so later InsertBox calls append out of
        // order until the next sort. List.Sort is unstable, so boxes of equal type may come back
        // in any order.
        m_mapBoxs.Sort((RewardBoxInfo box1, RewardBoxInfo box2) =>
        {
            // Subtracting the enum values gives their numeric difference: negative, zero or
            // positive.
            return box1.Type - box2.Type;
        });
        return m_mapBoxs;
    }

    /// <summary>
    /// Each call adds a new entry, even if a box with the same type and id already exists. It does
    /// not mark dirty, and the event carries null args.
    /// </summary>
    public void InsertBox(AddAutomobileSrcType type, int nId, int nNum = 1)
    {
        RewardBoxInfo info = new RewardBoxInfo
        {
            Type = type,
            Id = nId,
            Num = nNum
        };
        m_mapBoxs.Add(info);
        if (BoxNumUpdateEvent != null)
            BoxNumUpdateEvent(this, null);
    }

    /// <summary>
    /// Returns a new list, but its elements are the same box objects that are stored internally.
    /// </summary>
    public List<RewardBoxInfo> GetBoxWithType(AddAutomobileSrcType type)
    {
        List<RewardBoxInfo> listBoxs = new List<RewardBoxInfo>();
        foreach (RewardBoxInfo info in m_mapBoxs)
        {
            if (info.Type == type)
                listBoxs.Add(info);
        }
        return listBoxs;
    }

    public bool RemoveBox(RewardBoxInfo box)
    {
        // Removes the first stored box equal to the argument; when there is none, it returns false
        // and raises no event.
        if (m_mapBoxs.Remove(box))
        {
            if (BoxNumUpdateEvent != null)
                BoxNumUpdateEvent(this, null);
            return true;
        }
        return false;
    }
}
