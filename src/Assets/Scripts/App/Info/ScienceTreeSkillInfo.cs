/*
 * Holds one talent point record: an id, the points owned and the points bought. Setters ignore
 * unchanged values; a real change raises the shared save flag, and a change to owned points also
 * fires CountUpdateEvent.
 */
using System;

// The talent points of one link of the science tree, and how many were bought
public class ScienceTreeSkillInfo
{
    protected int m_nId;
    protected int m_nCount;
    protected int m_nBuyCount;

    public event EventHandler CountUpdateEvent;

    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int nId)
    {
        m_nId = nId;
    }

    public int GetCount()
    {
        return m_nCount;
    }

    public void SetCount(int nCount)
    {
        if (m_nCount != nCount)
        {
            m_nCount = nCount;
            // Only subscribers present at the time hear the change; records built during
            // ScienceTreeInfo.InitWithJson are new, so their loaded counts reach no listener.
            if (CountUpdateEvent != null)
                CountUpdateEvent(this, EventArgs.Empty);
            ModelInfoBase.m_bDirty = true;
        }
    }

    public int GetBuyCount()
    {
        return m_nBuyCount;
    }

    public void SetBuyCount(int nCount)
    {
        if (m_nBuyCount != nCount)
        {
            m_nBuyCount = nCount;
            ModelInfoBase.m_bDirty = true;
        }
    }
}
