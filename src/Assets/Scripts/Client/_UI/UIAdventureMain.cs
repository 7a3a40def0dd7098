/*
 * Drives the adventure screen, showing either the list of offered adventures or the one in
 * progress, chosen by whether the model's current id is non-negative. The model from the user info
 * holds the list, current id, end time, reset time and ad cooldown; this class writes those values
 * and redraws from them. MainLoop must be called from outside to refresh countdowns. Starting sets
 * the id and end time, MainCounting detects completion, collecting pays rewards, and EndAdventure
 * clears the id and rerolls the list. A rewarded ad moves the end time earlier and starts an ad
 * cooldown.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIAdventureMain : UIBase
{
    /// <summary>
    /// 跳转的root page
    /// </summary>
    public GameObject _subpanelAdventureList;
    public GameObject _subpanelAdventuring;
    public Text _txtResetLeftTime;
    public Text _txtAdsColddownLeftTime;
    public Text _txtReduce;
    public Text _txtTitle;
    public GameObject _objGroupTop;
    public UIAdventureCounter[] m_aryAdventureCounters;
    public UIAdventureCounter m_AdventuringCounter;
    private AdventureInfo m_modelAdventureInfo;
    /// <summary>
    /// Seconds until the list may be rerolled again; recomputed only by MainLoop while no adventure
    /// runs, and checked by the refresh button.
    /// </summary>
    private double m_dResetLeftTime = 0;
    /// <summary>
    /// Seconds left on the ad cooldown, recomputed in WatchAdsColddownCounting; zero or less means
    /// an ad may be watched.
    /// </summary>
    private double m_dWatchAdsLeftTime = 0;
    /// <summary>
    /// True while a view of the ad offer has been reported on open, so that CloseAdventureMain
    /// reports the matching close event once.
    /// </summary>
    private bool _bIsStated = false;
    /// <summary>
    /// Guards Completed so the finished-adventure count rises once per adventure; cleared in
    /// BeginAdventure.
    /// </summary>
    private bool m_bCompletedCounted = false;

    /// <summary>
    /// Reward item id to amount for the last collect; kept as a field because EndAdventure hands it
    /// to the reward popup.
    /// </summary>
    Dictionary<int, int> m_lstRewardList = new Dictionary<int, int>();

    // Start is called before the first frame update
    void Start()
    {
        m_modelAdventureInfo = Models.GetInstance().GetUserInfo().GetAdventure();

        MatchScreen();

        // Ads rewarded through the ad manager's event also shorten the adventure, but only for the
        // adventure-time ad type.
        AdsManager.GetInstance().eventOnWatchAdsCompleted += Handle_EventOnWatchAdsCompleted;

        _txtResetLeftTime.text = Configures.GetInfo(10054);
        _txtTitle.text = Configures.GetInfo(10060);
    }

    void Handle_EventOnWatchAdsCompleted(Def.eAdsType eType, int nParam)
    {
        if (eType != Def.eAdsType.reduce_adventure_time)
            return;

        DoReduceTimeByWatchAds();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void MatchScreen()
    {
        Vector2 designSize = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta;

        MatchScreenTop(_objGroupTop);
    }

    public void OpenAdventureMain()
    {
        SetVisible(true);
        SetAsLastSibling();

        UpdateAdventureInfo();

        bool bIfAb = IsAdventuring() && (!IsCompleted()) ;

        MainLoop();//更新一次界面,避免在按退出再进入时看到长时间才更新的过程

        // IfCanWatchAds reads the cooldown that MainLoop just recomputed, so the view event is
        // reported only when the speed-up ad is available for a running, unfinished adventure.
        if (bIfAb && IfCanWatchAds()) //该广告
        {
            _bIsStated = true;
            Controllers.stats.Event(15101, StatsActionType.PV);
        }
        else
        {
            _bIsStated = false;
        }        
    }

    public void CloseAdventureMain()
    {
        SetVisible(false);

        if (_bIsStated)
        {
            Controllers.stats.Event(15101, StatsActionType.Close);
        }
        _bIsStated = false;
    }

    /// <summary>
    /// 判断编号是否合法
    /// </summary>
    /// <returns></returns>
    public bool IsIdValid(int nId)
    {
        // Any non-negative id counts as a current adventure; -1, set by SetIdInvalid, means none.
        return nId >= 0;
    }

    /// <summary>
    /// 设置编号为不合法
    /// </summary>
    public void SetIdInvalid()
    {
        m_modelAdventureInfo.SetCurId(-1);
    }

    public void DoRefresh()
    {
        //刷新奇遇列表
        if (m_modelAdventureInfo.GetCount() == 0)
        {
            m_modelAdventureInfo.ResetList(Configures.sys.adventureCommon_firstColor, Configures.adventure);
        }
        else
        {
            m_modelAdventureInfo.ResetList(DataManager.GetInstance().ADVENTURE_NUM, Configures.adventure);
        }
        UpdateAdventureInfo();

        Controllers.stats.Event(15006, StatsActionType.Click, GetCurTypes());
    }

    public bool IsCompleted()
    {
        // Purely time-based: true once the stored end time is at or before now, whether or not an
        // adventure is running.
        return (m_modelAdventureInfo.GetStatusEndTime() - Main.GetSystemTime()).TotalSeconds <= 0;
    }

    /// <summary>
    /// 判断是否在进行某个奇遇
    /// </summary>
    /// <returns></returns>
    public bool IsAdventuring()
    {
        int nCurId = m_modelAdventureInfo.GetCurId();
        return IsIdValid(nCurId);
    }

    /// <summary>
    /// 更新奇遇列表或计时组件
    /// </summary>
    public void UpdateAdventureInfo()
    {
        int nCurId = m_modelAdventureInfo.GetCurId();

        Dictionary<int, AdventureRewardInfo> dicListInfo = m_modelAdventureInfo.GetListInfo();
        // An empty list is rolled first; DoRefresh itself calls back into this method after
        // filling the list.
        if ( dicListInfo.Count == 0 )
        {
            DoRefresh();
        }

        //nCurId 小于0
        if (!IsIdValid(nCurId))
        {
            OpenSubPanel(0);//子界面0

            //初始化奇遇列表
            UpdateAdventureList();
        }
        else
        {
            OpenSubPanel(1);//子界面1
            
            //初始化正在进行的奇遇
            AdventureRewardInfo rewardCurInfo = dicListInfo[nCurId];
            AdventureCfg cfg = GetCfgById(rewardCurInfo.id);
            m_AdventuringCounter.Init(rewardCurInfo, cfg, AdventureStatusType.Adventuring);
        }

    }

    public bool IfCanWatchAds()
    {
        return m_dWatchAdsLeftTime <= 0;
    }

    public void OpenSubPanel(int nIndex)
    {
        // Both subpanels are hidden first so at most one shows; an index other than 0 or 1 leaves
        // both hidden.
        _subpanelAdventureList.SetActive(false);
        _subpanelAdventuring.SetActive(false);
        switch (nIndex)
        {
            case 0:
                _subpanelAdventureList.SetActive(true);
                break;
            case 1:
                _subpanelAdventuring.SetActive(true);
                break;
        }
    }

    
    /// <summary>
    /// 奇遇列表初始化
    /// </summary>
    public void UpdateAdventureList()
    {
        //根据刷新出来的id生成cfg
        foreach (KeyValuePair<int, AdventureRewardInfo> item in m_modelAdventureInfo.GetListInfo())
        {
            AdventureCfg cfg = GetCfgById(item.Value.id);
            // List keys index the counter array directly, so every key must be below its length.
            m_aryAdventureCounters[item.Key].Init(item.Value, cfg, AdventureStatusType.Waiting);
        }
    }

    public int GetCurType()
    {
        int nCurId = m_modelAdventureInfo.GetCurId();
        if (nCurId < 0)
        {
            // With no current adventure the type reported is 0.
            Debug.LogError("nCurId < 0");
            return 0;//默认为空 0
        }            

        AdventureRewardInfo rewardCurInfo = m_modelAdventureInfo.GetListInfo()[nCurId];
        AdventureCfg cfg = GetCfgById(rewardCurInfo.id);
        return (int)cfg.type;
    }

    public int GetCurTypes()
    {
        // Packs the types of the listed adventures into decimal digits, first entry in the
        // hundreds: types 2, 1, 3 give 200 + 10 + 3 = 213; a fourth entry adds nothing because b
        // has reached 0.
        int a = 0;
        int b = 100;
        foreach (KeyValuePair<int, AdventureRewardInfo> item in m_modelAdventureInfo.GetListInfo())
        {

            AdventureCfg cfg = GetCfgById(item.Value.id);
            a += (int)cfg.type * b;
            b /= 10;

        }
        return a;
    }

    //打开List界面,重置刷新
    public void OnClickButton_RefreshAdventureList()
    {
        Controllers.stats.Event(15002, StatsActionType.Click, GetCurTypes());

        // The reroll is refused while the reset countdown from MainLoop is still running.
        if (m_dResetLeftTime > 0)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10005));
            return;
        }

        DateTime dtNowTime = Main.GetSystemTime();
        // The reset cooldown is stored before rerolling so the next MainLoop shows it counting
        // down.
        DateTime dtResetTime = dtNowTime.AddSeconds(Configures.sys.adventureCommon_resetCooldown);
        m_modelAdventureInfo.SetResetTime(dtResetTime);

        DoRefresh();
    }

    /// <summary>
    /// 加速按钮倒计时
    /// </summary>
    public void WatchAdsColddownCounting()
    {
        // Negative once the cooldown has passed; Completed sets its end to DateTime.MinValue,
        // which frees the button at once.
        m_dWatchAdsLeftTime = (m_modelAdventureInfo.GetAdsCoolDownEndTime() - Main.GetSystemTime()).TotalSeconds;
        if (m_dWatchAdsLeftTime > 0)
        {
            _txtReduce.text = "";
            _txtAdsColddownLeftTime.text = GalsaRelMath.FormatTime((int)m_dWatchAdsLeftTime);
        }
        else
        {
            _txtAdsColddownLeftTime.text = "";
            // With no cooldown the label shows the time an ad would cut, "-" followed by the
            // formatted adventureCommon_effect seconds.
            _txtReduce.text = "-" ;
            _txtReduce.text += GalsaRelMath.FormatTime(Configures.sys.adventureCommon_effect);
        }
    }
    /// <summary>
    /// 奇遇运行倒计时
    /// </summary>
    public void MainCounting()
    {
        double dLeftTime = (m_modelAdventureInfo.GetStatusEndTime() - Main.GetSystemTime()).TotalSeconds;
        // Reaching zero marks completion, but the non-positive remainder is still passed to the
        // counter.
        if (dLeftTime <= 0)
        {
            Completed();
        }

        m_AdventuringCounter.UpdateMainCounting(dLeftTime);
    }

    private void Completed()
    {
        m_AdventuringCounter.SetStatus(AdventureStatusType.Completed);
        m_modelAdventureInfo.SetAdsCoolDownEndTime(DateTime.MinValue); //完成这个奇遇时把广告CD取消

        if (!m_bCompletedCounted)
        {
            m_bCompletedCounted = true;
            m_modelAdventureInfo.SetCount( m_modelAdventureInfo.GetCount() + 1);
        }
    }

    public void MainLoop()
    {
        // Nothing is recomputed while hidden, so fields such as m_dResetLeftTime keep their last
        // values until the panel is shown again.
        if (!IsVisible())
            return;

        int nCurId = m_modelAdventureInfo.GetCurId();
        if (IsIdValid(nCurId))
        {
            //进行某个计时
            MainCounting();
            WatchAdsColddownCounting();
        }
        else
        {
            //选择计时
            m_dResetLeftTime = (m_modelAdventureInfo.GetResetTime() - Main.GetSystemTime()).TotalSeconds;
            if (m_dResetLeftTime > 0)
            {
                _txtResetLeftTime.text = GalsaRelMath.FormatTime((int)m_dResetLeftTime);
            }
            else
            {
                _txtResetLeftTime.text = Configures.GetInfo(10054);
            }
        }

    }

    public AdventureCfg GetCfgById(int nId)
    {
        // Linear scan matching the entry's id field rather than the dictionary key; returns null
        // when no entry matches.
        foreach (var item in Configures.adventure)
        {
            if (item.Value.id == nId)
            {
                return item.Value;
            }
        }
        return null;
    }

    public AdventureRewardInfo GetAdventureByIndex(int nIndex)
    {
        Dictionary<int, AdventureRewardInfo> dicListInfo = m_modelAdventureInfo.GetListInfo();

        AdventureRewardInfo advRewardInfo = null;
        bool ret = dicListInfo.TryGetValue(nIndex, out advRewardInfo);
        // A missing index logs an error and yields null.
        if (false == ret)
        {
            Debug.LogError("GetAdventureByIndex error!");
            return null;
        }

        return advRewardInfo;
    }

    public void BeginAdventure(int nIndex)
    {
        AdventureRewardInfo advRewardInfo = GetAdventureByIndex(nIndex);
        AdventureCfg cfg = GetCfgById(advRewardInfo.id);

        // The id is set and the completion guard cleared before the end time is written, so the
        // next MainCounting times this adventure from now plus cfg.time, e.g. now + 600 s for a
        // time of 600.
        m_modelAdventureInfo.SetCurId(nIndex);
        m_bCompletedCounted = false;
        DateTime dtNowTime = Main.GetSystemTime();
        m_modelAdventureInfo.SetStatusStartTime(dtNowTime);
        DateTime dtEndTime = dtNowTime.AddSeconds(cfg.time);
        m_modelAdventureInfo.SetStatusEndTime(dtEndTime);

        //初始化进行中的奇遇
        UpdateAdventureInfo();
    }

    public void BeginCollect()
    {
        Controllers.stats.Event(15005, StatsActionType.Click, GetCurType() );

        int nIndex = m_modelAdventureInfo.GetCurId();//获取当前的奇遇编号
        AdventureRewardInfo advRewardInfo = GetAdventureByIndex(nIndex);

        // The main reward goes in first; a sub-reward with the same item id replaces its amount
        // instead of adding to it.
        m_lstRewardList.Clear();
        m_lstRewardList[advRewardInfo.mainRewardId] = advRewardInfo.mainRewardCount;
        foreach (KeyValuePair<int, int> item in advRewardInfo.subReward)
        {
            m_lstRewardList[item.Key] = item.Value;
        }
        ItemSystem.GetInstance().AddItems(m_lstRewardList);
        // EndAdventure runs before the cash tally and shows the popup from this same dictionary.
        EndAdventure();

        int nTotal = 0;
        // Keys are unique, so at most one cash entry exists and the loop stops at it.
        foreach (KeyValuePair<int, int> item in m_lstRewardList)
        {
            if (item.Key == ID_DEFINE.CASH)
            {
                nTotal += item.Value;
                break;
            }
        }
        if (nTotal > 0)
            Controllers.stats.TDRewardCash(nTotal, "Adventure");
    }

    public void EndAdventure()
    {
        // The id is invalidated first so that the following UpdateAdventureInfo switches to the
        // list subpanel.
        SetIdInvalid();//当前任务编号置为不合法
        DoRefresh();//刷新奇遇列表
        UpdateAdventureInfo();//更新界面
        UICommonReward.GetInstance().BeginCollectReward(m_lstRewardList);
        TaskManager.GetInstance().TriggerTaskCountAdd((int)TaskType.RESET_ADV);
    }

    /// <summary>
    /// 加速按钮点击
    /// </summary>
    public void OnClick_WatchAds()
    {
        Controllers.stats.Event(15004, StatsActionType.Click, GetCurType() );//奇遇加速点击

        // Clicks during the ad cooldown show a message instead of an ad.
        if (m_dWatchAdsLeftTime > 0)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10005));
            return;
        }

        Controllers.stats.Event(15101, StatsActionType.Click);
        Controllers.ads.Show((int)RewardType.REWARD_ADVENTURE_TIME, (state)=> 
        {
            // Only a rewarded result shortens the adventure; other states change nothing.
            if (state == AdsState.Rewarded)
            {
                DoReduceTimeByWatchAds();
                Controllers.stats.Event(15101, StatsActionType.Success);
            }
            else if (state == AdsState.Failed)
            {
                Controllers.stats.Event(15101, StatsActionType.Fail);
            }
        });
    }

    /// <summary>
    /// 看完广告后减少时间
    /// </summary>
    public void DoReduceTimeByWatchAds()
    {
        DateTime dtEndTime = m_modelAdventureInfo.GetStatusEndTime();
        // Moves the end earlier by adventureCommon_effect seconds: an end 900 s away with an
        // effect of 300 becomes 600 s away, and an end that falls before now completes on the next
        // MainLoop.
        dtEndTime = dtEndTime.AddSeconds(-Configures.sys.adventureCommon_effect);
        m_modelAdventureInfo.SetStatusEndTime(dtEndTime);
        DateTime dtNowTime = Main.GetSystemTime();
        // The ad cooldown starts from now, not from the adventure's end.
        DateTime dtEndCoolDownTime = dtNowTime.AddSeconds(Configures.sys.adventureCommon_cooldown);
        m_modelAdventureInfo.SetAdsCoolDownStartTime(dtNowTime);
        m_modelAdventureInfo.SetAdsCoolDownEndTime(dtEndCoolDownTime);

        UpdateAdventureInfo();
        //由于界面进行计时需要下一帧执行,因而需要加这行代码马上进行界面更新
        MainLoop();
    }

    public UIAdventureCounter GetBestQualityCounter()
    {
        // Returns the counter whose config type is highest, the first one on ties, or null for an
        // empty array; every counter's m_Cfg is read, so all must have been initialised.
        UIAdventureCounter theOne = null;

        for (int i = 0; i < m_aryAdventureCounters.Length; i++)
        {
            if (theOne == null)
            {
                theOne = m_aryAdventureCounters[i];
            }
            if (m_aryAdventureCounters[i].m_Cfg.type > theOne.m_Cfg.type)
            {
                theOne = m_aryAdventureCounters[i];
            }
        }

        return theOne;
    }
}
