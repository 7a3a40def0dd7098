/*
 * Plans local reminder times and relays on-screen message and debug text to whatever UI has
 * subscribed. PushMessages rebuilds the plan from scratch. It anchors day indices at midnight of
 * the current system time and gathers candidate nodes from energy unlocking, the running
 * adventure, mainland ad expiry and six fixed no-login offsets. It keeps these nodes sorted by
 * time, then hands each to the NotifyDay for its date. NotifyDay moves nodes into that day's
 * start-to-end window and accepts two per day at least eight hours apart. It passes the rest to
 * later days through NotificationCenter.GetInstance(), so Awake must have set s_Instance first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. NotifyDay reaches the scheduler only through this field.
    /// </summary>
    public static NotificationCenter s_Instance;

    // 每天管理
    private Dictionary<int, NotifyDay> m_dicNotifyDays = new Dictionary<int, NotifyDay>();
    // 当前零时时刻
    private DateTime m_dtZeroTime = DateTime.MinValue;
    // 所有节点排序表
    private List<Def.NotifyNode> m_lstNodes = new List<Def.NotifyNode>();

    // 调试提示显示
    public delegate void delegateOnDebugInfo(string szContent);
    public event delegateOnDebugInfo eventOnDebugInfo;

    // 显示提示框消息
    public enum eCallBackEventType
    {
        none,
        begin_energy_unlocking,     // 开始能源解封
        refresh_adventrue,          // 刷新冒险
        use_cash_buy_talent_point,  // 消耗绿宝石购买体验点
    }
    /// <summary>
    /// eType defaults to none and fTime to 1.0; ShowMsgBox passes both through unchanged.
    /// </summary>
    public delegate void delegateOnMsgBox(string szContent, eCallBackEventType eType = eCallBackEventType.none, float fTime = 1.0f);
    public event delegateOnMsgBox eventOnMsgBox;

    private void Awake()
    {
        s_Instance = this;
    }

    public static NotificationCenter GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void ShowMsgBox(string szContent, eCallBackEventType eType = eCallBackEventType.none, float fTime = 1.0f)
    {
        if (eventOnMsgBox != null)
        {
            eventOnMsgBox(szContent, eType, fTime);
        }
    }

    public void ShowDebugInfo(string szContent)
    {
        if(eventOnDebugInfo != null)
        {
            eventOnDebugInfo(szContent);
        }
    }

    public NotifyDay NewNotifyDay()
    {
        return (new NotifyDay());
    }

    public void ClearAllNotifyDay()
    {
        m_dicNotifyDays.Clear();
    }
    // 计算并生成目标时间的day
    public NotifyDay GetNotifyDayByTime(DateTime dtTime)
    {
        NotifyDay notifyday = null;
        // Days are cached by index, so every time within the same day returns the same NotifyDay.
        // A new day gets its zero time, plus start and end bounds built on that zero time from (8,
        // 30, 0) and (22, 30, 0).
        int id = GetDayIndexByTime(dtTime);

        if(!m_dicNotifyDays.TryGetValue(id, out notifyday))
        {
            notifyday = NewNotifyDay();
            notifyday.SetIndex(id);
            DateTime dtZeroTime = GalsaRelMath.GetZeroTimeOfDay(dtTime);
            DateTime dtDayStartTime = GalsaRelMath.GenerateTimeByHourMinSec(dtZeroTime, 8.0, 30.0, 0.0);
            DateTime dtDayEndTime = GalsaRelMath.GenerateTimeByHourMinSec(dtZeroTime, 22.0, 30.0, 0.0);
            notifyday.SetZeroTime(dtZeroTime);
            notifyday.SetStartTime(dtDayStartTime);
            notifyday.SetEndTime(dtDayEndTime);
            m_dicNotifyDays[id] = notifyday;
        }   

        return notifyday;
    }
    // 获取下一天
    public NotifyDay GetNextDay(NotifyDay day)
    {
        // Steps exactly 86400 seconds from this day's zero time, which lands in the following day,
        // and goes through GetNotifyDayByTime so the cached day is reused.
        DateTime thatDate = day.GetZeroTime().AddSeconds(24 * 3600.0d);
        return GetNotifyDayByTime(thatDate);
    }
    // 计算节点所处的day索引值
    public int GetDayIndexByTime(DateTime dtTime)
    {
        // Counts whole days since m_dtZeroTime, truncated toward zero; e.g. 2 days 5 hours after
        // the anchor is about 2.21 days, giving index 2. The result is meaningful only after
        // PushMessages has set the anchor.
        return (int)((dtTime - m_dtZeroTime).TotalSeconds / (24.0d * 3600.0d));
    }
    // 插入节点进行排序
    public void InsertSortNotifyNode(Def.NotifyNode new_node)
    {
        // Inserts before the first strictly later node, so nodes with equal times keep their
        // arrival order. For example, with existing times 10 and 20, a new node at 20 goes after
        // the old one.
        for (int i = 0; i < m_lstNodes.Count; ++i)
        {
            Def.NotifyNode node = m_lstNodes[i];
            if (new_node.time < node.time)
            {
                m_lstNodes.Insert(i, new_node);
                return;
            }
        }
        m_lstNodes.Add(new_node);
    }
    public void PushMessages()
    {
        // Both the sorted list and the day cache are cleared, so each call starts from an empty
        // plan.
        m_lstNodes.Clear();
        ClearAllNotifyDay();
        m_dtZeroTime = GalsaRelMath.GetZeroTimeOfDay(Main.GetSystemTime());

        // 1 加入所有通知点
        {
            // a 资源恢复节点 - 可选
            if(true)
            {
                bool bHasUnlocking = false;
                DateTime dtEarliestEnergyFinishTime = MapManager.GetInstance().GetEarliestEnergyFinishTime(ref bHasUnlocking);
                if(bHasUnlocking)
                {
                    // Nodes are declared without new and filled field by field, which C# allows
                    // only for structs. Every field, including nParam, must therefore be set
                    // before use, and later copies are independent.
                    Def.NotifyNode new_node;
                    new_node.type = Def.eNotifyType.energy_completed;
                    new_node.time = dtEarliestEnergyFinishTime;
                    new_node.nParam = 0;
                    InsertSortNotifyNode(new_node);
                }
            }

            // b 冒险完成节点 - 可选
            if (true)
            {
                AdventureInfo ai = Models.GetInstance().GetUserInfo().GetAdventure();
                if (ai.GetCurId() > 0)
                {
                    Def.NotifyNode new_node;
                    new_node.type = Def.eNotifyType.adventure_completed;
                    new_node.time = ai.GetStatusEndTime();
                    new_node.nParam = 0;
                    InsertSortNotifyNode(new_node);
                }
            }

            // c 特殊星球广告时限到期
            if(true)
            {
                int nMainlandIndex = -1;
                DateTime dtEarliestAdsEndTime = MapManager.GetInstance().GetEarliestMainlandAdsEndTime(ref nMainlandIndex);
                // A value of -1 or 0 means no mainland qualifies. A found index travels in nParam.
                if(nMainlandIndex > 0)
                {
                    Def.NotifyNode new_node;
                    new_node.type = Def.eNotifyType.mainland_ads_end;
                    new_node.time = dtEarliestAdsEndTime;
                    new_node.nParam = nMainlandIndex;
                    InsertSortNotifyNode(new_node);
                }
            }


            // d 触发长时间未登陆奖励（1,3,7,14,21,30）天
            if (true)
            {
                int[] days = new int[] { 1, 3, 7, 14, 21, 30};
                for(int i = 0; i < days.Length; ++i)
                {
                    Def.NotifyNode new_node;
                    new_node.type = Def.eNotifyType.long_time_no_login;
                    // Each offset is counted from now, not from midnight, and nParam carries the
                    // day count; e.g. the 7-day node sits 7 × 86400 seconds ahead.
                    new_node.time = Main.GetSystemTime().AddSeconds(86400.0 * days[i]);
                    new_node.nParam = days[i];
                    InsertSortNotifyNode(new_node);
                }
            }

        }

        // 2 将节点插入对应的每天列表
        {
            // Nodes are handed over in ascending time order, so each day fills earliest-first.
            // Because nodes are structs, the time changes TryInsert makes land only in the day
            // lists, not in m_lstNodes.
            for(int i = 0; i < m_lstNodes.Count; ++i)
            {
                Def.NotifyNode crt_node = m_lstNodes[i];
                NotifyDay day = GetNotifyDayByTime(crt_node.time);
                day.TryInsert(crt_node);
            }
        }
    }

    static void NotificationMessage(string message, System.DateTime newDate, bool isRepeatDay = false)
    {
    }

    void OnApplicationPause(bool hasFocus)
    {
    }
    void CleanNotification()
    {
    }
}

public class NotifyDay
{
    private List<Def.NotifyNode> m_lstNodes = new List<Def.NotifyNode>();
    /// <summary>
    /// Whole days after NotificationCenter's zero time, as computed by GetDayIndexByTime.
    /// </summary>
    private int m_nIndex = 0;
    private DateTime m_dtStartTime = DateTime.MinValue;
    private DateTime m_dtEndTime = DateTime.MinValue;
    private DateTime m_dtZeroTime = DateTime.MinValue;

    public void Reset()
    {
    }

    public void SetIndex(int nIndex)
    {
        m_nIndex = nIndex;
    }

    public int GetIndex()
    {
        return m_nIndex;
    }

    /// <summary>
    /// A day accepts at most two nodes. The first is kept if it is not after the end time, and is
    /// moved up to the start time if earlier. The second is pushed to at least eight hours after
    /// the last node and kept if still not after the end; e.g. with a first node at the start time,
    /// a second wanting start plus 1 hour moves to start plus 8 hours. A rejected node is re-timed
    /// to the next day's start and tried there, recursively.
    /// </summary>
    public void TryInsert(Def.NotifyNode node)
    {
        // 1 插入当前day合适的节点
        if (m_lstNodes.Count < 2)
        {
            if(m_lstNodes.Count == 0)
            {
                if (node.time <= GetEndTime())
                {
                    if (node.time < GetStartTime()) node.time = GetStartTime();
                    m_lstNodes.Add(node);
                    return;
                }
            }
            else
            {
                Def.NotifyNode lastNode = m_lstNodes[m_lstNodes.Count - 1];
                DateTime dtMinTime = lastNode.time.AddSeconds(8.0f * 3600.0f);
                if (node.time < dtMinTime) node.time = dtMinTime;
                if (node.time <= GetEndTime())
                {
                    m_lstNodes.Add(node);
                    return;
                }
            }
        }

        // 2 否则插入下一天
        NotifyDay nextDay = GetNextDay();
        node.time = nextDay.GetStartTime();
        nextDay.TryInsert(node);
    }

    public NotifyDay GetNextDay()
    {
        return NotificationCenter.GetInstance().GetNextDay(this);
    }

    public void SetEndTime(DateTime dtEndTime)
    {
        m_dtEndTime = dtEndTime;
    }

    public void SetStartTime(DateTime dtStartTime)
    {
        m_dtStartTime = dtStartTime;
    }

    public DateTime GetEndTime()
    {
        return m_dtEndTime;
    }

    public DateTime GetStartTime()
    {
        return m_dtStartTime;
    }

    public void SetZeroTime(DateTime dtZeroTime)
    {
        m_dtZeroTime = dtZeroTime;
    }

    public DateTime GetZeroTime()
    {
        return m_dtZeroTime;
    }

    public List<Def.NotifyNode> GetNodesList()
    {
        return m_lstNodes;
    }
}
