/*
 * Holds one track's runtime state on a planet: it ties a TrackInfo data model to the Plane views
 * shown for its vehicles, and it works out the coins the track earns. SetModelTrackInfo must run
 * first, because it stores the model, subscribes to the model's vehicle and worker events, and
 * loads the saved pending income; almost every other member dereferences the model without a
 * check. MainLoop calls CalculateCoinGain, which calls CalculateDPS: base CPS from running
 * vehicles is multiplied by promotes from items, the active worker, prestige with science, and
 * ads. Tracks that are not current bank their coins as pending income, mirrored into the model.
 * CalculateOfflineGain replays time stamps to total the earnings over an offline span, and
 * DoPrestige wipes the track back to level 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

/// <summary>
/// A MonoBehaviour whose Update and Start are empty, so nothing here runs per frame; all work
/// happens when another object calls MainLoop, AdsLoop or the other public methods.
/// </summary>
public class District : MonoBehaviour {

	/// <summary>
	/// Set only by SetModelTrackInfo; IsUnlocked, LoadRecord and most other methods dereference it
	/// directly, so calling them earlier throws NullReferenceException.
	/// </summary>
	private TrackInfo m_modelTrackInfo = null; //赛道数据


    public Planet m_BoundPlanet; //所在行星

    /// <summary>
    /// Key used for the DataManager prestige, promote and cost lookups, for ScienceTree values, and
    /// for the comparison with the first key of Configures.track.
    /// </summary>
    public int m_nId;

    /// <summary>
    /// Used only to ask JTDHSceneManager about ocean or air tracks; it is separate from m_nId.
    /// </summary>
    private int m_nIndex; //对应赛道value从0开始

    /// <summary>
    /// This and m_nDropInterval are filled by CalculateDropInfo from the AutomobileCfg for the
    /// current planet, track and level.
    /// </summary>
    private int m_nDropLevel; //掉落哪个等级的老农
    private int m_nDropInterval; //掉落间隔


    private int m_nMaxCoinBuyLevel; //限制等级内的载具，产钱金币购买

    //module data
    private DateTime m_dtLastCalculateTime = DateTime.MinValue;
    /// <summary>
    /// Filled by AddAutomobile, shrunk by RecyclePlane, and walked by DoOnLine to reset each
    /// plane's collection time.
    /// </summary>
    private Dictionary<AutomobileInfo, Plane> m_dicAutomobileModel2View = new Dictionary<AutomobileInfo, Plane>();
    /// <summary>
    /// Written by DoOffLine and SetStartOfflineTime; here it is only read back through
    /// GetStartOfflineTime.
    /// </summary>
    private DateTime m_dtStartOfflineTime = DateTime.MinValue;
    /// <summary>
    /// Reusable buffer so ClearAllAutomobileView can recycle planes without removing dictionary
    /// entries while it enumerates them.
    /// </summary>
    List<Plane> lstTmpPlanes = new List<Plane>(); //临时

    

    /// <summary>
    /// Coins earned while this is not the current track and still waiting to be collected; after
    /// loading, every change goes through SetCurGainToCollect, which keeps the model's TmpIncome
    /// equal to it.
    /// </summary>
    private double m_dCurGainToCollect = 0; //当前收集的金额

    List<WorkerInfo> lstTmpWorkers = new List<WorkerInfo>(); //临时, 存储更新时的员工数据

    private double m_dOfflineGain = 0; //刚才上线的离线赚的钱
    /// <summary>
    /// Starts true, so until DoOnLine runs, CalculateCoinGain applies the offline rate and
    /// CalculatePromote skips worker promotes.
    /// </summary>
    private bool m_bOffline = true;

    /// <summary>
    /// Buffer that lets ClearAllAutomobiles remove vehicles through the model without enumerating
    /// the model's list while RemoveAutomobile changes it.
    /// </summary>
    List<AutomobileInfo> lstTmpAutoInfo = new List<AutomobileInfo>(); //临时

    /// <summary>
    /// Last result of CalculateDPS; GetCPS returns it as stored, without recomputing.
    /// </summary>
    private double m_dCPS = 0; //每秒收益




    /// <summary>
    /// Sum of DataManager base CPS over the vehicles in Running status; CalculateBaseCPS rebuilds
    /// it from zero on each call.
    /// </summary>
    private double m_dBaseCps = 0; //车辆数量带来的收益，不包含加成

    /// <summary>
    /// Cleared and refilled by each CalculateDPS call; CalculateOfflineGain reads it right
    /// afterwards to list the promotes active in a segment.
    /// </summary>
    Dictionary<Def.ePromoteType, Def.sPromoteDetail> m_dicPromoteDetail = new Dictionary<Def.ePromoteType, Def.sPromoteDetail>(); //加成详情

    private float m_fRealtimeTotalProote = 0; //实时总加成(针对于离线与否，时间戳里的某一段时刻)


    /// <summary>
    /// This and m_fRealtimeSpeedPromote are raised to at least 1 after CalculatePromote, so their
    /// product never shrinks the base CPS.
    /// </summary>
    private float m_fRealtimeCoinPromote = 0; //实时总金币加成
    private float m_fRealtimeSpeedPromote = 0; //实时总车速加成
    /// <summary>
    /// Holds the previous stamp while CalculateOfflineGain walks its segments; it gives both the
    /// segment start time and the text shown for it.
    /// </summary>
    private Def.sTimeStamp prev_time_stamp = new Def.sTimeStamp();
    /// <summary>
    /// Reused on every offline calculation: filled by MainController.SelectTimeStamps, given a
    /// final stamp at the current time, then trimmed.
    /// </summary>
    List<Def.sTimeStamp> lstTimeStamps = new List<Def.sTimeStamp>();

    /// <summary>
    /// GetDiscount recomputes this value and m_fShortTermTotalDiscount on each call: both start at
    /// 1 and are multiplied only by a positive worker discount.
    /// </summary>
    private float m_fTotalDiscount = 1; //总折扣(仅此赛道)
    private float m_fShortTermTotalDiscount = 1; //短期总折扣(道具，仅此赛道)

    /// <summary>
    /// Short-term promotes count only items, the worker and ads; the track prestige factor is left
    /// out. The coin value multiplies from 1, while the speed value sums from 0.
    /// </summary>
    private float m_fShortTermCoinPromote; //短期金币加成
    private float m_fShortTermSpeedPromote; //短期速度加成
    /// <summary>
    /// Seconds until the ad boost ends, refreshed by AdsLoop; it becomes zero or negative once the
    /// ad has expired.
    /// </summary>
    private double m_dAdsLeftTime = 0; //广告持续时间剩余

    /// <summary>
    /// Cleared at the start of each CalculatePromote; GetAdminPromote and GetAdsPromote each append
    /// one entry while their buff is active.
    /// </summary>
    private List<Def.PromoteBuffDetail> m_lstPromoteBuffDetail = new List<Def.PromoteBuffDetail>(); //只有广告，员工才算


    void Update()
    {

    }

    //主循环
    public void MainLoop()
    {
        // A locked track skips income completely; IsUnlocked reads the model's lock flag.
        if (IsUnlocked() == false)
        {
            return; //未解锁
        }

        
        CalculateCoinGain(); //计算收益
    }

    #region 离在线
    public DateTime GetLastCalculateTime()
    {
        return m_dtLastCalculateTime;
    }

    /// <summary>
    /// Called at the end of CalculateCoinGain, so the next call only counts the seconds that have
    /// passed since this one.
    /// </summary>
    public void SetLastCalculateTime(DateTime dtTime)
    {
        m_dtLastCalculateTime = dtTime;
        

    }
    #endregion


    #region 存档以及载入
    /// <summary>
    /// Called from SetModelTrackInfo; it returns early for locked tracks, so their pending income
    /// is not restored here.
    /// </summary>
    public void LoadRecord()
    {
        if (IsUnlocked() == false)
        {
            return; //未解锁
        }


        // Assigned directly rather than through SetCurGainToCollect, since the value was just read
        // from the model.
        m_dCurGainToCollect = m_modelTrackInfo.GetTmpIncome();


        // A last-online stamp below 1 means none was ever saved, so the current time becomes the
        // starting point; CalculateOfflineGain returns 0 while the stamp is 0.
        if (m_modelTrackInfo.GetLastOnlineTimestamp() < 1)
        {
            //上次在线记录点 
            SetLastTime(Main.GetSystemTime());
        }
    }



    //计算收益
    public void CalculateCoinGain()
    {

        // Seconds since the previous call; e.g. if the previous call stamped 10:00:00 and it is
        // now 10:00:02, dTimeElapse is 2.
        double dTimeElapse = (Main.GetSystemTime() - GetLastCalculateTime()).TotalSeconds;


        // Rebuilds m_dCPS for the current moment, so GetCPS on the next line returns the value
        // just computed; swapping these two lines would use the previous CPS.
        double dRealtimeDps = this.CalculateDPS(Main.GetSystemTime());
        // Worked example: 2 seconds elapsed at 150 coins per second gives 300.
        double dCoinGain = dTimeElapse * this.GetCPS();



        //离线奖励倍率
        if (IsOffline())
        {
            // While m_bOffline is set, the gain is scaled by the offline rate; e.g. 300 at a rate
            // of 0.5 becomes 150.
            dCoinGain *= DataManager.GetInstance().GetRealTimeOfflineRate();
        }


        //当前赛道产的金币直接加到角色身上
        if (IsCurTrack())
        {
            // The current track only reports its realtime rate to MapManager, and dCoinGain is
            // dropped on this branch; other tracks bank the coins below.
            MapManager.GetInstance().OnDpsChanged(dRealtimeDps);
        }
        else
        {
            
            this.IncCurGainToCollect(dCoinGain); //增加收集的金币
        }

        //刷新上次计算的时间
        SetLastCalculateTime(Main.GetSystemTime());

    }

    //设置当前待收集的收益
    public void SetCurGainToCollect(double dCurGainToCollect)
    {
        // Keeps the field and the model copy in step, so LoadRecord can restore the amount later.
        m_dCurGainToCollect = dCurGainToCollect;

        //设置临时存储，以便离线后上线可计算离线收益金额
        m_modelTrackInfo.SetTmpIncome(m_dCurGainToCollect);

        
    }

    //获取待收集的金额
    public double GetCurGainToCollect()
    {
        return this.m_dCurGainToCollect;
    }


    //收集赚到的钱
    public double CollectProfoit(double dAmount)
    {

        
        // A negative or over-large request collects everything pending; e.g. with 500 pending, a
        // request for 800 returns 500 and leaves 0.
        if (dAmount < 0 || dAmount > m_dCurGainToCollect)
        {
            dAmount = m_dCurGainToCollect;
        }

        this.DecCurGainToCollect(dAmount);


        // Returns the amount actually deducted, which may be less than the amount asked for.
        return dAmount;
    }


    //增加带收集的金额
    public void IncCurGainToCollect(double dAmount)
    {

        // Routed through SetCurGainToCollect so the model copy is updated as well.
        m_dCurGainToCollect += dAmount;


        this.SetCurGainToCollect(m_dCurGainToCollect);
    }

    public void DecCurGainToCollect(double dAmount)
    {
        m_dCurGainToCollect -= dAmount;

        // Floors the balance at 0 and logs an error, so an over-large decrement leaves 0 instead
        // of a negative amount.
        if (m_dCurGainToCollect < 0)
        {
            Debug.LogError("m_dCurGainToCollect < 0");
            m_dCurGainToCollect = 0;
        }


        this.SetCurGainToCollect(m_dCurGainToCollect);
    }


    #endregion Module







    #region 赛道转生 

    //获取赛道转生对提升系数
    public float GetTrackPromote(int nRebuild = -1)
    {
        // Starts from DataManager's factor for this track and prestige count, then multiplies by
        // the science value when it exceeds 1; e.g. a factor of 2 and science of 1.5 give 3.
        float fPromote = 1f;
        //转生系数
        if (nRebuild < 0)
        {
            nRebuild = this.m_modelTrackInfo.GetRebuild();
        }
        fPromote = DataManager.GetInstance().GetTrackPromote(this.GetId(), nRebuild);

        //科技树赛道科技书
        float fSciencePromote = GetSciencePromote();
        // GetSciencePromote returns 1 plus two tree values, so it exceeds 1 only when some science
        // bonus applies.
        if (fSciencePromote > 1f)
        {
            fPromote *= fSciencePromote;
        }
        return fPromote;
    }

    #endregion

    #region 载具
    //设置当前赛道，某载具模型对应的view对象
    public void SetAutomobileModel2View(AutomobileInfo auto_info, Plane auto_view)
    {

        // Indexer assignment replaces any earlier view for the same model; Add would throw on a
        // duplicate key instead.
        m_dicAutomobileModel2View[auto_info] = auto_view;
    }

    //获取某载具数据对应的载具view对象
    public Plane GetAutomobileViewByInfo(AutomobileInfo auto_info)
    {

        Plane auto_view = null;
        // TryGetValue leaves the view null when the model has none; RemoveAutomobileView treats
        // that as an error.
        m_dicAutomobileModel2View.TryGetValue(auto_info, out auto_view);


        return auto_view;
    }

    public void RemoveAutomobileView(AutomobileInfo auto_info)
    {
        Plane plane = this.GetAutomobileViewByInfo(auto_info);

        if (plane == null)
        {

            Debug.LogError("GetAutomobileViewByInfo(auto_info) error! ");
            return;
        }


        RecyclePlane(plane);

    }


    //清除所有车
    public void ClearAllAutomobileView()
    {

        // The views are copied first because RecyclePlane removes dictionary entries, and removing
        // during the foreach would throw.
        lstTmpPlanes.Clear();
        foreach (var v in m_dicAutomobileModel2View)
        {
            lstTmpPlanes.Add(v.Value);
        }


        for (int i = 0; i < lstTmpPlanes.Count; ++i)
        {
            Plane car = lstTmpPlanes[i];
            RecyclePlane(car);
        }
    }

    //清空所有的view内容
    public void ClearAllViewContent()
    {
        // At present this clears the vehicle views only.
        this.ClearAllAutomobileView();
    }

    //回收car
    public void RecyclePlane(Plane plane)
    {
        //回收car对象
        plane.RecycleMe();

        //清除
        m_dicAutomobileModel2View.Remove(plane.GetModelAutomobileInfo());

        //资源管理器回收
        ResourceManager.s_Instance.DeletePlane(plane);


    }

    //添加载具
    public void AddAutomobile(AutomobileInfo auto_info, AddAutomobileSrcType add_type, bool bLoadData = false)
    {


        //获取空地
        Lot lot = Main.s_Instance.GetLotById(auto_info.GetPosIndex());


        // The model's position index must name an existing lot; otherwise no Plane is created and
        // no view is mapped.
        if (lot == null)
        {


            Debug.LogError("lot not found!");
            return;
        }


        // Taken from ResourceManager; RecyclePlane hands it back through DeletePlane.
        Plane plane = ResourceManager.s_Instance.NewPlane(); //查新对象
        plane.SetModelInfo(auto_info);


        int orderId = 0, nRebuildLevel = 0, nLevel = 0;
        // DataManager decodes the automobile id; order id and rebuild level are parsed too, but
        // only the level is applied to the plane.
        DataManager.s_Instance.ParseInfoFromAutomobileId(auto_info.GetId(), ref orderId, ref nRebuildLevel, ref nLevel);
        plane.SetLevel(nLevel);


        lot.SetPlane(plane, true);

        //反向设置
        auto_info.SetPosIndex(lot.GetId());


        //设置view
        SetAutomobileModel2View(auto_info, plane);


        // The status chooses the starting behaviour; any status not listed leaves the plane placed
        // on its lot with nothing further started.
        switch (auto_info.GetStatus())
        {
            case AutomobileStatus.Running: //立即跑
                {

                    //route point，会有初始加速
                    plane.BeginRun_RandomPos();




                    break;
                }

            case AutomobileStatus.Box: //待领取的宝箱
                {

                    // A box keeps the source type it was added with.
                    plane.SetAsBox(add_type);


                    break;
                }

            case AutomobileStatus.Idle:
                {
                    //变为待机待运行状态
                    plane.SetPlaneStatus(Main.ePlaneStatus.idle);


                    //如果不是读档数据
                    if (!bLoadData)
                    {
                        //开始weak转型
                        plane.SetBaseScaleParams(Def.eAutoBaseScaleType.recommend_buy);
                        // The recommend-buy scale animation plays only for new idle vehicles;
                        // vehicles restored with bLoadData true skip it. The model event handler
                        // always passes false.
                        plane.BeginScale();
                    }
                    



                    break;
                }

        }






    }


    #endregion




   


    #region Unity

    // Use this for initialization
    void Start()
    {

    }



    #endregion




    #region 行星，以及Part
    public Planet GetBoundPlanet()
    {
        // The planet is also the key for coin balances in DoPrestige and prestige checks.
        return m_BoundPlanet;
    }


    //设置绑定的行星
    public void SetBoundPlanet(Planet planet)
    {
        m_BoundPlanet = planet;
    }
    #endregion





    #region vice



    //是否解锁
    public bool IsUnlocked()
    {
        // The model stores a locked flag, so unlocked is its negation.
        return !m_modelTrackInfo.GetLockState();
    }

    //海底和天空两个赛道
    public bool IsOceanOrAir()
    {
        // Passes the index, not the id, to the scene manager.
        return JTDHSceneManager.GetInstance().IsOceanOrAir(this.GetIndex());
    }

    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int nId)
    {
        m_nId = nId;
    }

    //设置赛道索引
    public void SetIndex(int nIndex)
    {
        this.m_nIndex = nIndex;
    }

    //对应赛道value
    public int GetIndex()
    {
        return this.m_nIndex;
    }

 

    //解锁
    public void DoUnlock()
    {
        // Only clears the model flag; income begins with the next MainLoop, which is gated on
        // IsUnlocked.
        m_modelTrackInfo.SetLockState(false);

        

    }







    //清空员工
    public void ClearAllAdmins()
    {
        //刷新次数归0
        m_modelTrackInfo.SetWorkerBuyCount(0);

        //清空黑名单
        m_modelTrackInfo.RemoveWorkerHistory();


        LinkedList<WorkerInfo> worker_list = m_modelTrackInfo.GetWorkers();
        // Removes workers from the head until none are left, re-reading the list after each
        // removal. A false return from RemoveWorker breaks out, so the loop cannot keep retrying a
        // worker that stays at the head.
        while (worker_list.Count > 0)
        {

            LinkedListNode<WorkerInfo> node = worker_list.First;
            if (!m_modelTrackInfo.RemoveWorker(node.Value, WorkerSellType.Del)) //直接删除
            {
                break;
            }

            worker_list = m_modelTrackInfo.GetWorkers();
        }

        

    }


    #endregion




    #region 转生

    //执行转生
    public void DoPrestige()
    {
        // The price is for the next prestige count; e.g. with 2 prestiges done, the cost is
        // GetPrestigeCost(id, 3), paid from this planet's coins.
        int nPlanetId = this.GetBoundPlanet().GetId();
        //检查货币是否足够
        double dCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);


        int nRebuild = GetPrestigeTimes();
        nRebuild += 1; //经过转生后的次数
        double dPrestigeCost = DataManager.GetInstance().GetPrestigeCost(GetId(), nRebuild);
        // Too few coins shows a message box and returns before anything changes.
        if (dCoin < dPrestigeCost)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10012), NotificationCenter.eCallBackEventType.none, 1f);
            return;
        }
        dCoin -= dPrestigeCost;


        //扣钱
        AccountSystem.GetInstance().SetCoin(nPlanetId, dCoin);


        nRebuild = this.m_modelTrackInfo.GetRebuild();
        nRebuild += 1;

        // The count may not pass the table maximum for this track; going over it logs and returns
        // before the rebuild count is saved.
        if (nRebuild > DataManager.GetInstance().GetMaxPrestigeTimes(GetId()))
        {
            Debug.LogError(Configures.GetInfo(11006));
            return;
        }
        // The new count is saved before the resets, so UpdateTrackLevel's stats calls and later
        // GetTrackPromote calls already see the higher prestige.
        this.m_modelTrackInfo.SetRebuild(nRebuild);

        // After the message, the track is wiped in this order: workers, vehicles, buy counts,
        // energy locks, pending income, then level 0 forced through UpdateTrackLevel, which
        // SetLevel raises to 1; last, the UFO state is cleared.
        NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10040), NotificationCenter.eCallBackEventType.none, 1f);

        //员工清空
        ClearAllAdmins();

        //载具清空
        ClearAllAutomobiles();

        //购买次数清零
        ClearAllAutomobilesBuyCount();

        //清除锁定能量状态
        ResetEnergyLockStatus();


        //收益清空
        this.SetCurGainToCollect(0);


        //重置track level为0
        UpdateTrackLevel(0, true);


        //ufo恢复现场
        UfoAnimaitonController.GetInstance().ClearUfo();


        //刷新ui
        if (this == MapManager.GetInstance().GetCurDistrict())
        {
            // Only the district on screen re-enters its track, which refreshes its UI.
            MapManager.GetInstance().TriggerEvent_EnterTrack(GetId());
        }
    }

    #endregion

    #region 离在线

    public bool IsOffline()
    {
        return m_bOffline;
    }

    public void DoOffLine()
    {
        m_dtStartOfflineTime = Main.GetSystemTime();
        // Marks the start of an offline span; from here on CalculateCoinGain applies the offline
        // rate and CalculatePromote drops worker promotes.
        m_bOffline = true;
    }


    public DateTime GetStartOfflineTime()
    {
        return m_dtStartOfflineTime;
    }

    public void SetStartOfflineTime(DateTime dtTime)
    {
        m_dtStartOfflineTime = dtTime;
    }

    public double GetOfflineGain()
    {
        return m_dOfflineGain;
    }
    /// <summary>
    /// Clears the offline flag, optionally shows the offline panel with the pending amount and the
    /// elapsed seconds, then sets every mapped plane's last collect time to now.
    /// </summary>
    public void DoOnLine(bool bTriggerOfflinePanel, double dTimeElapse)
    {
        m_bOffline = false;




        double dCurGainToCollect = this.GetCurGainToCollect();



        //触发离线收益界面显示
        if (bTriggerOfflinePanel)
        {
            // The panel receives the whole pending amount, including coins banked before going
            // offline.
            OfflineManager.GetInstance().TriggerEventOfflineGain(dCurGainToCollect, dTimeElapse);

        }



        //载具已收益时间起始点设置为现在

        foreach (var eachPair in m_dicAutomobileModel2View)
        {
            Plane plane = eachPair.Value;
            plane.SetLastCollectCoinTime(Main.GetSystemTime());

        }

    }
    #endregion

    #region 基础CPS计算
    public void SetLastTime(DateTime dtTime)
    {
        // The time is kept on the model rather than in a field of this object.
        m_modelTrackInfo.SetLastOnlineTime(dtTime);
    }
    public DateTime GetLastTime()
    {
        return m_modelTrackInfo.GetLastOnlineTime();
    }

    public double GetCPS()
    {
        return m_dCPS;
    }

    public double GetOfflineCps()
    {
        // DataManager converts the current CPS into an offline CPS.
        return DataManager.GetInstance().GetOfflineCPS(GetCPS());
    }


    #endregion

    #region 关联逻辑

    //设置赛道当前等级      
    public void SetLevel(int nLevel)
    {
        // Levels below 1 become 1, so UpdateTrackLevel(0, true) ends at level 1.
        if (nLevel < 1) //最小1级
            nLevel = 1;



        m_modelTrackInfo.SetLv(nLevel);

        
    }

    //获取赛道当前的等级
    public int GetLevel()
    {
        return m_modelTrackInfo.GetLv();
    }

    //更新赛道等级
    public bool UpdateTrackLevel(int nLevel, bool bDirectly = false)
    {
        int nTrackLevel = this.GetLevel();

        int nRebuildLv = this.GetPrestigeTimes();
        int nTrackId = this.GetId();


        // Stats mission events: level 0 (a reset) or a real increase starts a mission for the new
        // level, reported as 1 when 0. An increase from a level above 0 first ends the old
        // mission; e.g. 3 to 4 ends 3 and starts 4, while a reset from 7 starts 1 without ending
        // 7.
        if (nLevel == 0 || nTrackLevel < nLevel)
        {
            //发出赛道等级提升事件
            if (nTrackLevel > 0 && nLevel > nTrackLevel)
            {
                Controllers.stats.TDEndMission(nTrackId, nRebuildLv, nTrackLevel);
            }

            int nNewLv = nLevel;
            if(nNewLv == 0)
            {
                nNewLv = 1;
            }
            Controllers.stats.TDStartMission(nTrackId, nRebuildLv, nNewLv);
        }



        // The cash bonus for reaching nLevel is paid whenever it is above the current level, even
        // when bDirectly is set; the stats reward is logged only for a positive bonus.
        if (nTrackLevel < nLevel) //升级时有奖励
        {
            

            //cash奖励
            AccountSystem.GetInstance().IncCash(DataManager.GetInstance().GetNewLevelCashBonus(GetId(), nLevel));

            int nNewLevelCashBonus = DataManager.GetInstance().GetNewLevelCashBonus(GetId(), nLevel);
            if(nNewLevelCashBonus > 0)
            {
                Controllers.stats.TDRewardCash(nNewLevelCashBonus, "NewLevel");
            }
            


        }

        // Without bDirectly, a level at or below the current one stops here and returns false;
        // bDirectly lets lower levels through, as the prestige reset needs.
        if (!bDirectly)
        {
            if (GetLevel() >= nLevel)
            {
                return false; //无需更新
            }
        }



        SetLevel(nLevel);


        // At level 1 (after SetLevel's clamp), the start belt and parking lots are reset before
        // they are rearranged.
        if (GetLevel() == 1)
        {
            //start belt重置
            StartBelt.GetInstance().Reset();

            //parking lot manager重置
            ParkingLotManager.GetInstance().Reset();
        }


        ReArrangeLotAndStartBelt();


        //刷新ui
        if (!bDirectly)
        {
            // The level-up event carries the previous level; direct sets skip it.
            MapManager.GetInstance().TriggerEvent_TrackLevelUp(GetId(), nTrackLevel);
        }


        // Drop settings depend on the level, so they are recalculated last.
        this.CalculateDropInfo();



        //View
        return true;

    }


    //按照等级重排灵车, 新建赛道时也要刷一次
    public void ReArrangeLotAndStartBelt()
    {

        // Acts on the shared ParkingLotManager and StartBelt instances, not on anything held by
        // this district.
        ParkingLotManager.GetInstance().ReArrangeLots(0);


        StartBelt.GetInstance().ReArrangeArrow(0);


    }

    #endregion

    //是否是当前赛道
    public bool IsCurTrack()
    {
        // Reference comparison with the district MapManager has as current.
        return this == MapManager.s_Instance.GetCurDistrict();
    }

    //掉落信息
    public int GetDropInterval()
    {
        return m_nDropInterval;
    }

    public int GetDropLevel()
    {
        return m_nDropLevel;
    }

    //计算掉落的信息
    public void CalculateDropInfo()
    {
        int nPlanetId = this.GetBoundPlanet().GetId();
        int nTrackId = this.GetId();
        int nTrackLevel = this.GetLevel();

        //查找具体的掉落信息
        string szKeyOfTable = nPlanetId + "_" + nTrackId + "_" + nTrackLevel;

        //当前赛道最高的获取车辆等级
        AutomobileCfg maxSrc = DataManager.s_Instance.GetAutomobileConfigure(GetBoundPlanet().GetId(), GetId(), GetLevel());


        // The drop level and interval come from the AutomobileCfg for this planet, track and
        // level; szKeyOfTable plays no part in the lookup.
        this.m_nDropLevel = maxSrc.drop;
        this.m_nDropInterval = maxSrc.dropTime;



        // After the drop data changes, TanGeChe refreshes its recommendation.
        TanGeChe.s_Instance.SmartRecommend();


    }



    #region Limits
    //设置最高产金币等级的购买限制 
    public void SetMaxCoinBuyLevel(int nLevel)
    {
        m_nMaxCoinBuyLevel = nLevel;
    }

    //最高等级限制
    public int GetMaxCoinBuyLevel()
    {
        return m_nMaxCoinBuyLevel;
    }

    #endregion


    public District GetMyPrevTrack()
    {
        District pPrev = null;
        // Walks the planet's track dictionary in enumeration order and returns the entry just
        // before this one; it returns null when this track comes first.
        foreach (var eachPair in m_BoundPlanet.GetTrackDic())
        {
            District track = eachPair.Value;

            if (track == this)
                break;

            pPrev = track;
        }

        return pPrev;
    }

    #region model view
    //设置赛道数据
    public void SetModelTrackInfo(TrackInfo modelTrackInfo)
    {
        m_modelTrackInfo = modelTrackInfo;

        //添加事件
        m_modelTrackInfo.AddAutomobileEvent += OnModelEvent_AddAutomobile;
        // Handlers are attached before LoadRecord, so from now on model add and remove events
        // create or recycle views and update workers.
        m_modelTrackInfo.RemovegAutomobileEvent += OnModelEvent_RemoveAutomobile;

        m_modelTrackInfo.AddWorkerEvent += OnModelEvent_AddWorker;
        m_modelTrackInfo.RemoveWorkerEvent += OnModelEvent_RemoveWorker;


        //数据加载
        LoadRecord();
    }

    //获取赛道数据
    public TrackInfo GetModelTrackInfo()
    {
        return m_modelTrackInfo;
    }



    //增加车辆&&创建view
    public void OnModelEvent_AddAutomobile(System.Object sender, System.EventArgs e)
    {
        // The cast expects the model to raise these events with TrackInfo.EventData.
        TrackInfo.EventData eve = (TrackInfo.EventData)e;

        //添加车辆
        this.AddAutomobile(eve.automobiel, eve.addType, false);
    }


    //删除车辆&&删除view
    public void OnModelEvent_RemoveAutomobile(System.Object sender, System.EventArgs e)
    {
        TrackInfo.EventData eve = (TrackInfo.EventData)e;

        //删除车辆 && 回收view
        this.RemoveAutomobileView(eve.automobiel);
    }


    //增加员工
    public void OnModelEvent_AddWorker(System.Object sender, System.EventArgs e)
    {
        TrackInfo.EventData eve = (TrackInfo.EventData)e;

        // Worker handling is passed to AdministratorManager together with this track's model.
        AdministratorManager.s_Instance.HandleEvent_AddWorker(GetModelTrackInfo(), eve.worker);
    }


    //删除员工
    public void OnModelEvent_RemoveWorker(System.Object sender, System.EventArgs e)
    {
        TrackInfo.EventData eve = (TrackInfo.EventData)e;
        AdministratorManager.s_Instance.HandleEvent_RemoveWorker(GetModelTrackInfo(), eve.worker, eve.sellType);

    }



    #endregion


    #region 载具购买

    //增加购买次数(里程碑
    public void AddBuyTimes(int nAutomobileId)
    {

        // Reads, increments and writes back the per-id buy count in the model; e.g. 4 becomes 5.
        int nAutomobileBuyCount = m_modelTrackInfo.GetAutomobileBuyCountWithId(nAutomobileId);
        nAutomobileBuyCount += 1;


        //buy succ
        m_modelTrackInfo.SetAutomobileBuyCountWithId(nAutomobileId, nAutomobileBuyCount);

        
    }



    //根据汽车Id获取购买次数
    public int GetVehicleBuyTimeById(int nAutomobileId)
    {

        return m_modelTrackInfo.GetAutomobileBuyCountWithId(nAutomobileId);
    }





    #endregion


    #region Turn over, restart

    //清空车辆
    public void ClearAllAutomobiles()
    {

        LinkedList<AutomobileInfo> automobiles = m_modelTrackInfo.GetAutomobiles();

        lstTmpAutoInfo.Clear();
        foreach (AutomobileInfo info in automobiles)
        {
            lstTmpAutoInfo.Add(info);
        }


        for (int i = 0; i < lstTmpAutoInfo.Count; ++i)
        {


            // Removal goes through the model, whose remove event, subscribed in SetModelTrackInfo,
            // recycles each view.
            GetModelTrackInfo().RemoveAutomobile(lstTmpAutoInfo[i]);
        }

    }

    //转生时清除购买次数
    public void ClearAllAutomobilesBuyCount()
    {

        //所有载具设置为0

        Dictionary<int, AutomobileCfg>.KeyCollection ks = Configures.automobile.Keys;



        // Resets every configured automobile id, not just the ones bought on this track.
        foreach (int eachId in ks)
        {

            m_modelTrackInfo.SetAutomobileBuyCountWithId(eachId, 0);

        }



    }

    //清除能量锁定状态
    public void ResetEnergyLockStatus()
    {
        Dictionary<int, EnergyLockInfo> infos = this.m_modelTrackInfo.GetEnergyLockInfos();
        foreach (var v in infos)
        {
            EnergyLockInfo eng = v.Value;

            // Each energy lock goes back to can_not_operate, with the ad cooldown off and the ad
            // use count at 0.
            eng.SetStatus(EnergyLockStatus.can_not_operate);
            eng.SetWatchAdsColdDown(false);
            eng.SetWatchAdsUseTims(0);
        }

    }
    #endregion




    #region 基础CPS计算



    public double CalculateBaseCPS()
    {
        // Reset before summing so repeated calls do not add up; e.g. running vehicles at 10 and 25
        // plus one idle vehicle give 35.
        m_dBaseCps = 0;

        //计算赛道内每辆车产出的钱总和
        LinkedList<AutomobileInfo> list = m_modelTrackInfo.GetAutomobiles();

        foreach (var v in list)
        {
            AutomobileInfo autoInfo = v;

            //待机状态不计算
            if (autoInfo.GetStatus() != AutomobileStatus.Running)
            {
                // Only Running vehicles earn; Idle and Box vehicles are skipped.
                continue;
            }


            //产钱周期折算为秒为单位
            m_dBaseCps += DataManager.GetInstance().GetBaseCps(autoInfo.GetId());

        }

        return m_dBaseCps;
    }

    public double GetBaseCps()
    {
        return m_dBaseCps;
    }
    public Dictionary<Def.ePromoteType, Def.sPromoteDetail> GetPromoteDetail()
    {
        return m_dicPromoteDetail;
    }

    //计算dps
    public double CalculateDPS(DateTime dtSpecificTime)
    {

        this.m_dCPS = 0;

    
        CalculateBaseCPS();



        
        // Promotes are reset and then refilled by CalculatePromote: coin starts at 1 and is
        // multiplied, speed starts at 0 and is summed.
        m_fRealtimeCoinPromote = 0;
        m_fRealtimeSpeedPromote = 0;

        m_dicPromoteDetail.Clear();
        CalculatePromote(dtSpecificTime, ref m_fRealtimeCoinPromote, ref m_fRealtimeSpeedPromote, ref m_dicPromoteDetail);

        // Both are clamped to at least 1: with no speed source the speed sum stays 0, which would
        // otherwise make the CPS zero.
        if (m_fRealtimeCoinPromote < 1)
        {
            m_fRealtimeCoinPromote = 1;
        }

        if (m_fRealtimeSpeedPromote < 1)
        {
            m_fRealtimeSpeedPromote = 1;
        }


        // E.g. a base of 100 with coin 2 and speed 1.5 gives 300 per second.
        this.m_dCPS = m_dBaseCps * this.GetRealtimeTotalPromote();






        return m_dCPS;
    }

    //获取实时速度加成
    public float GetRealtimeSpeedPromote()
    {
        return m_fRealtimeSpeedPromote;
    }

    public float GetRealtimeCoinPromote()
    {
        return m_fRealtimeCoinPromote;
    }

    public float GetRealtimeTotalPromote()
    {
        return m_fRealtimeCoinPromote * m_fRealtimeSpeedPromote;
    }

    //计算离线收益
    public double CalculateOfflineGain(DateTime dtStartTime, ref string szDescOfThisTrack)
    {



        lstTimeStamps.Clear();
        // Collects the ordered stamps at which this track's promotes change; the current time is
        // then added as a final stamp.
        MainController.GetInstance().SelectTimeStamps(ref lstTimeStamps, this);

        double dOfflineGain = 0;

        // A track that never recorded an online stamp earns nothing offline and keeps the
        // description string it was given.
        if (m_modelTrackInfo.GetLastOnlineTimestamp() == 0)
            return 0;


        //添加 离线留存挡板
        Main.GetSystemTime();


        // The description is rebuilt from scratch as a readable breakdown of every segment.
        szDescOfThisTrack = "";
        szDescOfThisTrack += "【赛道" + GetId() + "】\n";
        szDescOfThisTrack += "开始离线时刻:" + dtStartTime + "\n";



        //添加截止时间点
        Def.sTimeStamp stopStamp;
        stopStamp.dt = Main.GetSystemTime();
        stopStamp.desc = "";
        stopStamp.id = 0;
        stopStamp.type = Def.ePromoteType.none;
        MainController.GetInstance().InsertSortTimeStampToList(ref lstTimeStamps, stopStamp);


        //去掉多余部分
        for (int i = lstTimeStamps.Count - 1; i >= 0; i--)
        {
            Def.sTimeStamp elem = lstTimeStamps[i];

            // Drops stamps after now or before the offline start, so the segments cover only the
            // offline span.
            if (elem.dt > stopStamp.dt || elem.dt < dtStartTime)
            {
                lstTimeStamps.RemoveAt(i);
            }
        }



        //时间戳分成多个时间段
        for (int i = 0; i < lstTimeStamps.Count; ++i)
        {
            // Each segment ends at stamp i and starts at the previous stamp, or at dtStartTime for
            // the first; e.g. a start at 10:00 with stamps at 10:05 and 10:20 gives 300 and 900
            // seconds.
            double dElapse = 0;
            Def.sTimeStamp stamp1 = lstTimeStamps[i];


            

            szDescOfThisTrack += "{第" + (i + 1) + "段}\n";


            //时间有效  
            if (i == 0)
            {
                dElapse = (stamp1.dt - dtStartTime).TotalSeconds;
            }
            else
            {
                this.prev_time_stamp = lstTimeStamps[i - 1];
                dElapse = (stamp1.dt - this.prev_time_stamp.dt).TotalSeconds;
            }
            



            // Zero-length segments, such as duplicate stamps, add nothing and write only their
            // heading.
            if (dElapse > 0)
            {


                // DPS is evaluated at the segment's end stamp, so the promotes active at that
                // moment price the whole segment; this call also refills m_dicPromoteDetail and
                // the realtime promotes read below.
                double dRealtimeDps = this.CalculateDPS(stamp1.dt);



                // The gain is DataManager's offline CPS times the segment's seconds.
                double dGain = DataManager.GetInstance().GetOfflineCPS(dRealtimeDps) * dElapse;


                

                if (dGain > 0)
                {

                    dOfflineGain += dGain; //累加收益


                    if (i == 0)
                    {
                        szDescOfThisTrack += "本段时间区间：" + dtStartTime + " ~ " + stamp1.dt + "\n";
                    }
                    else
                    {
                        szDescOfThisTrack += "本段时间区间：" + this.prev_time_stamp.dt + " ~ " + stamp1.dt + "\n";
                    }


                    foreach (var eachPair in m_dicPromoteDetail)
                    {

                        //更加详细id名称
                        switch (eachPair.Key)
                        {
                            case Def.ePromoteType.item_coin:
                                {

                                    szDescOfThisTrack += "<道具·金币加成>x" + eachPair.Value.fPromote + "\n";

                                    // Item ids are '|'-separated; ids that fail to parse, are
                                    // missing from Configures.item, or have a different item type
                                    // are not listed.
                                    string[] szAry = eachPair.Value.szIdList.Split('|');
                                    for (int i2 = 0; i2 < szAry.Length; ++i2)
                                    {
                                        int nItemId = 0;
                                        if (int.TryParse(szAry[i2], out nItemId))
                                        {

                                            ItemCfg itemCfg = null;
                                            if (Configures.item.TryGetValue(nItemId, out itemCfg))
                                            {

                                                if (itemCfg.type == 4) //coin
                                                {
                                                    szDescOfThisTrack += "\t*" + itemCfg.name + "\n";
                                                }
                                            }
                                        }


                                    }


                                }

                                break;

                            case Def.ePromoteType.item_speed:
                                {
                                    szDescOfThisTrack += "<道具·载具加速>x" + eachPair.Value.fPromote + "\n";


                                    string[] szAry = eachPair.Value.szIdList.Split('|');
                                    for (int i2 = 0; i2 < szAry.Length; ++i2)
                                    {
                                        int nItemId = 0;
                                        if (int.TryParse(szAry[i2], out nItemId))
                                        {

                                            ItemCfg itemCfg = null;
                                            if (Configures.item.TryGetValue(nItemId, out itemCfg))
                                            {

                                                if (itemCfg.type == 6) //speed道具
                                                {
                                                    szDescOfThisTrack += "\t*" + itemCfg.name + "\n";
                                                }
                                            }
                                        }


                                    }




                                }

                                break;

                            case Def.ePromoteType.ads:
                                szDescOfThisTrack += "<广告提升>x" + eachPair.Value.fPromote + "\n";
                                break;

                            case Def.ePromoteType.science:
                                szDescOfThisTrack += "<科技树提升>x" + eachPair.Value.fPromote + "\n";
                                break;

                            case Def.ePromoteType.track:
                                szDescOfThisTrack += "<赛道提升>x" + eachPair.Value.fPromote + "\n";
                                break;

                        }




                        szDescOfThisTrack += "------------------------------------\n";

                    }





                    // The realtime promotes were clamped to at least 1 in CalculateDPS, so a
                    // product of 1 means no bonus in this segment.
                    float fTotalProme = 0;

                    float fCoinPromote = GetRealtimeCoinPromote();
                    float fSpeedPromote = GetRealtimeSpeedPromote();

                    fTotalProme = fCoinPromote * fSpeedPromote;

                    if (fTotalProme > 1) {
                        szDescOfThisTrack += "这一段总加成倍数:x" + fTotalProme;
                        szDescOfThisTrack += "\n\n";
                    }
                    else {
                        szDescOfThisTrack += "这一段无加成\n\n";
                    }





                    // Recomputed only for the text; these values use the realtime offline rate and
                    // do not feed dOfflineGain.
                    double dBaseCps = this.CalculateBaseCPS();
                    double dRealTimeCps = dBaseCps * fTotalProme;

                    double dRealTimeOfflineCps = dRealTimeCps * DataManager.GetInstance().GetRealTimeOfflineRate();



                    szDescOfThisTrack += "本段持续时间：" + GalsaRelMath.FormatTime((int)dElapse, false) + "(" + dElapse.ToString("0") + "秒)\n";
                    szDescOfThisTrack += "基础CPS:" + GalsaRelMath.GetFormatMoney(dBaseCps, true) + "/秒\n";
                    szDescOfThisTrack += "加成后的实时CPS=" + GalsaRelMath.GetFormatMoney(dRealTimeCps, true) + "/秒, 离线倍率：" + DataManager.GetInstance().GetRealTimeOfflineRate() + "，离线CPS=" + GalsaRelMath.GetFormatMoney(dRealTimeOfflineCps, true) + "/秒\n";
                    szDescOfThisTrack += "这一段收益：" + GalsaRelMath.GetFormatMoney(dGain, true) + "\n";



                    szDescOfThisTrack += "===============================" + "\n";


                    
                }




            }







        }

        szDescOfThisTrack += "本赛道这一波离线收益：" + GalsaRelMath.GetFormatMoney(dOfflineGain, true) + "\n\n";
        szDescOfThisTrack += "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@" + "\n";



        // Returns the total; m_dCPS, m_dBaseCps and the promote fields are left at the last
        // segment's values.
        return dOfflineGain;

    }
    #endregion

    #region 检测折扣
    //折扣
    public float GetDiscount()
    {
        //先算完总加成痛
        this.m_fTotalDiscount = 1f;
        // Both totals restart at 1 on every call, so HasDiscount and GetShortTermDiscount reflect
        // the worker state at the time of the call.
        this.m_fShortTermTotalDiscount = 1f;


        //制冷型员工
        float fCoolSpeder = this.GetAdminDiscount();
        // GetAdminDiscount returns 1 when no discount worker is casting; e.g. effectVal 20 with no
        // science upgrade yields 0.2, which becomes the total.
        if (fCoolSpeder > 0)
        {
            this.m_fTotalDiscount *= fCoolSpeder;
            this.m_fShortTermTotalDiscount *= fCoolSpeder;
        }

        return this.m_fTotalDiscount;
    }

    //是否存在折扣
    public bool HasDiscount()
    {
        // Also refreshes the short-term discount as a side effect.
        return GetDiscount() < 1;
    }
    public float GetShortTermDiscount()
    {
        return this.m_fShortTermTotalDiscount;
    }

    public float GetShortTermCoinPromote()
    {
        return this.m_fShortTermCoinPromote;
    }

    public float GetShortTermSpeedPromote()
    {
        return this.m_fShortTermSpeedPromote;
    }

    #endregion
    #region 检测加成


    



    /// <summary>
    /// Records one active buff with its seconds left; CalculatePromote clears the list first.
    /// </summary>
    public void AddPromoteBuffDetail(Def.ePromoteType eType, float fPromote, double dLeftTime)
    {
        Def.PromoteBuffDetail detail;
        detail.eType = eType;
        detail.fPromote = fPromote;
        detail.dLeftTime = dLeftTime;


        m_lstPromoteBuffDetail.Add(detail);

    }


    //清空加成详细
    public void ClearPromoteBuffDetail()
    {
        m_lstPromoteBuffDetail.Clear();
    }

    public List<Def.PromoteBuffDetail> GetPromoteBuffDetail()
    {
        return m_lstPromoteBuffDetail;
    }



    /// <summary>
    /// Combines the promote sources at dtSpecificTime. A source counts only when it exceeds 1, and
    /// it is then recorded in dicDetail by type. Coin factors multiply from 1, speed factors add
    /// from 0. E.g. item coin 2, track 1.5, ads 2 and item speed 1.5 give coin 6 and speed 1.5.
    /// </summary>
    public void CalculatePromote(DateTime dtSpecificTime, ref float fTotalCoinPromote, ref float fTotalSpeedPromote, ref Dictionary<Def.ePromoteType, Def.sPromoteDetail> dicDetail)
    {

        //清空
        m_lstPromoteBuffDetail.Clear();


        fTotalCoinPromote = 1.0f;
        fTotalSpeedPromote = 0;


        this.m_fShortTermCoinPromote = 1.0f;
        this.m_fShortTermSpeedPromote = 0f;


        float fItemCoinPromote = 0f,
              fItemSpeedPromote = 0f;
        Def.sPromoteDetail detail;
        detail.fPromote = 0;
        detail.szIdList = "";
        // szIdList receives the active item ids, which CalculateOfflineGain later splits on '|'.
        ItemSystem.GetInstance().GetItemPromote(dtSpecificTime, ref fItemCoinPromote, ref fItemSpeedPromote, ref detail.szIdList, this);
        if(fItemCoinPromote > 1f)
        {
            fTotalCoinPromote *= fItemCoinPromote;


            this.m_fShortTermCoinPromote *= fItemCoinPromote;


            detail.fPromote = fItemCoinPromote;
            dicDetail[Def.ePromoteType.item_coin] = detail;
        }


        if(fItemSpeedPromote > 1f)
        {
            fTotalSpeedPromote += fItemSpeedPromote;

            this.m_fShortTermSpeedPromote += fItemSpeedPromote;

            detail.fPromote = fItemSpeedPromote;
            // The detail struct is reused, so item_speed keeps the same item id list as item_coin.
            dicDetail[Def.ePromoteType.item_speed] = detail;
        }

        // Worker promotes apply only while online, so offline segments never include them.
        if (!IsOffline())
        {
            //只有在线才会有工作人员加成
            float fAdminCoinPromote = 0,
                  fAdminSpeedPromote = 0;

            this.GetAdminPromote(dtSpecificTime, ref fAdminCoinPromote, ref fAdminSpeedPromote, this);
            if (fAdminCoinPromote > 1f)
            {
                fTotalCoinPromote *= fAdminCoinPromote;


                this.m_fShortTermCoinPromote *= fAdminCoinPromote;

                detail.fPromote = fAdminCoinPromote;
                // The item id list is cleared, since worker entries have no ids.
                detail.szIdList = "";
                dicDetail[Def.ePromoteType.admin_coin] = detail;
            }

            if (fAdminSpeedPromote > 1f)
            {
                fTotalSpeedPromote += fAdminSpeedPromote;

                this.m_fShortTermSpeedPromote += fAdminSpeedPromote;

                detail.fPromote = fAdminSpeedPromote;
                detail.szIdList = "";
                dicDetail[Def.ePromoteType.admin_speed] = detail;
            }
        }


        // The prestige and science factor raises only the total coin promote, not the short-term
        // one.
        float fTrackPromote = this.GetTrackPromote(-1);
        if (fTrackPromote > 1f)
        {
            fTotalCoinPromote *= fTrackPromote;

            detail.fPromote = fTrackPromote;
            detail.szIdList = "";
            dicDetail[Def.ePromoteType.track] = detail;
        }

        //可能有广告时间影响
        float fAdsPromote = GetAdsPromote(dtSpecificTime, this);
        if (fAdsPromote > 1)
        {
            fTotalCoinPromote *= fAdsPromote;

            this.m_fShortTermCoinPromote *= fAdsPromote;

            detail.fPromote = fAdsPromote;
            detail.szIdList = "";
            dicDetail[Def.ePromoteType.ads] = detail;
        }





    }






    //科技树赛道加成
    public float GetSciencePromote()
    {

        int nTrackId = this.GetId();
        // Returns 1 plus the track-specific value and the all-tracks (-1) value; e.g. 0.1 and 0.05
        // give 1.15.
        float fTrackPromote = ScienceTree.s_Instance.GetValue((int)1, SkillPointType.TrackCoinAdd, nTrackId);


        float fPublicPromote = ScienceTree.GetInstance().GetValue((int)1, SkillPointType.TrackCoinAdd, -1);


        return 1f + fTrackPromote + fPublicPromote;
    }
    #endregion



    #region 检测员工加成相关

    //员工加成   
    public void GetAdminPromote(DateTime dtSpecificTime, ref float fCoinPromote, ref float fSpeedPromote, District track)
    {
        // Only the first worker marked as in use counts, and only while Casting and before its
        // status end time.
        WorkerInfo worker_info = GetCurUsingWorker();

        if (worker_info != null)
        {
            if (worker_info.GetStatus() != WorkStatus.Casting)
            {
                return; //无效时刻
            }



            // Measured from dtSpecificTime, so for a past offline stamp this is the time that was
            // left at that moment.
            double dLeftTime = (worker_info.GetStatusEndTime() - dtSpecificTime).TotalSeconds;
            if (dLeftTime < 0)
                return;

            WorkerCfg cfg = Configures.worker[worker_info.GetId()];
            if (cfg.effectType == WorkerType.CoinAdd)
            {
                // A coin worker sets only the coin factor and an accelerate worker only the speed
                // factor; the other ref keeps the caller's value of 0.
                fCoinPromote = GetRealTimePromote(ref cfg);

                track.AddPromoteBuffDetail(Def.ePromoteType.admin_coin, fCoinPromote, dLeftTime);
            }
            else if (cfg.effectType == WorkerType.AutomobileAccelerate)
            {
                fSpeedPromote = GetRealTimeSpeedPromote(ref cfg);

                track.AddPromoteBuffDetail(Def.ePromoteType.admin_speed, fSpeedPromote, dLeftTime);
            }


            
        }

    }

    //根据员工等级产出 期间的加成(速度+金币)
    public float GetRealTimePromote(ref WorkerCfg cfg)
    {
        // E.g. effectVal 0.5 with a science upgrade of 0.2 gives 1.5 × 1.2 = 1.8.
        float fCoinPromote = 1 + cfg.effectVal;

        float fUpgraded = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectAdd, 2);


        return fCoinPromote * (1 + fUpgraded);
    }



    //根据员工等级产出 期间的加成(速度+金币)
    public float GetRealTimeSpeedPromote(ref WorkerCfg cfg)
    {
        // Same formula as the coin version, with a different ScienceTree key.
        float fSpeedPromote = 1 + cfg.effectVal;


        float fUpgraded = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectAdd, 1);


        return fSpeedPromote * (1 + fUpgraded);
    }



    //实时员工速度加成
    public float GetSpeedPromote()
    {
        // Unlike GetAdminPromote, this ignores the status end time, and it returns 1 when no
        // accelerate worker is casting.
        WorkerInfo worker_info = GetCurUsingWorker();

        if (worker_info != null)
        {
            if (worker_info.GetStatus() != WorkStatus.Casting)
            {
                return 1; //无效时刻
            }

            



            //根据时刻，获取员工信息
            WorkerCfg cfg = Configures.worker[worker_info.GetId()];

            if (cfg.effectType == WorkerType.AutomobileAccelerate)
            {

                return GetRealTimeSpeedPromote(ref cfg);

            }


        }



        return 1;
    }


    //获取实时的正在工作的员工信息
    public WorkerInfo GetCurUsingWorker()
    {

        // The first worker in list order whose using flag is set, or null if none is.
        LinkedList<WorkerInfo> workers = GetWorkerList();
        foreach (var v in workers)
        {
            if (v.GetUsing())
            {

                return v;
            }

        }

        return null;
    }

    //根据时间点获取实时折扣
    public float GetRealTimeDiscount(ref WorkerCfg cfg)
    {
        // effectVal is treated as a percent here; e.g. 20 gives 0.2 before the science upgrade.
        float fDiscount = cfg.effectVal / 100;

        float fUpgraded = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectAdd, 4);

        return fDiscount * (1 + fUpgraded);

    }

    //折扣效果
    public float GetAdminDiscount()
    {
        // Returns 1 (no discount) unless the worker in use is casting and is a Discount worker.
        WorkerInfo worker_info = GetCurUsingWorker();

        if (worker_info != null)
        {
            if (worker_info.GetStatus() != WorkStatus.Casting)
            {
                return 1; //无效时刻
            }

            
            
            //根据时刻，获取员工信息


            WorkerCfg cfg = Configures.worker[worker_info.GetId()];

            if (cfg.effectType == WorkerType.Discount)
            {
                return GetRealTimeDiscount(ref cfg);
            }







        }

        return 1;
    }



    //获取员工数据
    public LinkedList<WorkerInfo> GetWorkerList()
    {
        return GetModelTrackInfo().GetWorkers();
    }
    #endregion

    #region 转生相关
    //获取转生次数
    public int GetPrestigeTimes()
    {
        return this.m_modelTrackInfo.GetRebuild();
    }

    public bool GetIsCanPrestige(ref int nCode)
    {
        // nCode explains the result: 1 when the next prestige count passes the maximum, 2 when the
        // planet's coins are below the cost, 0 when prestige is allowed. The maximum is checked
        // before the cost.
        nCode = 0;

        int nTrackId = this.GetId();
        // Looks itself up again through MapManager by id and reads that district's values.
        District track = MapManager.GetInstance().GetTrackById(nTrackId);
        int nPlanetId = track.GetBoundPlanet().GetId();

        int nRebuild = track.GetPrestigeTimes() + 1; //经过转生后的次数
        if(nRebuild > DataManager.GetInstance().GetMaxPrestigeTimes(nTrackId))
        {
            nCode = 1;
            return false;
        }


        double dPrestigeCost = DataManager.GetInstance().GetPrestigeCost(nTrackId, nRebuild);
        if(AccountSystem.GetInstance().GetCoin(nPlanetId) < dPrestigeCost)
        {
            nCode = 2;
            return false;
        }

        nCode = 0;
        return true;



    }

    public bool GetIsMaxPrestigeTimes()
    {
        int nTrackId = this.GetId();
        District track = MapManager.GetInstance().GetTrackById(nTrackId);
        int nPlanetId = track.GetBoundPlanet().GetId();

        // True when the next prestige count would exceed the table maximum for this track.
        int nRebuild = track.GetPrestigeTimes() + 1; //经过转生后的次数
        if (nRebuild > DataManager.GetInstance().GetMaxPrestigeTimes(nTrackId))
        {
            return true;
        }

        return false;
    }

    public double GetPrestigeCost()
    {
        int nTrackId = this.GetId();
        District track = MapManager.GetInstance().GetTrackById(nTrackId);
        int nPlanetId = track.GetBoundPlanet().GetId();
        int nRebuild = track.GetPrestigeTimes() + 1; //经过转生后的次数
        // Price of the next prestige, from the current count plus 1.
        return DataManager.GetInstance().GetPrestigeCost(nTrackId, nRebuild);
    }


    #endregion

    //获取当前赛道正在运行的车子数目
    public int GetCurRunningAutoNum()
    {
        int nNum = 0;

        var auto_values = m_modelTrackInfo.GetAutomobiles();

        foreach (var m in auto_values)
        {
            // Counts only Running vehicles, matching the ones CalculateBaseCPS sums.
            if (m.GetStatus() == AutomobileStatus.Running)
            {
                nNum++;
            }
        }

        return nNum;
    }



    #region 广告相关
    public long GetAdsStartTimeStamp()
    {
        return m_modelTrackInfo.GetAdsStartTimeStamp();
    }

    public bool IsAdsEndTimeValid()
    {
        // An end stamp of 1 or less counts as unset.
        return GetAdsEndTimeStamp() > 1;

    }
    public long GetAdsEndTimeStamp()
    {
        return m_modelTrackInfo.GetAdsEndTimeStamp();
    }
    public DateTime GetAdsEndTime()
    {
        return m_modelTrackInfo.GetAdsEndTime();
    }

    public double GetAdsLeftTime()
    {
        return m_dAdsLeftTime;
    }

    //处理广告加成
    public void ProcessAdsPromote()
    {
        // The first use starts a window of one effect duration. Later uses push the stored end
        // back by one duration, capped at nAdsTimeMax seconds from now; e.g. effect 1800, cap 7200
        // and 6000 seconds left give 7800, which is cut to now plus 7200.
        float fAdsEffectOnceTime = AdsManager.GetInstance().GetAdsEffectTime();
        int nAdsTimeMax = AdsManager.GetInstance().GetAdsTimeMax();

        // A start stamp of 0 means no ad is active, either never started or reset by AdsLoop after
        // expiry.
        if (GetAdsStartTimeStamp() == 0) //第一次
        {
            m_modelTrackInfo.SetAdsStartTime(Main.GetSystemTime());
            m_modelTrackInfo.SetAdsEndTime(Main.GetSystemTime().AddSeconds(fAdsEffectOnceTime));
        }
        else
        {
            DateTime dtStartTimeStamp = m_modelTrackInfo.GetAdsStartTime();
            DateTime dtEndTimeStamp = m_modelTrackInfo.GetAdsEndTime();
            dtEndTimeStamp = dtEndTimeStamp.AddSeconds(fAdsEffectOnceTime); //结束时刻延时

            if ((dtEndTimeStamp - Main.GetSystemTime()).TotalSeconds > nAdsTimeMax)
            {
                m_modelTrackInfo.SetAdsEndTime(Main.GetSystemTime().AddSeconds(nAdsTimeMax));
            }
            else
            {
                m_modelTrackInfo.SetAdsEndTime(dtEndTimeStamp);
            }
        }
    }

    //计算广告剩余时间
    public void AdsLoop()
    {
        if(m_modelTrackInfo.GetAdsStartTimeStamp() == 0)
        {
            return;
        }

        //ui显示剩余时间

        m_dAdsLeftTime = (m_modelTrackInfo.GetAdsEndTime() - Main.GetSystemTime()).TotalSeconds;

        // On expiry the start stamp is reset to 0, which makes HasAdsEffect false and lets the
        // next ProcessAdsPromote start a fresh window.
        if (m_dAdsLeftTime <= 0)
        {
            m_modelTrackInfo.SetAdsStartTimeStamp(0);
        }
          
        
    }

    //获取广告增益
    public float GetAdsPromote(DateTime dtSpecificTime, District track)
    {
        // Returns 0 with no ad, or when the ad ended before dtSpecificTime; CalculatePromote
        // ignores values that are not above 1.
        float fPromote = 0;
        if (HasAdsEffect() == false)
        {
            return fPromote;
        }

        if (GetAdsEndTime() < dtSpecificTime)
        {
            return fPromote;
        }

        //获取广告时间区间的加成
        fPromote = AdsManager.GetInstance().GetAdsPromote();

        // The time left is measured from now, not from dtSpecificTime.
        double dLeftTime = (GetAdsEndTime() - Main.GetSystemTime()).TotalSeconds;

        track.AddPromoteBuffDetail(Def.ePromoteType.ads, fPromote, dLeftTime);



        return fPromote;
    }






    //是否有广告
    public bool HasAdsEffect()
    {
        // Driven by the start stamp, which AdsLoop sets back to 0 once the end time has passed.
        return m_modelTrackInfo.GetAdsStartTimeStamp() > 0;
    }


    #endregion



    public bool IsTheFirstTrackOfGame()
    {
        List<int> lstIds = null;
        // The first key in Configures.track enumeration order counts as the first track; an empty
        // table makes lstIds[0] throw ArgumentOutOfRangeException.
        lstIds = Configures.track.Keys.ToList();
        int nFirstTrackId = lstIds[0];


        return this.GetId() == nFirstTrackId;
    }



    #region 宝箱
    //增加宝箱
    public void AddBox(AddAutomobileSrcType type, int nId)
    {
        //需要先加入到缓存，通知到所有UI成功之后才从缓存移除
        //添加一条记录
        this.m_modelTrackInfo.InsertBox(type, nId, 1);
    }

    //将要投放的box，排序之后
    public List<RewardBoxInfo> GetBoxesToDrop()
    {
        // The model returns the pending boxes already sorted for dropping.
        return this.m_modelTrackInfo.GetSortedBoxs();
    }

    //移除
    public void RemoveBox(RewardBoxInfo box_info)
    {
        // Deletes the box record from the model.
        this.m_modelTrackInfo.RemoveBox(box_info);
    }
    #endregion
}
