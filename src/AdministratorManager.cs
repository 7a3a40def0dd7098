/*
 * Runs the hire, sell and skill cycle of the workers on the current district. Purchases pick a
 * worker id from three sources: a scripted opening list, a weighted pool, or a forced orange draw
 * once recent purchase history lacks orange. Each worker steps Idle → Casting → Colddown → Idle.
 * MainLoop calls ProcessWorker for every worker, which compares the stored end time with
 * Main.GetSystemTime, and CastSkill and EndSkill set new times scaled by science tree values.
 * CoinTimeAdd workers pay coins on cast, at skill end and on every fifth processing pass while
 * casting. Awake sets the singleton and Start builds the weight pool and type array that purchases
 * need.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AdministratorManager : MonoBehaviour
{
    private District m_Track;
    private LinkedList<WorkerInfo> m_lstAdmins;     // 主管列表

    public Sprite[] m_arySkillIcons;      // 技能图标s

    public delegate void delegateOnBuyAdminSucceed(WorkerInfo worker);
    public delegate void delegateOnSellSucceed(WorkerInfo worker);
    public delegate void delegateOnCastSkill(WorkerInfo worker);
    public delegate void delegateOnSkillEnd(WorkerInfo worker);
    public delegate void delegateOnColdDownBegin(WorkerInfo worker);
    public delegate void delegateOnColdDownEnd(WorkerInfo worker);
    public delegate void delegateOnUse(WorkerInfo worker);
    /// <summary>
    /// bNotUpdateList is passed on unchanged from Quit; Use passes true when it moves the previous
    /// worker off the post.
    /// </summary>
    public delegate void delegateOnDismiss(WorkerInfo worker, bool bNotUpdateList = false);
    public delegate void delegateOnCounting(WorkerInfo worker, double dLeftTime);
    public delegate void delegateOnIntervalGain();

    public BaseScale _basescaleCPosCoinIcon;

    public Vector3 m_vecCoinFlyStartPos;            // 金币动画的起始位置
    public Vector3 m_vecCoinFlyMiddlePos_Left;      // 金币动画弯曲部分的位置(左侧)
    public Vector3 m_vecCoinFlyMiddlePos_Right;     // 金币动画弯曲部分的位置(右侧)
    public Vector3 m_vecCoinFlyEndPos;              // 金币动画的终点位置

    public static AdministratorManager s_Instance;

    public Vector3 m_vecTiaoZiPos;      // 飘数字位置
    public Vector3 m_vecInitAndMaxScale;      // 飘数字震动最大值
    public Color m_colorUsing;      // 用时的颜色
    public Color m_colorNotUsing;   // 不使用的时候的颜色
    public Sprite[] m_aryAvatar;    // 种类和品质的所有Avatar
    public Sprite[] m_aryAvatar_Small;    // 种类和品质的所有Avatar 小的
    public Sprite m_sprNotUsingBg;  // 不使用状态下的bg
    public Sprite m_sprUsingBg;  // 使用状态下的bg
    public GameObject m_preAdmin;   // 用于加载的pre
    private int m_nMaxBuyNum; //每天可以购买的次数上限

    public int MAX_QUALITY_LEVEL = 3;   // 品质最大等级

    public float m_fSkillGainInterval = 5f; //为了实现：当使用【瞬时金币收入类主管】时即刻获得大量金币，而后每5秒再短暂地获得小额金币收入

    public struct sAdminConfig  // 主管配置数据
    {
        public int nId;
        public string szName;
        public string szQuality;
        public int nQuality;
        public string szDesc;
        public eAdminFuncType eType;    // 功能类型
        public double fValue;   // 功能的具体值
        public int nDuration;   // 作用时间(秒)
        public int nColddown;   // 冷却时间(秒)
        public int nProbabilityWeight;  // 开出的概率权重
    }
    private Dictionary<int, sAdminConfig> m_dicAdminConfig = new Dictionary<int, sAdminConfig>();
    /// <summary>
    /// Each config id appears here as many times as its weight, so a uniform index pick gives each
    /// id a chance of weight over total. Example: id 1 with weight 3 and id 2 with weight 1 give
    /// [1,1,1,2], so id 1 comes up 75% of the time.
    /// </summary>
    private List<int> m_lstProbabilityPool = new List<int>();
    /// <summary>
    /// Scratch map reused by DirectlyBuyColor and cleared on each call; only the keys matter, and
    /// the value is always 1.
    /// </summary>
    private Dictionary<WorkerType, int> m_dicCurOwnedTypeOfColor = new Dictionary<WorkerType, int>();
    private List<WorkerType> m_lstTypesNotHavingSpecifiedColor = new List<WorkerType>();

    public enum eAdminFuncType
    {
        automobile_accelerate,      // 提速狗
        coin_raise,                 // 提升金币获取量
        gain_immediately,           // 立刻获取金币
        reduce_automobile_price,    // 降低买车价格

    }

    public enum eUisngAdminStatus
    {
        idle,       // 空闲
        casting,    // 施法中
        colddown, // 冷却中
    }

    /// <summary>
    /// Out target of TryGetValue in GetAdminConfig, kept as a field so every lookup writes the same
    /// storage.
    /// </summary>
    private sAdminConfig tempAdminConfig;
    /// <summary>
    /// Every WorkerType enum value, filled in Start; forced color draws pick their type from this
    /// set or from a subset of it.
    /// </summary>
    private WorkerType[] m_aryAllWorkerType;

    public CFrameAnimationEffect _effectCastingSkill;

    /// <summary>
    /// A single counter shared by every worker, not one per worker; ProcessWorker_CoinTimeAdd adds
    /// 1 per call and DoImmediateCoinGain resets it.
    /// </summary>
    private float m_fCoinTimeAddTimeElapse = 0f;
    public const float COIN_TIME_ADD_INTERVAL = 5;
    private int nTestCount;
    void Awake()
    {
        // Set in Awake so that other components can reach the instance from their own Start.
        s_Instance = this;
    }
    public static AdministratorManager GetInstance()
    {
        return s_Instance;
    }
    void Start()
    {
        // Reads Configures.worker, so worker configs must be loaded before this Start runs; an
        // empty pool would leave CommonRandom nothing to pick.
        GenerateWeightList();
        m_aryAllWorkerType = (WorkerType[])System.Enum.GetValues(typeof(WorkerType));
    }
    public void MainLoop()
    {
        // Only workers of the current district advance here, so workers on other districts keep
        // their status until that district is current again.
        var list = MapManager.GetInstance().GetCurDistrict().GetWorkerList();
        foreach (WorkerInfo worker in list)
        {
            ProcessWorker(worker);
        }
    }

    /// <summary>
    /// Returns the first worker flagged as in use, or null when none is.
    /// </summary>
    public WorkerInfo GetCurUsingWorker()
    {
        var list = MapManager.GetInstance().GetCurDistrict().GetWorkerList();
        foreach (WorkerInfo worker in list)
        {
            if (worker.GetUsing())
            {
                return worker;
            }
        }
        return null;
    }

    /// <summary>
    /// Payout fires on every fifth call: the counter goes 1,2,3,4 (return), then 5 resets it and
    /// pays. With two casting workers the counter rises by 2 per MainLoop pass, so payouts come
    /// sooner.
    /// </summary>
    public void ProcessWorker_CoinTimeAdd(WorkerInfo worker)
    {
        m_fCoinTimeAddTimeElapse += 1;
        if (m_fCoinTimeAddTimeElapse < COIN_TIME_ADD_INTERVAL) 
        {
            return;
        }

        m_fCoinTimeAddTimeElapse = 0;
        DoImmediateCoinGain(worker);
    }
    /// <summary>
    /// Pays CPS × effectVal × COIN_TIME_ADD_INTERVAL × (1 + science bonus); other worker types
    /// return at once. Example: CPS 100, effectVal 2 and bonus 0.5 give 100×2×5 = 1000, then ×1.5 =
    /// 1500 coins.
    /// </summary>
    public void DoImmediateCoinGain(WorkerInfo worker)
    {
        WorkerCfg scfg = Configures.worker[worker.GetId()];
        if (scfg.effectType != WorkerType.CoinTimeAdd)
        {
            return ;
        }

        double dGainPerSecCoin = MapManager.s_Instance.GetCurDistrict().GetCPS();
        double dGainPerRound = dGainPerSecCoin * scfg.effectVal * COIN_TIME_ADD_INTERVAL;
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectAdd, 3);
        dGainPerRound *= (1 + _skillAdsPromote);

        // The coroutine is started by its string name, so renaming Delay_CollectGain breaks the
        // payout; the event below fires before the coins land.
        StartCoroutine("Delay_CollectGain", dGainPerRound);

        // show tip
        if (eventOnIntervalGain != null)
        {
            eventOnIntervalGain.Invoke();
        }

        // Reset here as well, so a payout at cast or skill end restarts the five-call cycle.
        m_fCoinTimeAddTimeElapse = 0;
    }

    /// <summary>
    /// Writes effectVal / effectDuration into fInitPromote and returns effectVal × (1 + science
    /// bonus), the same factor DoImmediateCoinGain uses; cfg is not changed.
    /// </summary>
    public float GetRealTimeImmediateGainPromote(ref WorkerCfg cfg, ref float fInitPromote)
    {
        fInitPromote = cfg.effectVal / cfg.effectDuration;
        float fVal = cfg.effectVal;
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectAdd, 3);
        return fVal * (1 + _skillAdsPromote);
    }

    System.Collections.IEnumerator Delay_CollectGain(double dGainPerRound)
    {
        // The 1.7 s delay means the planet id is read when the coins are credited, not when the
        // gain was computed.
        yield return new WaitForSeconds(1.7f);
        AccountSystem.s_Instance.IncCoin(MapManager.GetInstance().GetCurPlanet().GetId(), dGainPerRound);
    }
    /// <summary>
    /// A status counts as finished once less than one second remains. Example: end 12:00:10 and now
    /// 12:00:09.4 give 0.6 s, so the state ends early. Idle workers are not touched, and the
    /// countdown event fires only for the worker in use.
    /// </summary>
    public void ProcessWorker(WorkerInfo worker)
    {
        WorkStatus eStaus = worker.GetStatus();
        switch (eStaus)
        {
            case WorkStatus.Casting:
                {
                    System.TimeSpan differ = worker.GetStatusEndTime() - Main.GetSystemTime();
                    double dTotalSecond = differ.TotalSeconds;
                    if (dTotalSecond < 1)
                    {
                        // 变为 0
                        EndSkill(worker);
                    }
                    else
                    {
                        if (worker.GetUsing())
                        {
                            if (eventOnCounting != null)
                            {
                                eventOnCounting.Invoke(worker, dTotalSecond);
                            }
                        }
                        // 判断是否是瞬时获取类型....
                        ProcessWorker_CoinTimeAdd(worker);
                    }
                }
                break;
            case WorkStatus.Colddown:
                {
                    System.TimeSpan differ = worker.GetStatusEndTime() - Main.GetSystemTime();
                    double dTotalSecond = differ.TotalSeconds;
                    if (dTotalSecond < 1)
                    {
                        // 变为 0
                        EndColdDown(worker);
                    }
                    else
                    {
                        if (worker.GetUsing())
                        {
                            if (eventOnCounting != null)
                            {
                                eventOnCounting.Invoke(worker, dTotalSecond);
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the pool from scratch; a weight of zero or less leaves that id out entirely.
    /// </summary>
    private void GenerateWeightList()
    {
        m_lstProbabilityPool.Clear();
        foreach (KeyValuePair<int, WorkerCfg> item in Configures.worker)
        {
            int nPoolCount = item.Value.weight;
            for (int i = 0; i < nPoolCount; i++)
            {
                m_lstProbabilityPool.Add(item.Key);
            }
        }
    }


    /// <summary>
    /// Does not check the current status itself; CheckIfCanCast is the guard callers use. End time
    /// is now + duration × (1 + bonus), e.g. 30 s with bonus 0.2 gives 36 s.
    /// </summary>
    public void CastSkill(WorkerInfo worker)
    {
        //施法，变为cost状态，
        worker.SetStatus(WorkStatus.Casting);
        var now = Main.GetSystemTime();
        worker.SetStatusStartTime(now);
        var _time = now.AddSeconds(GetRealTimeDuration(Configures.worker[worker.GetId()]));
        worker.SetStatusEndTime(_time);

        //当施法生效时，计算当前每秒基础金币的产出,加入本次技能加成
        MapManager.GetInstance().GetCurDistrict().CalculateDPS(Main.GetSystemTime());
        // 调用技能施法时的回调（展示施法动画）
        if (eventOnCastSkill != null)
        {
            eventOnCastSkill.Invoke(worker);
        }
        // Runs a processing pass at once so listeners get the new countdown; it also advances the
        // shared coin counter for casting workers.
        MainLoop();

        // 判断是加一次性的，还是持续性的.....
        // 一次性瞬时效果
        DoImmediateCoinGain(worker);

        //主管使用技能时
        TaskManager.GetInstance().TriggerTaskCountAdd(104);
    }

    /// <summary>
    /// Cooldown counts from the earlier of now and the scheduled end. When ticks were missed, it
    /// therefore starts at the old end. Example: skill end 10:00 processed at 10:03 with 300 s of
    /// cooldown ends at 10:05, not 10:08. After an early Quit it starts now.
    /// </summary>
    public void EndSkill(WorkerInfo worker)
    {
        //持续时间到，进入冷却
        worker.SetStatus(WorkStatus.Colddown);
        DateTime now = Main.GetSystemTime();
        DateTime statusEndTime = worker.GetStatusEndTime();
        now = now < statusEndTime ? now : statusEndTime;
        worker.SetStatusStartTime(now);
        var _time = now.AddSeconds(GetRealTimeColddown(Configures.worker[worker.GetId()]));
        worker.SetStatusEndTime(_time);
        
        MapManager.GetInstance().GetCurDistrict().CalculateDPS(Main.GetSystemTime());
        //调用技能结束时的回调
        if (eventOnSkillEnd != null)
        {
            eventOnSkillEnd.Invoke(worker);
        }
        MainLoop();

        // 判断是加一次性的，还是持续性的.....
        // 一次性瞬时效果
        DoImmediateCoinGain(worker);
    }

    /// <summary>
    /// Sets Idle without changing the stored times; the worker's next cast sets new ones.
    /// </summary>
    public void EndColdDown(WorkerInfo worker)
    {
        //进入空闲状态
        worker.SetStatus(WorkStatus.Idle);
        if (eventOnColdDownEnd != null)
        {
            eventOnColdDownEnd.Invoke(worker);
        }
    }

    /// <summary>
    /// On a missing id, TryGetValue writes the default struct into tempAdminConfig, so the caller
    /// gets an all-default config after the logged error.
    /// </summary>
    public sAdminConfig GetAdminConfig(int nId)
    {
        if (!m_dicAdminConfig.TryGetValue(nId, out tempAdminConfig))
        {
            Debug.LogError("error");
        }
        return tempAdminConfig;
    }

    void Update()
    {
    }

    public bool IsVisible()
    {
        return m_bIsVisible;
    }

    public int GetMaxBuyNum() { return m_nMaxBuyNum; }


    public float GetRealTimeDuration(WorkerCfg cfg)      // 添加了科技树的影响值之后
    {
        float fVal = cfg.effectDuration;
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerEffectDurationAdd, 0);
        return fVal * (1 + _skillAdsPromote);
    }
    /// <summary>
    /// Cooldown shrinks with the bonus: 600 s × (1 − 0.25) = 450 s. A bonus of 1 or more gives zero
    /// or negative length, so the next ProcessWorker ends the cooldown at once.
    /// </summary>
    public float GetRealTimeColddown(WorkerCfg cfg)
    {
        float fVal = cfg.effectCooldown;
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerCooldown, 0);
        return fVal * (1 - _skillAdsPromote);
    }

    /// <summary>
    /// Price = hireCost × (1 + priceAdd)^n × (1 − science discount), with n the purchases made on
    /// this track. Example: 1000 × 1.1² = 1210, × 0.9 = 1089. During the opening phase a listed
    /// fixed price replaces the whole result, discount included, and bSpecialPrice reports that.
    /// </summary>
    public double GetRealtimePrice(ref bool bSpecialPrice)
    {
        bSpecialPrice = false;
        double dPrice = 0;
        TrackInfo curModelTrack = MapManager.s_Instance.GetCurModelTrackInfo();
        int nBuyCount = curModelTrack.GetWorkerBuyCount();
        if (PreCheckIfSpecifiedPrice())
        {
            // Growth restarts after the fixed-price purchases. Example: with 3 listed prices, the
            // 4th purchase (count 3) gives n = 0 and costs the base hireCost.
            nBuyCount -= Configures.sys.adminCommon_beginPrice.Count;
            if (nBuyCount < 0)
            {
                nBuyCount = 0;
            }
        }

        dPrice = Configures.track[curModelTrack.GetId()].hireCost;
        // Repeated multiplication instead of a power; n = 0 leaves the base price.
        for (int i = 0; i < nBuyCount; i++)
        {
            dPrice *= (1 + Configures.sys.adminCommon_priceAdd);
        }

        // 先计算花费系数
        // 受到研究所“地图主管购买花费降低”影响，上一次计算出的采矿飞船购买花费×(1-研究所“地图主管购买花费降低”)
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(3, SkillPointType.WorkerHireCost, 0);
        dPrice *= (1 - _skillAdsPromote);

        double dSpecialPrice = 0;
        if (CheckIfSpecifiedPrice(ref dSpecialPrice))
        {
            bSpecialPrice = true;
            dPrice = dSpecialPrice;
        }
        return dPrice;
    }

    /// <summary>
    /// True only on the first track of the game with zero prestiges; this gate is shared by fixed
    /// pricing and the scripted opening list.
    /// </summary>
    public bool PreCheckIfSpecifiedPrice()
    {
        if (!MapManager.GetInstance().GetCurDistrict().IsTheFirstTrackOfGame()) // 如果不是第一颗星球的第一个赛道，那么走正常流程
        {
            return false;
        }
        if (MapManager.GetInstance().GetCurDistrict().GetPrestigeTimes() != 0) // 如果已经重生过，那么走正常流程
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The purchase count is the index, so the k-th purchase (count k−1) costs the k-th listed
    /// price until the list runs out.
    /// </summary>
    public bool CheckIfSpecifiedPrice(ref double dSpecialPrice)
    {
        if (!PreCheckIfSpecifiedPrice())
        {
            return false;
        }

        int nBuyCount = MapManager.s_Instance.GetCurModelTrackInfo().GetWorkerBuyCount();
        if (nBuyCount >= Configures.sys.adminCommon_beginPrice.Count)
        {
            return false;
        }

        dSpecialPrice = Configures.sys.adminCommon_beginPrice[nBuyCount];
        return true;
    }

    public bool CheckIfMaxNum()
    {
        // A count equal to the cap already blocks buying.
        return MapManager.s_Instance.GetCurDistrict().GetWorkerList().Count >= Configures.sys.adminCommon_hireMax;
    }

    public int GetCurNum()
    {
        return MapManager.s_Instance.GetCurDistrict().GetWorkerList().Count;
    }

    /// <summary>
    /// Returns the new worker id, or 0 when the cap or the coin check refuses. Coins are not taken
    /// here; HandleEvent_AddWorker subtracts the price stored on the worker.
    /// </summary>
    public int TryBuyOneAdmin()
    {
        District curDistrict = MapManager.s_Instance.GetCurDistrict();
        int nPlanetId = MapManager.s_Instance.GetCurPlanet().GetId();
        //如果当前数量≥购买上限，则不能点击招募，提示
        if (curDistrict.GetWorkerList().Count >= Configures.sys.adminCommon_hireMax)
        {
            NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(11001), NotificationCenter.eCallBackEventType.none, 1.0f);
            return 0;
        }

        // 判断花费是否满足...
        TrackInfo curModelTrack = MapManager.s_Instance.GetCurModelTrackInfo();
        int nBuyCount = curModelTrack.GetWorkerBuyCount();

        bool bSpecialPrice = false;
        double dPrice = GetRealtimePrice(ref bSpecialPrice);

        if (AccountSystem.s_Instance.GetCoin(MapManager.GetInstance().GetCurPlanet().GetId()) < dPrice)
        {
            NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10012), NotificationCenter.eCallBackEventType.none, 1.0f);
            return 0;
        }
        // Must run before the count is incremented, because the opening list and fixed price both
        // index by the count before this purchase.
        int wId = RandomBuyOneAdmin();
        //当购买成功的时候                
        nBuyCount++;
        curModelTrack.SetWorkerBuyCount(nBuyCount);

        WorkerInfo newWorker = new WorkerInfo();
        newWorker.SetId(wId);
        newWorker.SetStatus(WorkStatus.Idle);
        newWorker.SetUsing(false);
        newWorker.SetPrice(dPrice);

        curModelTrack.AddWorker(newWorker);
        return wId;
    }
    /// <summary>
    /// Del pays nothing and raises no event. Normal refunds half the stored price, and any other
    /// type, such as Ads, refunds all of it. Example: a price of 1089 sold normally returns 544.5.
    /// </summary>
    public void HandleEvent_RemoveWorker(TrackInfo modelTrackInfo, WorkerInfo worker, WorkerSellType eSellType)
    {
        if(eSellType == WorkerSellType.Del)
        {
            return;
        }

        // 根据情况给钱 
        double dDelta = worker.GetPrice();
        if (eSellType == WorkerSellType.Normal)
        {
            dDelta *= 0.5f;
        }
        AccountSystem.s_Instance.IncCoin(MapManager.GetInstance().GetCurPlanet().GetId(), dDelta);
        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10002), NotificationCenter.eCallBackEventType.none, 1.0f);
        
        // 在 窗口关闭之前抛事件，退主管
        if (eventOnSellSucceed != null)
        {
            eventOnSellSucceed.Invoke(worker);
        }
    }

    /// <summary>
    /// Deducts the price recorded at purchase, not the current price.
    /// </summary>
    public void HandleEvent_AddWorker(TrackInfo modelTrackInfo, WorkerInfo worker)
    {
        AccountSystem.GetInstance().DecCoin(MapManager.GetInstance().GetCurPlanet().GetId(), worker.GetPrice());
        if (eventOnBuyAdminSucceed != null)
        {
            eventOnBuyAdminSucceed.Invoke(worker);
        }
    }

    string szTestInfo = "";
    string szTestTotalInfo = "";
    /// <summary>
    /// Makes 100 real purchases through TryBuyOneAdmin, spending coins. It logs each result's color
    /// and type with the trace that RandomBuyOneAdmin writes into szTestInfo, which is reset for
    /// each try.
    /// </summary>
    public void TestBuy()
    {
        szTestTotalInfo = "";
        for (int i = 0; i < 100; i++)
        {
            szTestInfo = "";
            int wId = TryBuyOneAdmin();

            WorkerCfg wCfg = Configures.worker[wId];

            szTestTotalInfo += ("【" + wCfg.color + "|" + wCfg.effectType + "】"+ szTestInfo);
        }
        Debug.Log(szTestTotalInfo);
    }

    /// <summary>
    /// Repeats the coin and cap checks of TryBuyOneAdmin without messages or side effects.
    /// </summary>
    public bool CheckIfCanBuy() 
    {
        bool bSpecialPrice = false;
        double dPrice = GetRealtimePrice(ref bSpecialPrice);
        if (AccountSystem.GetInstance().GetCoin(MapManager.GetInstance().GetCurPlanet().GetId()) < dPrice)
        {
            return false;
        }
        if (CheckIfMaxNum())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Appointing is allowed when nobody is in use or the worker in use is cooling down, and at
    /// least one idle worker not in use exists.
    /// </summary>
    public bool CheckIfCanAppoint()
    {
        var cur = GetCurUsingWorker();
        if (cur != null)
        {
            WorkStatus eStatus = cur.GetStatus();
            if (eStatus != WorkStatus.Colddown)
            {
                return false;
            }
        }

        foreach (var worker in MapManager.GetInstance().GetCurDistrict().GetWorkerList())
        {
            if (worker.GetUsing() == false)
            {
                WorkStatus eStatus = worker.GetStatus();
                if (eStatus == WorkStatus.Idle)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// cur_appointed is written even when false is returned, so it may be null or a busy worker.
    /// </summary>
    public bool CheckIfCanCast(ref WorkerInfo cur_appointed)
    {
        cur_appointed = GetCurUsingWorker();
        if (cur_appointed != null)
        {
            WorkStatus eStatus = cur_appointed.GetStatus();
            if (eStatus == WorkStatus.Idle)
            {
                return true;
            }
        }
        return false;
    }

    public int GenerateteStatsInfo(int nAdminId)
    {
        District curDistrict = MapManager.GetInstance().GetCurDistrict();
        // Packs three values into one int: id 12, 2 prestiges and district 5 give 12205. Fields
        // stay separable only while the district id is below 100 and prestiges below 10.
        return nAdminId * 1000 + curDistrict.GetPrestigeTimes() * 100 + curDistrict.GetId();
    }

    /// <summary>
    /// Three paths: the scripted opening list indexed by purchase count; a forced orange when
    /// recent history lacks orange; otherwise the weighted pool. If the pool itself yields an
    /// orange, DirectlyBuyColor replaces it with an orange chosen by type.
    /// </summary>
    public int RandomBuyOneAdmin()
    {
        int nChoice = 0;
        // 当第一次购买并且当前是前期阶段
        District curDistrict = MapManager.s_Instance.GetCurDistrict();
        int nCurBuyCount = curDistrict.GetModelTrackInfo().GetWorkerBuyCount();
        if (curDistrict.IsTheFirstTrackOfGame() 
            && curDistrict.GetPrestigeTimes() == 0 
            && nCurBuyCount < Configures.sys.adminCommon_beginAdmin.Count)
        {
            szTestInfo += "前期必出阶段，直接从配表中读取出：";
            szTestInfo += Configures.sys.adminCommon_beginAdmin[nCurBuyCount];
            szTestInfo += "\n";
            return Configures.sys.adminCommon_beginAdmin[nCurBuyCount];
        }

        // 当近期从购买历史中没有橙色（是否指定数量，暂时用10），则下次强制刷橙色
        if (CheckIfRecentBuyHasColor(eWorkerColor.Orange))
        {
            szTestInfo += "近期有橙色购买记录，走常规概率...";
            nChoice = CommonRandom();

            // 如果是橙色，那么进一步强制刷本种类中的橙色卡片
            if (GetColorById(nChoice) == eWorkerColor.Orange)
            {
                szTestInfo += "晕，常规概率刷出了一个橙色...";
                return DirectlyBuyColor(eWorkerColor.Orange);
            }
            szTestInfo += "常规概率随出：" + nChoice + "\n";
            return nChoice;
        }
        else
        {
            szTestInfo += "近期无橙色购买记录，准备强制刷一个橙色...";
            return DirectlyBuyColor(eWorkerColor.Orange);
        }
    }

    /// <summary>
    /// Prefers types of which the district owns no worker of this color. Example: with types A, B
    /// and C and an orange A owned, the pick is B or C. If no type, or every type, has one, any
    /// type may be picked.
    /// </summary>
    public int DirectlyBuyColor(eWorkerColor color)
    {
        int nChoice = 0;
        // 这里读出当前角色拥有的所有主管的颜色和类型 合成一个颜色数组
        m_dicCurOwnedTypeOfColor.Clear();
        CheckIfCurOwnedAminsHasColor(color, ref m_dicCurOwnedTypeOfColor);

        if (m_dicCurOwnedTypeOfColor.Count == 0)
        {
            szTestInfo += ("当前任何一个种类的主管都不存在指定颜色的, 于是从所有种类里选，结果:" + nChoice + "\n");
            nChoice = GetSpecifiedColorByRandomType(color, ref m_aryAllWorkerType);
            return nChoice;
        }
        // Compares the number of distinct owned types with the total number of types.
        if (m_dicCurOwnedTypeOfColor.Count >= m_aryAllWorkerType.Length)
        {
            nChoice = GetSpecifiedColorByRandomType(color, ref m_aryAllWorkerType);
            szTestInfo += ("当前所有种类的主管都存在指定颜色的, 于是从所有种类中随，结果：" + nChoice + "\n");
            return nChoice;
        }

        szTestInfo += "当前部分种类的主管存在指定颜色的，于是从尚无橙色的种类里选：[";
        // 从没有指定颜色的种类中随机选一个出来
        m_lstTypesNotHavingSpecifiedColor.Clear();
        for (int i = 0; i < m_aryAllWorkerType.Length; i++)
        {
            int nVal = 0;
            if (!m_dicCurOwnedTypeOfColor.TryGetValue(m_aryAllWorkerType[i], out nVal))
            {
                szTestInfo += (m_aryAllWorkerType[i]);
                szTestInfo += (",");
                m_lstTypesNotHavingSpecifiedColor.Add(m_aryAllWorkerType[i]);
            }
        }
        szTestInfo += "], 选择结果：";
        WorkerType[] aryTypes = m_lstTypesNotHavingSpecifiedColor.ToArray();

        nChoice = GetSpecifiedColorByRandomType(color, ref aryTypes);
        szTestInfo += (nChoice + "\n");
        return nChoice;
    }

    /// <summary>
    /// Picks a type uniformly, then returns the first config met in enumeration that matches both
    /// color and type. When several match, the others are never chosen here; when none match, it
    /// logs an error and returns 0.
    /// </summary>
    public int GetSpecifiedColorByRandomType(eWorkerColor color, ref WorkerType[] aryTypes)
    {
        int nRandIndex = GalsaRelMath.GetRandomIndex(0, aryTypes.Length);
        WorkerType eType = aryTypes[nRandIndex];
        foreach (KeyValuePair<int, WorkerCfg> item in Configures.worker)
        {
            if (item.Value.color != (int)color)
            {
                continue;
            }
            if (item.Value.effectType != eType)
            {
                continue;
            }
            return item.Key;
        }
        Debug.LogError("invalid worker id");
        return 0;
    }

    // 遍历 List<WorkerInfo>, 将拥有的指定颜色的
    public void CheckIfCurOwnedAminsHasColor(eWorkerColor color, ref Dictionary<WorkerType, int> dicCurOwnedTypeOfColor)
    {
        foreach (WorkerInfo worker in MapManager.GetInstance().GetCurDistrict().GetWorkerList())
        {
            int nWorkerId = worker.GetId();
            WorkerCfg wCfg = Configures.worker[nWorkerId];
            if (wCfg.color != (int)color)
            {
                continue;
            }
            dicCurOwnedTypeOfColor[wCfg.effectType] = 1;
        }
    }

    public eWorkerColor GetColorById(int nId)
    {
        return (eWorkerColor)Configures.worker[nId].color;
    }

    // 根据设计，近10次购买历史范围内是否存指定颜色的贺电狗(目前写的是当次记录和历史记录加起来是10次，日后如果调整可更改之)
    public bool CheckIfRecentBuyHasColor(eWorkerColor color)
    {
        //  贺电狗购买历史中没有橙色
        List<int> historyList = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetWorkerHistory();
        if (historyList.Count < Configures.sys.adminCommon_forceGoldcount - 1)
        {
            return true;
        }

        int nCount = 0;
        for (int i = historyList.Count - 1; i >= 0; i--)
        {
            int nWorkerId = historyList[i];
            if (Configures.worker[nWorkerId].color == (int)color)
            {
                return true;
            }
            nCount++;
            if (nCount >= Configures.sys.adminCommon_forceGoldcount - 1)
            {
                return false;
            }
        }
        return false;
    }

    public int CommonRandom()
    {
        // Each id's chance is its weight over the pool size built by GenerateWeightList.
        int nRandIndex = GalsaRelMath.GetRandomIndex(0, m_lstProbabilityPool.Count);   // 这里其实权重应该下沉到池子里做，而不是池子里多塞N个相同内容
        return m_lstProbabilityPool[nRandIndex];
    }

    // 根据取所有图片节点，以索引绑定
    public Sprite GetAvatarByTypeAndQuality(int nType, int nQuality, bool bSmall = false)    // 得到当前的TypeId 和 Quality所对应的 Quality(图片部分)
    {
        Sprite sp = null;
        // Sprites are laid out by type, then quality, with MAX_QUALITY_LEVEL as the stride: type 2
        // and quality 1 give index 2×3+1 = 7.
        int nIndex = nType * MAX_QUALITY_LEVEL + nQuality;
        if (bSmall)
        {
            return m_aryAvatar_Small[nIndex];
        }
        return m_aryAvatar[nIndex];
    }
    // 使用当前主管
    public void Use(WorkerInfo worker)
    {
        // 如果当前岗位还有人使用... 那么就缩回去....
        WorkerInfo cur = MapManager.GetInstance().GetCurDistrict().GetCurUsingWorker();
        if (cur != null)
        {
            // Passing true lets listeners skip a list refresh, because the new worker takes the
            // post right after.
            Quit(cur, true);
        }

        worker.SetUsing(true);
        // 抛事件，使用主管
        if (eventOnUse != null)
        {
            eventOnUse.Invoke(worker);
        }
    }
    public void Quit(WorkerInfo worker, bool bNotUpdateList = false)
    {
        // 如果当前正在 casting, 那么需要处理：变为 cold down 和 结算是否有通知......
        worker.SetUsing(false);

        WorkStatus eStatus = worker.GetStatus();
        if (eStatus == WorkStatus.Casting)
        {
            EndSkill(worker);
        }

        // 抛事件，退下主管
        if (eventOnDismiss != null)
        {
            eventOnDismiss.Invoke(worker, bNotUpdateList);
        }
    }

    // 停止施法，打断
    public void StopSkill(WorkerInfo worker)
    {
    }

    public void DoCancel(UIAdministratorCounter admin)
    {
    }

    public void OnClickButton_CastSkill()
    {
    }

    public void EndCastSkill()
    {
    }

    public void BeginColdDown()
    {
    }

    public void EndColdDown()
    {
    }

    public void OnClickButton_WatchAdsFullPrice(WorkerInfo worker)
    {
        // The Ads sell type makes HandleEvent_RemoveWorker refund the full stored price.
        MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo().RemoveWorker(worker, WorkerSellType.Ads);   // 每日免费不会进来这里
    }
    public void OnClickButton_HalfPrice(WorkerInfo worker)
    {
        // The Normal sell type makes HandleEvent_RemoveWorker refund half the stored price.
        MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo().RemoveWorker(worker, WorkerSellType.Normal);
    }
    //得到当前主管的列表，
    public LinkedList<WorkerInfo> GetAdminList()
    {
        // Caches the current district in m_Track; returns null when there is none.
        m_Track = MapManager.s_Instance.GetCurDistrict();
        if (m_Track == null)
        {
            return null;
        }
        return m_Track.GetModelTrackInfo().GetWorkers();
    }

    /// <summary>
    /// Builds a green rich-text tag showing how far science bonuses lift a worker above its base
    /// value. Example: CoinAdd with effectVal 0.5 and a real promote of 1.8 gives 1.8 − 1.5 = 0.3,
    /// shown as "(+0.30)". An unknown id or a small delta gives an empty string.
    /// </summary>
    public string GetRealtimePromote(int nAdminId)
    {
        string szTag = string.Empty;
        District m_Track = MapManager.s_Instance.GetCurDistrict();
        float fDelta = 0;

        WorkerCfg cfg = null;
        if (!Configures.worker.TryGetValue(nAdminId, out cfg))
        {
            Debug.LogError("worker cfg not found by the id");
            return szTag;
        }

        switch (cfg.effectType)
        {
            case WorkerType.CoinAdd:    // 通用加成类
                fDelta = (m_Track.GetRealTimePromote(ref cfg) - (1 + cfg.effectVal));
                if (HasSciencePromote(fDelta))
                {
                    szTag = ("<Color=#00FF7F>(+" + fDelta.ToString("f2") + ")</Color>");
                }
                break;
            case WorkerType.AutomobileAccelerate:    // 提速类
                fDelta = (m_Track.GetRealTimeSpeedPromote(ref cfg) - (1 + cfg.effectVal));
                if (HasSciencePromote(fDelta))
                {
                    szTag = ("<Color=#00FF7F>(+" + fDelta.ToString("f2") + ")</Color>");
                }
                break;
            case WorkerType.Discount:    // 打折（升级折扣）类
                // Discount is compared in percent: the real discount × 100 minus the configured
                // effectVal.
                fDelta = m_Track.GetRealTimeDiscount(ref cfg) * 100 - cfg.effectVal;
                if (HasSciencePromote(fDelta))
                {
                    szTag = ("<Color=#00FF7F>(+" + fDelta.ToString("f2") + "%)</Color>");
                }
                break;
            case WorkerType.CoinTimeAdd:   // 瞬时金币获取
                float fThisRoundInitGain = 0;
                // Delta here is effectVal × science bonus, because the base effectVal is
                // subtracted from the scaled value.
                fDelta = GetInstance().GetRealTimeImmediateGainPromote(ref cfg, ref fThisRoundInitGain) - cfg.effectVal;
                if (HasSciencePromote(fDelta))
                {
                    szTag = ("<Color=#00FF7F>(+" + fDelta.ToString("f2") + ")</Color>");
                }
                break;
        }

        return szTag;
    }

    public bool HasSciencePromote(float fDelta)
    {
        // Deltas of 0.01 or less produce no tag.
        return fDelta > 0.01f;
    }

    /**************    UIAdministratorShop 相关   ********************/
    public event delegateOnBuyAdminSucceed eventOnBuyAdminSucceed;
    /// <summary>
    /// Each event is raised only when it has subscribers.
    /// </summary>
    public event delegateOnUse eventOnUse;
    public event delegateOnCastSkill eventOnCastSkill;      // 施法事件
    public event delegateOnDismiss eventOnDismiss;      // 撤下主管时的事件
    public event delegateOnSkillEnd eventOnSkillEnd;        // 持续时间到了
    public event delegateOnColdDownBegin eventOnColdDownBegin;      // 进场cold down时的事件
    public event delegateOnColdDownEnd eventOnColdDownEnd;      // cold down过后的变空闲事件
    public event delegateOnSellSucceed eventOnSellSucceed;
    public event delegateOnCounting eventOnCounting;//   剩余时间
    public event delegateOnIntervalGain eventOnIntervalGain;//   间隔收益

    bool m_bIsVisible = false;
}
