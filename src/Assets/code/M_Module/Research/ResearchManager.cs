/*
 * Runs research level progression for the district MapManager reports as current. Each level's
 * EnergyLockInfo lives in that district's TrackInfo and is created from config on first access,
 * with the config table chosen by the district's prestige count. MainLoop walks the levels. A
 * level becomes operable once the track allows the next level and the entry before it is
 * completed, and an unlocking level has its remaining time and cash price recomputed and broadcast
 * through eventOnUnlocikngCounting. Player actions move a level from can_operate to unlocking,
 * then can_complete, then completed: DoBeginUnlock spends coin and starts the timer, ads move the
 * end time earlier, and spending cash or running out the timer sets can_complete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ResearchManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance returns null until then.
    /// </summary>
    public static ResearchManager s_Instance;



    /// <summary>
    /// Refreshed on every GetEnergyLockInfo call. ProcessEnergyInfo passes it to TanGeChe, so it
    /// reflects the district from the latest lookup.
    /// </summary>
    District m_Track;
    /// <summary>
    /// Holds whatever the current district's TrackInfo returned on the last GetEnergyLockInfo call.
    /// </summary>
    Dictionary<int,EnergyLockInfo> m_dicEnergyLockInfo;
    /// <summary>
    /// Holds the config dictionary from the most recent GetConfigDic call.
    /// </summary>
    Dictionary<int, ResearchUnlockInfoCfg > m_dicConfig;
    /// <summary>
    /// The level the player last acted on. DoBeginUnlock reads it, so BeginUnlock must store the
    /// level before DoBeginUnlock runs.
    /// </summary>
    EnergyLockInfo m_modelCurEnergyLockInfo;
    /// <summary>
    /// Arguments are the level, seconds left, cash price to finish now, whether ads are on
    /// cooldown, and the cooldown seconds left (0 when not on cooldown).
    /// </summary>
    public delegate void delegateOnUnlocikngCounting(int nKeyLevel, double dLeftTime, int nCashPrice,bool bWatchAdsColddown,double dWatchAdsLeftTime);
    public event delegateOnUnlocikngCounting eventOnUnlocikngCounting;

    public delegate void delegateOnCompleted();
    public event delegateOnCompleted eventOnCompleted;





    void Awake()
    {
        s_Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static ResearchManager GetInstance()
    {
        return s_Instance;
    }



    /// <summary>
    /// Each entry is processed together with the entry enumerated just before it, so the first
    /// entry gets null as its predecessor.
    /// </summary>
    public void MainLoop()
    {

        EnergyLockInfo energy_info;
        EnergyLockInfo unlocking_energy_info = null;


        foreach (KeyValuePair<int, EnergyLockInfo> entry in GetEnergyLockInfo() )
        {
            energy_info = entry.Value;
            ProcessEnergyInfo(entry.Key, energy_info, unlocking_energy_info);
            unlocking_energy_info = energy_info;
        }



    }




    /// <summary>
    /// True when any level below nLevel is not completed. For example, with level 1 completed and
    /// level 2 unlocking, nLevel 3 is blocked, but nLevel 2 is not, because only level 1 is below
    /// it.
    /// </summary>
    public bool CheckIfBlockedByEnergyLock(int nLevel)
    {
        foreach( KeyValuePair<int, EnergyLockInfo> entry in GetEnergyLockInfo())
        {
            if( nLevel > entry.Key &&  entry.Value.GetStaus() != EnergyLockStatus.completed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only can_not_operate and unlocking entries do work here; every other status passes through
    /// unchanged.
    /// </summary>
    public void ProcessEnergyInfo(int nLevel,EnergyLockInfo energy_info,EnergyLockInfo  prev)
    {
        EnergyLockStatus enum_status = energy_info.GetStaus();


        switch (enum_status)
        {
            case EnergyLockStatus.can_not_operate:
                {

                  
                    // The track must allow the level after this one before this lock can become
                    // operable.
                    int nTargetLevel = nLevel + 1;

                    if( TanGeChe.s_Instance.CheckIfTargetLevelCanUnlock(m_Track,nTargetLevel) == false)
                    {
                        break;
                    }


                    //检查 是不是能够isUnlocked
                    if (prev ==null || prev.GetStaus() == EnergyLockStatus.completed)
                    {
                        // An entry with no predecessor becomes operable as soon as the track check
                        // passes.
                        energy_info.SetStatus( EnergyLockStatus.can_operate);
                    }
                    break;
                }

            case EnergyLockStatus.unlocking:
                {
                    double dLeftTime = 0;
                    int nCashPrice = 0;


                    // This call can switch the entry to can_complete when its time has run out,
                    // but the event below still fires this pass with a zero or negative time.
                    CalculateLeftTimeAndRealTimeCashPrice(energy_info,ref dLeftTime,ref nCashPrice);


                    double dWatchAdsLeftTime = 0f;
                    if (energy_info.GetWatchAdsColdDown())
                    {
                        // Cooldown time is computed only while the flag is set, and the call
                        // clears the flag once the time runs out.
                        CalculateWatchAdsColddownLeftTime(energy_info, ref dWatchAdsLeftTime);
                    }





                    if (eventOnUnlocikngCounting != null)
                    {
                        eventOnUnlocikngCounting.Invoke(energy_info.GetLv(), dLeftTime, nCashPrice, energy_info.GetWatchAdsColdDown(), dWatchAdsLeftTime);
                    }
                    break;
                }




            default:
                break;
        }


    }


    /// <summary>
    /// When the end time is at or before now, the cooldown flag is cleared; dLeftTime is still
    /// returned as computed, so it can be negative.
    /// </summary>
    public void CalculateWatchAdsColddownLeftTime(EnergyLockInfo energy_info , ref double dLeftTime)
    {
        DateTime endTime = energy_info.GetWatchAdsColdDownEndTime();
        DateTime tNow = Main.GetSystemTime();
        dLeftTime = (endTime - tNow).TotalSeconds;


        if (dLeftTime <= 0)
        {
            energy_info.SetWatchAdsColdDown(false);
        }

    }

    /// <summary>
    /// Price equals the remaining fraction of the real total time times cfg.cash, truncated, with a
    /// floor of 1. For example, 300 s left of 1200 s with cash 40 gives 0.25 * 40 = 10. An expired
    /// timer gives a negative or zero price, which becomes 1.
    /// </summary>
    public void CalculateLeftTimeAndRealTimeCashPrice( EnergyLockInfo energy_info, ref double dLeftTime,ref int nCashPrice)
    {
        DateTime endTime = energy_info.GetUnlockEndTime();
        DateTime tNow = Main.GetSystemTime();
        dLeftTime = (endTime - tNow).TotalSeconds;
        if (dLeftTime <= 0)
        {
            energy_info.SetStatus(EnergyLockStatus.can_complete);
        }

        ResearchUnlockInfoCfg cfg = GetResearchConfig(energy_info.GetId(), energy_info.GetLv());

        nCashPrice = (int)(((double)(dLeftTime / GetInstance().GetRealTimeUnlockTotalTime( cfg) )) * cfg.cash);
        if (nCashPrice <= 0)
        {
            nCashPrice = 1;
        }
    }



    /// <summary>
    /// Needs a current district. Entries are built only when the dictionary is empty: one
    /// can_not_operate entry per config level, so a partly filled dictionary is not topped up.
    /// </summary>
    public Dictionary<int, EnergyLockInfo> GetEnergyLockInfo()
    {

        //在赛道的时候 才调用科研的这些管理函数
        m_Track = MapManager.GetInstance().GetCurDistrict();
        TrackInfo track_info = m_Track.GetModelTrackInfo();

        m_dicEnergyLockInfo = track_info.GetEnergyLockInfos();

        //取出研究Id
        int nResearchId = GenerateResearchIdByTrackId(m_Track.GetId());


        //初始化 
        if (m_dicEnergyLockInfo.Count == 0)
        {

            // Config keys are levels, so the model keys line up with the level numbers used
            // everywhere else here.
            foreach (KeyValuePair<int, ResearchUnlockInfoCfg> entry in GetConfigDic( nResearchId))
            {
                //modle中 没有找到这个等级的entry 就需要建立（赋予默认值的）
                int nLevel = entry.Key;
                EnergyLockInfo energy_model = new EnergyLockInfo();
                energy_model.SetId(nResearchId);
                energy_model.SetLv(nLevel);
                energy_model.SetStatus(EnergyLockStatus.can_not_operate);
                m_dicEnergyLockInfo[nLevel] = energy_model;
            }
        }

        return m_dicEnergyLockInfo;


    }

    /// <summary>
    /// For example, track 12 gives research id 12 * 100 + 1 = 1201.
    /// </summary>
    public int GenerateResearchIdByTrackId(int nTrackId)
    {
        return nTrackId * 100 + 1;
    }






    public  void HandleEvent_EnterTrack(int nTrackId)
    {
    }


    



    /// <summary>
    /// The table depends on how many prestiges the current district has, so costs and times can
    /// differ after each prestige.
    /// </summary>
    public  Dictionary<int, ResearchUnlockInfoCfg> GetConfigDic(int nResearchId)
    {
        int nPhase = MapManager.GetInstance().GetCurDistrict().GetPrestigeTimes();
        m_dicConfig = Configures.research[nResearchId].unlockInfo[nPhase];
        return m_dicConfig;
         
    }

    /// <summary>
    /// Logs an error and returns null when the level has no config entry for the current prestige
    /// count.
    /// </summary>
    public ResearchUnlockInfoCfg GetResearchConfig(int nResearchId, int nLevel)
    {
        //等级
        ResearchUnlockInfoCfg cfg =  null;
        if (!(GetConfigDic(nResearchId).TryGetValue(nLevel, out cfg)))
        {
            Debug.LogError("GetResearchConfig error");
        }
        return cfg;
    }




    //返回 真正的解锁的金币
    public double GetrealTimeUnlockCoin(ResearchUnlockInfoCfg cfg)
    {
        // The ScienceTree rate reduces the cost in proportion. For example, cost 1000 with rate
        // 0.2 gives 1000 * (1 - 0.2) = 800.
        double dwCoin = cfg.cost.num;
        float fCottAddRate = ScienceTree.GetInstance().GetValue((int)eSkillTreeNode.energy_mine, SkillPointType.EnergyCost, 0);
        return dwCoin * (1 - fCottAddRate);
    }

    //返回 真正的解锁时间 
    public int GetRealTimeUnlockTotalTime(ResearchUnlockInfoCfg cfg)
    {
        // Same reduction applied to time, truncated. For example, 3600 s with rate 0.15 gives 3060
        // s.
        int nTime = cfg.time;
        float fCottAddRate = ScienceTree.GetInstance().GetValue((int)eSkillTreeNode.energy_mine, SkillPointType.EnergySpeed, 0);
        return (int)(nTime * (1 - fCottAddRate));
    }







    /// <summary>
    /// Returns null when no entry exists for that level; the lookup itself can create entries
    /// through GetEnergyLockInfo.
    /// </summary>
    public EnergyLockInfo GetResearchInfo( int nEnergyLevel )
    {
        EnergyLockInfo info = null;
        GetEnergyLockInfo().TryGetValue(nEnergyLevel, out info);
        return info;

    }
        //点击BegineUlock按钮
    public  void BeginUnlock(EnergyLockInfo energy_info)
    {
        // Only remembers the level and shows a box tagged begin_energy_unlocking; the coin is
        // spent in DoBeginUnlock, which reads the stored level.
        m_modelCurEnergyLockInfo = energy_info;

        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(11025), NotificationCenter.eCallBackEventType.begin_energy_unlocking, 2.0f);

    }

    /// <summary>
    /// Returns false, with a message, when the current planet's coin is below the reduced cost. On
    /// success it deducts the coin, switches to unlocking, stamps the start and end times, and runs
    /// MainLoop at once so listeners get the first countdown values.
    /// </summary>
    public  bool DoBeginUnlock()
    {
        //花金币
        ResearchUnlockInfoCfg cfg = GetResearchConfig(m_modelCurEnergyLockInfo.GetId(), m_modelCurEnergyLockInfo.GetLv());
        int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
        double dLeftCoin = AccountSystem.s_Instance.GetCoin(nPlanetId);
        double dNeedCoin = GetrealTimeUnlockCoin(cfg);

        if (dLeftCoin < dNeedCoin)
        {
            NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10012), NotificationCenter.eCallBackEventType.none, 1.0f);
            return false;
        }

        AccountSystem.GetInstance().DecCoin(nPlanetId, dNeedCoin);


        //进入倒计时
        m_modelCurEnergyLockInfo.SetStatus(EnergyLockStatus.unlocking);

        DateTime tNow = Main.GetSystemTime();
        m_modelCurEnergyLockInfo.SetUnlockStartTime(tNow);
        // The end time uses the ScienceTree-reduced duration, so the countdown and the cash price
        // share the same total.
        DateTime   tNowPlusCostTime = tNow.AddSeconds(GetRealTimeUnlockTotalTime(cfg));
        m_modelCurEnergyLockInfo.SetUnlockEndTime(tNowPlusCostTime);

        MainLoop();
        return true;
    }





    //看广告减少时间
    public void WatchAdsToReduceTime(EnergyLockInfo energy_info)
    {

        // Rejected while ads are on cooldown. Otherwise the use is counted first and the end time
        // moves earlier by the configured amount. If that puts the end in the past, the next
        // MainLoop pass sets can_complete.
        m_modelCurEnergyLockInfo = energy_info;

        if (m_modelCurEnergyLockInfo.GetWatchAdsColdDown())
        {
            NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10005), NotificationCenter.eCallBackEventType.none, 1.0f);
            return;
        }

        UpdateWatchAdstimes(m_modelCurEnergyLockInfo);
        DateTime tNewEndTime = m_modelCurEnergyLockInfo.GetUnlockEndTime() ;

        tNewEndTime = tNewEndTime.AddSeconds(-Configures.sys.researchCommon_effect);
        m_modelCurEnergyLockInfo.SetUnlockEndTime(tNewEndTime);



    }



    /// <summary>
    /// The second use starts the cooldown and resets the counter: 0 becomes 1 with no cooldown,
    /// then 1 becomes 2, which sets the cooldown and puts the counter back to 0.
    /// </summary>
    public void UpdateWatchAdstimes(EnergyLockInfo energy_info)
    {

        m_modelCurEnergyLockInfo = energy_info;
        int nTimes = m_modelCurEnergyLockInfo.GetWatchAdsUseTims() + 1;
        m_modelCurEnergyLockInfo.SetWatchAdsUseTims(nTimes);

        if (nTimes >= 2)
        {
            //冷却时间
            m_modelCurEnergyLockInfo.SetWatchAdsColdDown(true);
            m_modelCurEnergyLockInfo.SetWatchAdsUseTims(0);

            DateTime tNow = Main.GetSystemTime();
            DateTime tNowColdDownEnd = tNow.AddSeconds(Configures.sys.researchCommon_cooldown);
            m_modelCurEnergyLockInfo.SetWatchAdsColdDownStartTime(tNow);
            m_modelCurEnergyLockInfo.SetWatchAdsColdDownEndTime(tNowColdDownEnd);


        }
    }


    /// <summary>
    /// True when ads have been used since the last cooldown or a cooldown is running.
    /// </summary>
    public  bool GetAdsWatched(EnergyLockInfo energy_info)
    {
        if( energy_info == null)
        {
            Debug.LogError("error:energy_info == null ");
            return false;
        }
        int nAdsUsedTimes = energy_info.GetWatchAdsUseTims();
        bool bIsColdDown = energy_info.GetWatchAdsColdDown();
        if ( nAdsUsedTimes > 0 || bIsColdDown)
        {
            return true;
        }
        return false;

    }


    //点击花费钻石立刻解锁
    public void UseCashToUnlockImmediately(EnergyLockInfo energy_info)
    {

        // The price is recomputed at the moment of the click with the same formula as the
        // countdown, so it matches the value last broadcast as closely as the time has moved.
        double dLeftTime = 0;
        int nCashPrice = 0;
        CalculateLeftTimeAndRealTimeCashPrice(energy_info, ref dLeftTime, ref nCashPrice);



        //检查钻石是否足够
        double dwGreenCash = AccountSystem.s_Instance.GetGreenCash();
        // Green cash must cover the price; otherwise a message is shown and nothing changes.
        if (dwGreenCash < nCashPrice)
        {
            NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10033), NotificationCenter.eCallBackEventType.none, 1.0f);
            return;
        }

        Controllers.stats.Event(16003, StatsActionType.Click, nCashPrice);
        //执行扣钻操作
        dwGreenCash -= nCashPrice;
        // The reduced balance is written back as a whole value rather than as a deduction.
        AccountSystem.s_Instance.SetGreenCash(dwGreenCash, Def.eUseCashType.none);
        Controllers.stats.TDBuyItem("Unlock",1, nCashPrice);



        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10016), NotificationCenter.eCallBackEventType.none, 1.0f);
        energy_info.SetStatus(EnergyLockStatus.can_complete);


    }




    //点击complete按钮
    public void Complete(EnergyLockInfo energy_info)
    {
        //改变状态置为Completed
        energy_info.SetStatus(EnergyLockStatus.completed);

        //提示玩家下一个赛道解锁 
        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(11008), NotificationCenter.eCallBackEventType.none, 1);



        // Listeners are notified only after the status has been set to completed.
        if (eventOnCompleted != null)
        {
            eventOnCompleted.Invoke();
        }

    }



    //不判断 剩余时间是否大于0
    public bool CheckIfHasCanOperate( ref int nLevel, bool bCheckIfCoinEnough = false)
    {
        // Reads the district's entries directly, so no entries are created here. The first
        // can_operate entry sets nLevel. If the coin check fails, the result is false, but nLevel
        // still holds that level.
        nLevel = -1;
        District dis = MapManager.GetInstance().GetCurDistrict();
        TrackInfo track_info = dis.GetModelTrackInfo();
        foreach( KeyValuePair<int, EnergyLockInfo> entry in track_info.GetEnergyLockInfos())
        {
            if (entry.Value.GetStaus() == EnergyLockStatus.can_operate) {
                nLevel = entry.Key;
                if(bCheckIfCoinEnough)
                {
                    ResearchUnlockInfoCfg cfg = GetResearchConfig(entry.Value.GetId(), entry.Value.GetLv());
                    double dNeedCoin = GetrealTimeUnlockCoin(cfg);
                    double dLeftCoin = AccountSystem.s_Instance.GetCoin(MapManager.GetInstance().GetCurPlanet().GetId());
                    if (dLeftCoin < dNeedCoin)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        return false;


    }


    /// <summary>
    /// Returns the first can_complete entry found; nLevel stays -1 when there is none.
    /// </summary>
    public bool CheckIfHasCanComplete(ref int nLevel)
    {
        nLevel = -1;
        District dis = MapManager.GetInstance().GetCurDistrict();
        TrackInfo track_info = dis.GetModelTrackInfo();
        foreach ( KeyValuePair<int, EnergyLockInfo> entry in track_info.GetEnergyLockInfos())
        {
            if (entry.Value.GetStaus() == EnergyLockStatus.can_complete)
            {
                nLevel = entry.Key;
                return true;
            }
        }
        return false;

    }



    //这里返回 锁住了自动升级 

    public bool CheckIfEnergyNotUnlock(int nAutoLevel)
    {
        //小于它 并且 没有完成的

        int nLevel = nAutoLevel - 1;
        // True when any level at or below nAutoLevel - 1 is not completed. Unlike
        // CheckIfBlockedByEnergyLock, it does not create missing entries.
        District dis = MapManager.GetInstance().GetCurDistrict();
        TrackInfo track_info = dis.GetModelTrackInfo();
        foreach (KeyValuePair<int, EnergyLockInfo> entry in track_info.GetEnergyLockInfos())
        {
            if (nLevel >= entry.Key && entry.Value.GetStaus() != EnergyLockStatus.completed)
            {
                return true;
            }


        }
        return false;
    }







}
