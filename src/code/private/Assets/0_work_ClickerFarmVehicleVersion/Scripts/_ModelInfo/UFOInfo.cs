/*
 * Holds UFO reward state. UFORewardInfo is a plain record of one reward (id, type, count, param,
 * track id) that round-trips through JSON. UFOInfo keeps the list of pending rewards and a total
 * count, and only these two are saved. The current config id, last timestamp, state, pause flag,
 * current-game count and creation timestamp live only in memory. Mutators raise events with an
 * EventData whose isAddReward is true only when a reward is added.
 */
using System;
using System.Collections.Generic;
using LitJson;

/***
 * 获取地外飞碟宝物
 **/
public class UFORewardInfo : ModelInfoBase {
	public int id;
	public UFOType type;
	public int count;
	public int param;
	public int trackId;

	/// <summary>
	/// Factory that fills every field in one object initializer.
	/// </summary>
	public static UFORewardInfo Create(int _trackId, int _id, UFOType _type, int _count, int _param) {
		return new UFORewardInfo {
			trackId = _trackId,
			id = _id,
			type = _type,
			count = _count,
			param = _param
		};
	}

	public override JsonData GetJsonData() {
		JsonData json = new JsonData ();
		json.SetJsonType (JsonType.Object);
		json [UFORewardDataKey.ID] = id;
		json [UFORewardDataKey.TYPE] = (int)type;
		json [UFORewardDataKey.COUNT] = count;
		json [UFORewardDataKey.PARAM] = param;
		json [UFORewardDataKey.TRACK_ID] = trackId;
		return json;
	}

	/// <summary>
	/// Keys that are absent leave those fields at 0, or at the enum's zero value.
	/// </summary>
	public override bool InitWithJson(JsonData data) {
		foreach (string key in data.Keys) {
			if (key == UFORewardDataKey.ID) {
				id = (int) data [key];
			} else if (key == UFORewardDataKey.TYPE) {
				type = (UFOType)(int) data [key];
			} else if(key == UFORewardDataKey.COUNT) {
				count = (int) data [key];
			} else if(key == UFORewardDataKey.PARAM) {
				param = (int) data [key];
			} else if(key == UFORewardDataKey.TRACK_ID) {
				trackId = (int) data[key];
			}
		}

		return true;
	}
}

public class UFOInfo : ModelInfoBase
{
    protected int m_nCurCfgId = 0;
    protected long m_nLastTimestamp = 0;
    protected UFOStatus m_eState;
    protected bool m_bIsPause = false;
    protected int m_nCount = 0;
    protected int m_nCurGameCount = 0;
    protected long m_nCreateTimestamp = 0;

    protected List<UFORewardInfo> m_lstRewards = new List<UFORewardInfo>();

    public event EventHandler ActivateUpdateEvent;
    public event EventHandler TimeUpgradeEvent;
    public event EventHandler RewardUpdateEvent;
    public event EventHandler AddCountEvent;

    public class EventData : EventArgs
    {
        public bool isAddReward = false;
    }

    public UFOInfo() { }

    /// <summary>
    /// Writes only the reward list and the total count; the other fields start from their defaults
    /// after loading.
    /// </summary>
    public override JsonData GetJsonData() {
        JsonData json = new JsonData();
	    json.SetJsonType(JsonType.Object);
	    
        JsonData rewards = new JsonData();
        rewards.SetJsonType(JsonType.Array);
        for (int i = 0; i < m_lstRewards.Count; i++) {
            rewards.Add(m_lstRewards[i].GetJsonData());
        }
	    json[UFODataKey.REWARD] = rewards;
        json[UFODataKey.COUNT] = m_nCount;

        return json;
    }

    /// <summary>
    /// Loaded rewards are appended to whatever list the instance already holds.
    /// </summary>
    public override bool InitWithJson(JsonData data) {
	    foreach(string key in data.Keys) {
		    if(key == UFODataKey.REWARD) {
                JsonData rewards = data[key];
                for (int i = 0; i < rewards.Count; i++)
                {
                    UFORewardInfo info = new UFORewardInfo();
                    info.InitWithJson(rewards[i]);
                    m_lstRewards.Add(info);
                }
            } else if(key == UFODataKey.COUNT) {
                m_nCount = (int) data[key];
            }
        }
        return true;
    }

    public int GetCurCfgId() {
        return m_nCurCfgId;
    }

    public void SetCurUFOCfgId(int cfgId) {
        // Notifies and sets dirty only when the config id actually changes.
        if (cfgId != m_nCurCfgId) {
            m_nCurCfgId = cfgId;
            if (ActivateUpdateEvent != null) ActivateUpdateEvent(this, new EventData());
            m_bDirty = true;
        }
    }

    public long GetLastTimestamp() {
        return m_nLastTimestamp;
    }

    public void SetLastTimestamp(long v) {
        if (v != m_nLastTimestamp) {
            m_nLastTimestamp = v;
            if (TimeUpgradeEvent != null) TimeUpgradeEvent(this, new EventData());
            m_bDirty = true;
        }
        
    }

    public List<UFORewardInfo> GetRewards() {
        return m_lstRewards;
    }

    public void AddReward(UFORewardInfo info) {
        // A null reward is ignored. Otherwise the dirty flag is set before listeners run.
        if(info != null) {
            m_lstRewards.Add(info);
            m_bDirty = true;
            if (RewardUpdateEvent != null) RewardUpdateEvent(this, new EventData { isAddReward = true });
        }
    }

    public bool RemoveReward(UFORewardInfo info) {
        // Returns false with no event when the reward is not in the list.
        if(m_lstRewards.Remove(info)) {
            m_bDirty = true;
            if (RewardUpdateEvent != null) RewardUpdateEvent(this, new EventData());
            return true;
        }
        return false;
    }

    public UFOStatus GetState() {
        return m_eState;
    }

    public void SetState(UFOStatus e) {
        // SetState, SetPause and SetCreateTimestamp store their value with no event and no dirty
        // flag.
        m_eState = e;
    }

    public void SetPause(bool isPause) {
        m_bIsPause = isPause;
    }

    public bool IsPause() {
        return m_bIsPause;
    }

    public int GetCount() {
        return m_nCount;
    }

    public int GetCurGameCount()
    {
        return m_nCurGameCount;
    }

    /// <summary>
    /// Adds i to both counters; for example, AddCount() on a count of 3 gives 4, and a negative i
    /// lowers both. Only m_nCount is saved.
    /// </summary>
    public void AddCount(int i = 1) {
        m_nCount += i;
        m_nCurGameCount += i;
        if(AddCountEvent != null) AddCountEvent(this, new EventData());
        m_bDirty = true;
    }

    public void SetCreateTimestamp(long n) {
        m_nCreateTimestamp = n;
    }

    public long GetCreateTimestamp() {
        return m_nCreateTimestamp;
    }
}
