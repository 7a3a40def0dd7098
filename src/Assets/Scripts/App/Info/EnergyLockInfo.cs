/*
 * Holds one energy lock's id, level, status, unlock window and watch-ads state (cooldown window,
 * flag and use count), saved to and loaded from a LitJson object. Times live in memory as DateTime
 * and become timestamps only in GetJsonData, and loading turns them back with
 * MTUtils.JsonData2DateTime. The status, flag and ads-count setters raise their event and mark
 * dirty only on change. The four time setters always do both. SetLv marks dirty without an event,
 * and SetId does neither.
 */
using System;
using LitJson;

public class EnergyLockInfo:ModelInfoBase
{
    public override JsonData GetJsonData()
    {
        // There is no SetJsonType call: assigning the first key through the indexer makes LitJson
        // treat data as an object.
        JsonData data = new JsonData();
        data[EnergyLockInfoDataKey.ID] = m_nId;
        data[EnergyLockInfoDataKey.LV] = m_nLv;
        data[EnergyLockInfoDataKey.STATE] = (int)m_eState;
        data[EnergyLockInfoDataKey.START_UNLOCK] = MTUtils.DateTime2Timestamp(m_nStartUnlockTime);
        data[EnergyLockInfoDataKey.END_UNLOCK] = MTUtils.DateTime2Timestamp(m_nEndUnlcokTime);
        data[EnergyLockInfoDataKey.ADS_START_COOLDOWN] = MTUtils.DateTime2Timestamp(m_tAdsStartTime);
        data[EnergyLockInfoDataKey.ADS_END_COOLDOWN] = MTUtils.DateTime2Timestamp(m_tAdsEndTime);
        data[EnergyLockInfoDataKey.ADS_COOLDOWN] = m_bIsCooldown;
        data[EnergyLockInfoDataKey.ADS_COUNT] = m_nAdsCount;
        return data;
    }

    public override bool InitWithJson(JsonData data)
    {
        // Unrecognised keys are skipped, and absent keys leave fields at their current values.
        // Always returns true.
        foreach (string key in data.Keys)
        {
            if (key == EnergyLockInfoDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if (key == EnergyLockInfoDataKey.STATE)
            {
                // Status is stored as its integer value, so EnergyLockStatus numbers must stay
                // stable for saved data.
                m_eState = (EnergyLockStatus)(int)data[key];
            }
            else if (key == EnergyLockInfoDataKey.START_UNLOCK)
            {
                m_nStartUnlockTime = MTUtils.JsonData2DateTime(data[key]); 
            }
            else if (key == EnergyLockInfoDataKey.END_UNLOCK)
            {
                m_nEndUnlcokTime = MTUtils.JsonData2DateTime(data[key]);
            }
            else if (key == EnergyLockInfoDataKey.ADS_START_COOLDOWN)
            {
                m_tAdsStartTime = MTUtils.JsonData2DateTime(data[key]);
            }
            else if( key == EnergyLockInfoDataKey.ADS_END_COOLDOWN)
            {
                m_tAdsEndTime = MTUtils.JsonData2DateTime(data[key]);                
            }
            else if (key == EnergyLockInfoDataKey.ADS_COOLDOWN)
            {
                // The cast expects a JSON boolean, as GetJsonData writes; other JSON types make it
                // throw.
                m_bIsCooldown = (bool)data[key];
            }
            else if (key == EnergyLockInfoDataKey.ADS_COUNT)
            {
                m_nAdsCount = (int)data[key];
            }
            else if (key == EnergyLockInfoDataKey.LV)
            {
                m_nLv = (int)data[key];
            }
        }
        return true;
    }

    #region event
    public event EventHandler StautsUpdateEvent;
    public event EventHandler UnlockTimeUpdateEvent;
    public event EventHandler AdsCooldownTimeUpdateEvent;
    public event EventHandler AdsCooldownFlagUpdateEvnet;
    public event EventHandler AdsCountUpdateEvent;
    public class EventData : EventArgs
    {
    }
    #endregion
    protected int m_nId;

    protected int m_nLv;

    protected EnergyLockStatus m_eState;

    protected DateTime m_nStartUnlockTime;

    protected DateTime m_nEndUnlcokTime;

    protected bool m_bIsCooldown;

    protected int m_nAdsCount;

    protected DateTime m_tAdsStartTime;

    protected DateTime m_tAdsEndTime;

    public EnergyLockInfo()
    {

    }
    public int GetLv()
    {
        return m_nLv;
    }

    public void SetLv(int lv)
    {
        // No equality check and no event; every call marks dirty.
        m_nLv = lv;
        m_bDirty = true;
    }
    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int val)
    {
        m_nId = val;
    }

    public EnergyLockStatus GetStaus()
    {
        return m_eState;
    }

    public void SetStatus(EnergyLockStatus s)
    {
        if (s != m_eState)
        {
            m_eState = s;
            if (StautsUpdateEvent != null)
            {
                StautsUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
        
    }

    public DateTime GetUnlcokStartTime()
    {
        return m_nStartUnlockTime;
    }

    public void SetUnlockStartTime(DateTime t)
    {
        // Assigns, raises UnlockTimeUpdateEvent and marks dirty even when t equals the stored
        // time. Start and end share the one event.
        m_nStartUnlockTime = t;
        if (UnlockTimeUpdateEvent != null)
        {
            UnlockTimeUpdateEvent(this, new EventData());
        }
        m_bDirty = true;
    }

    public DateTime GetUnlockEndTime()
    {
        return m_nEndUnlcokTime;
    }

    public void SetUnlockEndTime(DateTime t)
    {
        m_nEndUnlcokTime = t;
        if (UnlockTimeUpdateEvent != null)
        {
            UnlockTimeUpdateEvent(this, new EventData());
        }
        m_bDirty = true;
    }

    public bool GetWatchAdsColdDown()
    {
        return m_bIsCooldown;
    }

    public void SetWatchAdsColdDown(bool val)
    {
        // Only a change of the flag raises AdsCooldownFlagUpdateEvent. The flag is saved
        // separately from the cooldown window and is not derived from it.
        if (val != m_bIsCooldown)
        {
            m_bIsCooldown = val;
            if (AdsCooldownFlagUpdateEvnet != null)
            {
                AdsCooldownFlagUpdateEvnet(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public int GetWatchAdsUseTims()
    {
        return m_nAdsCount;
    }

    public void SetWatchAdsUseTims(int val)
    {
        // Compared before assigning, so setting the same count again raises no
        // AdsCountUpdateEvent.
        if (val != m_nAdsCount)
        {
            m_nAdsCount = val;
            if (AdsCountUpdateEvent != null)
            {
                AdsCountUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public DateTime GetWatchAdsColdDownStartTime()
    {
        return m_tAdsStartTime;
    }

    public void SetWatchAdsColdDownStartTime(DateTime t)
    {
        // Like the unlock times, both cooldown-window setters always raise
        // AdsCooldownTimeUpdateEvent and mark dirty.
        m_tAdsStartTime = t;
        if (AdsCooldownTimeUpdateEvent != null)
        {
            AdsCooldownTimeUpdateEvent(this, new EventData());
        }
        m_bDirty = true;
    }

    public DateTime GetWatchAdsColdDownEndTime()
    {
        return m_tAdsEndTime;
    }

    public void SetWatchAdsColdDownEndTime(DateTime t)
    {
        m_tAdsEndTime = t;
        if (AdsCooldownTimeUpdateEvent != null)
        {
            AdsCooldownTimeUpdateEvent(this, new EventData());
        }
        m_bDirty = true;
    }
}
