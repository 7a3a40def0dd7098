/*
 * Holds one item's id, status and start/end times, saved to and loaded from a LitJson object.
 * Times are DateTime in memory and timestamps in JSON. SetStatus raises StautsUpdateEvent and
 * marks dirty only on change. Both time setters always raise TimeUpgradeEvent and mark dirty, and
 * SetId does neither.
 */
using System;
using LitJson;

public class ItemInfo : ModelInfoBase
{
    #region event
    public event EventHandler StautsUpdateEvent;
    public event EventHandler TimeUpgradeEvent;

    public class EventData : EventArgs
    {

    }
    #endregion
    public override JsonData GetJsonData()
    {
        // Assigning through the indexer makes data a JSON object without SetJsonType.
        JsonData data = new JsonData();
        data[ItemInfoDataKey.ID] = m_nId;
        data[ItemInfoDataKey.STATE] = (int)m_eState;
        data[ItemInfoDataKey.START_TIME] = MTUtils.DateTime2Timestamp(m_nStartTime);
        data[ItemInfoDataKey.END_TIME] = MTUtils.DateTime2Timestamp(m_nEndTime);
        return data;
    }

    public override bool InitWithJson(JsonData data)
    {
        // Unknown keys are ignored, and absent keys keep their current values.
        foreach (string key in data.Keys)
        {
            if (key == ItemInfoDataKey.ID)
            {
                m_nId = (int)(data[key]);
            }
            else if (key == ItemInfoDataKey.STATE)
            {
                // Status is stored as its integer value, so ItemStaus numbers must stay stable
                // across saves.
                m_eState = (ItemStaus)(int)(data[key]);
            }
            else if (key == ItemInfoDataKey.START_TIME)
            {
                JsonData startTime = data[key];
                long nStartTime = 0;
                // LitJson reads a number that fits in int as an int, so IsInt picks the int cast
                // there and the long cast otherwise. For example, a value saved as 1000 loads as
                // int, while one beyond int's range loads as long.
                if (startTime.IsInt)
                {
                    nStartTime = (int)(startTime);
                }
                else
                {
                    nStartTime = (long)(startTime);
                }
                m_nStartTime = MTUtils.Timestamp2DateTime(nStartTime);
            }
            else if (key == ItemInfoDataKey.END_TIME)
            {
                JsonData endTime = data[key];
                long nEndTime = 0;
                if (endTime.IsInt)
                {
                    nEndTime = (int)(endTime);
                }
                else
                {
                    nEndTime = (long)(endTime);
                }
                m_nEndTime = MTUtils.Timestamp2DateTime(nEndTime);
            }
        }
        return true;
    }
    protected int m_nId;

    protected ItemStaus m_eState;

    protected DateTime m_nStartTime;

    protected DateTime m_nEndTime;

    public ItemInfo()
    {

    }
    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int val)
    {
        m_nId = val;
    }

    public ItemStaus GetStaus()
    {
        return m_eState;
    }

    public void SetStatus(ItemStaus s)
    {
        if(s!=m_eState)
        {
            m_eState = s;
            if(StautsUpdateEvent!=null)
            {
                StautsUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
        
    }

    public DateTime GetStartTime()
    {
        return m_nStartTime;
    }

    public void SetStartTime(DateTime t)
    {
        // No equality check: every call raises TimeUpgradeEvent, which SetEndTime also raises.
        m_nStartTime = t;
        if(TimeUpgradeEvent!=null)
        {
            TimeUpgradeEvent(this,new EventData());
        }
        m_bDirty = true;
    }

    public DateTime GetEndTime()
    {
        return m_nEndTime;
    }

    public void SetEndTime(DateTime t)
    {
        m_nEndTime = t;
        if (TimeUpgradeEvent != null)
        {
            TimeUpgradeEvent(this,new EventData());
        }
        m_bDirty = true;

    }
}
