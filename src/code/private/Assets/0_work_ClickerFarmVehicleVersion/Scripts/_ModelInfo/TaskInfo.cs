/*
 * Tracks one day's progress on a task: a count and a status, saved and loaded as JSON through
 * LitJson. CheckReset compares the stored day with today's day from MTUtils.GetDays on the
 * SystemTime timestamp. When they differ, it clears the count, sets the status back to Running and
 * stores today's day. It runs in both constructors and after InitWithJson, so a record saved on an
 * earlier day loads already cleared. The setters mark m_bDirty only when the value actually
 * changes.
 */
using LitJson;

public class TaskInfo : ModelInfoBase
{
    protected int m_nId = 0;
    public int GetId() { return m_nId; }

    private int m_nCount = 0;
    /// <summary>
    /// Day index of the last reset; CheckReset compares it with today's day and overwrites it.
    /// </summary>
    private long m_nDays = -1;
    private TaskStatus m_eState = TaskStatus.Running;

    public TaskInfo()
    {
        CheckReset();
    }

    public TaskInfo(int nId)
    {
        CheckReset();
        // CheckReset does not touch the id, so it does not matter that the id is set after it.
        m_nId = nId;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach(string key in data.Keys)
        {
            if (key == TaskInfoDataKey.ID)
                m_nId = (int)data[key];
            else if (key == TaskInfoDataKey.COUNT)
                m_nCount = (int)data[key];
            else if (key == TaskInfoDataKey.DAYS)
                m_nDays = (int)data[key];
            else if (key == TaskInfoDataKey.STATUS)
                m_eState = (TaskStatus)(int)data[key];
        }
        // Runs after all keys are read, so a saved DAYS value from another day throws away the
        // loaded count and status. It also sets dirty, so the new day gets saved.
        CheckReset();

        return true;
    }

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json[TaskInfoDataKey.ID] = m_nId;
        json[TaskInfoDataKey.COUNT] = m_nCount;
        json[TaskInfoDataKey.DAYS] = m_nDays;
        json[TaskInfoDataKey.STATUS] = (int)m_eState;

        return json;
    }

    /// <summary>
    /// The timestamp argument is ignored; the stored count is returned as is.
    /// </summary>
    public int GetCount(long timestamp)
    {
        return m_nCount;
    }

    public void SetCount(int nCount, long timestamp)
    {
        if (m_nCount != nCount)
        {
            m_nCount = nCount;

            m_bDirty = true;
        }
    }

    public TaskStatus GetStatus(long timestamp)
    {
        return m_eState;
    }

    public void SetStatus(TaskStatus s)
    {
        if (s != m_eState)
        {
            m_eState = s;
            m_bDirty = true;
        }
    }

    protected void CheckReset()
    {
        // nTodayDays is an int and m_nDays is a long; the comparison widens the int.
        int nTodayDays = MTUtils.GetDays(SystemTime.GetInstance().GetTimestamp());
        if (nTodayDays != m_nDays)
        {
            m_eState = TaskStatus.Running;
            m_nCount = 0;
            m_nDays = nTodayDays;
            m_bDirty = true;
        }
    }
}
