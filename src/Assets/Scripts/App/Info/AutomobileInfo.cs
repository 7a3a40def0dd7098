/*
 * Holds one vehicle's id, position index and status, saved to and loaded from a LitJson object,
 * plus a base CPS value kept only in memory. SetPosIndex and SetStatus raise their events and mark
 * dirty only on change. SetId always marks dirty without an event.
 */
using System;
using LitJson;

public class AutomobileInfo:ModelInfoBase
{
    public AutomobileInfo() { }

    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Object);
        data[AutomobileInfoDataKey.ID] = m_nId;
        data[AutomobileInfoDataKey.INDEX] = m_nIndex;
        data[AutomobileInfoDataKey.STATUS] = (int)m_eState;
        return data;
    }
    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if (key == AutomobileInfoDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if (key == AutomobileInfoDataKey.STATUS)
            {
                // Status is stored as its integer value, so AutomobileStatus numbers must stay
                // stable for saved data to load.
                m_eState = (AutomobileStatus)(int)data[key];
            }
            else if (key == AutomobileInfoDataKey.INDEX)
            {
                m_nIndex = (int)data[key];
            }
            
        }
        return true;
    }

    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int val)
    {
        m_nId = val;
        m_bDirty = true;
    }

    public int GetPosIndex()
    {
        return m_nIndex;
    }

    public void SetPosIndex(int nIndex)
    {
        if (nIndex != m_nIndex)
        {
            m_nIndex = nIndex;
            if (PosUpdateEvent != null)
            {
                PosUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    public AutomobileStatus GetStatus()
    {
        return m_eState;
    }

    public void SetStatus(AutomobileStatus st)
    {
        if(m_eState!=st)
        {
            m_eState = st;
            if (StatusUpdateEvent != null)
            {
                StatusUpdateEvent(this, new EventData());
            }
            m_bDirty = true;
        }
    }

    /// <summary>
    /// Base CPS is not written by GetJsonData and does not mark dirty. It reads -1 until set.
    /// </summary>
    public void SetBaseCps(double dBaseCps)
    {
        m_dBaseCps = dBaseCps;
    }

    public double GetBaseCps()
    {
        return m_dBaseCps;
    }

    #region event
    public event EventHandler PosUpdateEvent;
    public event EventHandler StatusUpdateEvent;

    public class EventData : EventArgs
    {

    }
    #endregion

    protected int m_nId;
    protected int m_nIndex;
    /// <summary>
    /// An instance created fresh, or loaded without a status key, stays Idle.
    /// </summary>
    protected AutomobileStatus m_eState = AutomobileStatus.Idle;
    protected double m_dBaseCps = -1;
}
