// One talent of the science tree and its level (0 = locked)
public class ScienceTreeLeafInfo
{
    protected int m_nId;
    protected int m_nLevel;

    public ScienceTreeLeafInfo(int nId, int nLevel)
    {
        m_nId = nId;
        m_nLevel = nLevel;
    }

    public int GetId()
    {
        return m_nId;
    }

    public int GetLevel()
    {
        return m_nLevel;
    }

    public void SetLevel(int nLevel)
    {
        // Writing the same level again does nothing, so the static flag rises only on a real
        // change, and that flag covers the whole save, not just this leaf.
        if (m_nLevel != nLevel)
        {
            m_nLevel = nLevel;
            ModelInfoBase.m_bDirty = true;
        }
    }
}
