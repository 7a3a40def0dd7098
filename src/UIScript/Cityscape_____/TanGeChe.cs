/*
 * Runs the vehicle shop for the current track. It builds a per-level list of vehicles with status,
 * escalating price, district discount and payment type, and carries out purchases for coin, cash
 * or an ad-watched free grant. LoadData_New rebuilds that list, marks the two highest unlocked
 * levels cash-only, stores the coin level cap on the District, then lets FreeAutoLoop switch one
 * level to the ad option once the track's timer has run. Purchases go DoBuy → BuyOneVehicle →
 * AddNewAutomobile or a dropped box, then charge and rebuild. Track and administrator-skill events
 * drive a recommendation counter and a discount check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TanGeChe : MonoBehaviour
{
    /// <summary>
    /// Signature for eventOnRecommendInfo; the argument is the level of the currently recommended
    /// vehicle.
    /// </summary>
    public delegate void delegateOnRecommendInfo(int nLevel);

    /// <summary>
    /// Shop state of one level, assigned by LoadData_New from the track level, the configured
    /// needLv and the energy lock; untracked shares value 0 with locked, so the two compare equal.
    /// </summary>
    public enum eTanGeCheAutomobileStatus
    {
        locked = 0,
        track_reach_level_but_energy_locked = 1,
        track_reach_level = 2,
        unlocked = 3,
        untracked = locked, // old name: the track has not reached its level
    }

    public enum eTanGeCheCounterType
    {
        vehicle = 0,
        research = 1,
    }

    public enum eVehicleCoounterStatus
    {
        unlocked = 0,
        track_level_not_achieve_this_automobile_level = 1,
        track_level_achieve_this_automobile_level = 2,
    }

    /// <summary>
    /// One row of the shop list. dPrice already includes buy-count escalation and the district
    /// discount, eCostType starts as coin and may become cash or ads, and a row's list index is
    /// expected to be nLevel - 1.
    /// </summary>
    public struct sTanGeCheAutomobileInfo
    {
        public AutomobileCfg cfg;
        public eTanGeCheAutomobileStatus eStatus;
        public double dPrice;
        public DataManager.eCostType eCostType;
        public int nAutomobileId;
        public int nPlanetId;
        public int nTrackId;
        public int nLevel;
        public string szOffInfo;
    }

    public Button _btnRecommend;
    public Image _imgBtnRecommendSpr;

    public Sprite m_sprCoinBuyButton;
    public Sprite m_sprCashBuyButton;
    public Sprite m_sprWatchAdsFreeButton;

    public Sprite m_sprJianYingTemp;
    public Sprite m_sprLockedBuyButton;
    public Sprite m_spUnlockedBuyButton;

    public int m_nFreshGuideStatus;
    public VerticalLayoutGroup _vlg;

    // 购买免费载具
    public GameObject _goFreeFlag;
    public float m_fFreeInterval = 20f; // 改变赛道之后，首个载具的较小的免费时间

    public GameObject _goBtnTanGeChe;

    public UIPriceOffPoPo _imgPriceOff;
    public UIPriceOffPoPo _imgPriceOff_1;
    //---------------------------
    //  折扣价格飘 - 动画Beign
    //---------------------------
    float m_fPriceOffAniA = 0f;
    float m_fPriceOffAniV0 = 0f;

    float m_fPriceOffAniA_1 = 0f;
    float m_fPriceOffAniV0_1 = 0f;

    public Vector2 m_vecPriceOffStartPos = Vector2.zero;
    public Vector2 m_vecPriceOffSummitPos = Vector2.zero;
    public Vector2 m_vecPriceOffEndPos = Vector2.zero;

    public Vector2 m_vecPriceOffStartPos_1 = Vector2.zero;
    public Vector2 m_vecPriceOffSummitPos_1 = Vector2.zero;
    public Vector2 m_vecPriceOffEndPos_1 = Vector2.zero;
    //===========================
    // 折扣价格飘 - 动画End
    //===========================
    
    public float m_fPriceOffAniTime = 1f;
    Vector2 m_vecPriceOffAniSpeed = Vector2.zero;
    Vector2 m_vecPriceOffAniSpeed_1 = Vector2.zero;

    /// <summary>
    /// Static scratch positions written on each step of PriceOffAnimation; their values are only
    /// meaningful right after that method writes them.
    /// </summary>
    public static Vector3 vecTempScale;
    public static Vector3 vecTempPos;
    public static Vector3 vecTempPos1;

    List<UIVehicleCounter> m_lstVehicleCounters = new List<UIVehicleCounter>();
    Dictionary<string, List<UIVehicleCounter>> m_dicVehicleCounters = new Dictionary<string, List<UIVehicleCounter>>();

    public int m_nRecommendLowerAmount = 3;
    public int m_nRecommendHigherAmount = 5;

    //----------------------------------
    // 智能推荐 - 开局推荐按钮Start
    //----------------------------------
    public Text _txtRecommendPrice;
    public Image _imgRecommendAvatar;
    public Image _imgRecommendCoinIcon;
    public GameObject _panelRecommendDetail;
    public Text _txtRecommendDetail;
    //----------------------------------
    // 智能推荐 - 开局推荐按钮End
    //----------------------------------

    //----------------------------------
    // 手动推荐条件Start
    //----------------------------------
    public Toggle _toggleNoPlane;
    public Toggle _toggleNoDrop;
    public InputField _inputTrackLevel;
    // 推荐车辆. 要不要有飞机
    public bool m_bNoPlane = false;
    // 推荐车辆. 能不能掉宝箱
    public bool m_bNoDrop = false;
    //------------------------------
    // 手动推荐条件End
    //------------------------------

    List<sTanGeCheAutomobileInfo> m_lstTanGeCheInfo = new List<sTanGeCheAutomobileInfo>();

    /// <summary>
    /// Per-track start time of the free-vehicle countdown, keyed by track id. Start fills an entry
    /// for every configured track, so FreeAutoLoop can index it directly; a track id missing from
    /// Configures.track would throw there.
    /// </summary>
    Dictionary<int, System.DateTime> m_dicLastFreeTime = new Dictionary<int, System.DateTime>();

    public static TanGeChe s_Instance = null;

    public GameObject _goCounterList;

    public GameObject _panelTanGeChe;

    float m_fRealTimeDiscount = 0f;

    //------------------------------
    // 智能推荐Begin
    //------------------------------
    bool m_bPriceOffPoPoVisible = false;

    /// <summary>
    /// 0 makes PriceOffAnimation return at once, 1 lets it step; BeginPriceOffAnimation sets 1 and
    /// reaching the end x sets 0.
    /// </summary>
    int m_nPriceOffAnimationStatus = 0;

    public string m_szSmartRecommendDetail = "";
    //------------------------------
    // 智能推荐End
    //------------------------------

    //------------------------------
    // 职员Begin
    //------------------------------
    System.DateTime m_dtLastFreeUpgradeTime = System.DateTime.MinValue; 
    //------------------------------
    // 职员End
    //------------------------------

    void Awake()
    {
        // Set in Awake rather than Start, so scripts calling GetInstance from their own Start find
        // it, as Unity runs Awake on loaded objects before any Start.
        s_Instance = this;
    }

    static public TanGeChe GetInstance()
    {
        return s_Instance;
    }

    void Start()
    {
        // Entering a track and levelling up the track both restart the smart recommendation;
        // administrator skill start and end both go through the discount check.
        MapManager.GetInstance().eventOnTrackLevelUp += Handle_EventOnTrackLevelUp;
        MapManager.s_Instance.eventOnEnterTrack += HandleEventOnEnterTrack;

        AdministratorManager.GetInstance().eventOnCastSkill += Handle_EventOnCastSkill;
        AdministratorManager.GetInstance().eventOnSkillEnd += Handle_EventOnSkillEnd;

        foreach (KeyValuePair<int, TrackCfg> pair in Configures.track)
        {
            // Every track's countdown starts when this component starts, so the first free vehicle
            // on any track becomes available m_fFreeInterval seconds later.
            m_dicLastFreeTime[pair.Key] = Main.GetSystemTime();
        }
        // Replaces the inspector value with the configured first interval; DoBuy switches it to
        // freeVehicle_interval after a free vehicle is taken. It is one float shared by all
        // tracks.
        m_fFreeInterval = Configures.sys.freeVehicle_firstInterval;

    }

    void Handle_EventOnSkillEnd(WorkerInfo worker)
    {
        UpdateSomeInfoWhenBeginOrEndAdminSkill(worker);
    }

    void Handle_EventOnCastSkill(WorkerInfo worker)
    {
        UpdateSomeInfoWhenBeginOrEndAdminSkill(worker);
    }

    /// <summary>
    /// Only workers whose configured effect type is Discount matter. For them the shop reruns
    /// MainLoop, which rebuilds prices when the district discount has changed, and the CPos button
    /// container refreshes too. A null worker or a worker without config is logged and ignored.
    /// </summary>
    public void UpdateSomeInfoWhenBeginOrEndAdminSkill(WorkerInfo worker)
    {
        District curTrack = MapManager.GetInstance().GetCurDistrict();

        if (worker == null)
        {
            Debug.LogError("worker null");
            return;
        }

        int nWorkerId = worker.GetId();

        WorkerCfg cfg = null;
        if (!Configures.worker.TryGetValue(nWorkerId, out cfg))
        {
            Debug.LogError("worker cfg not found");
            return;
        }

        if (cfg.effectType == WorkerType.Discount)
        {
            int nTrackId = curTrack.GetId();
            MainLoop();

            UICPosButtonsContainer uiCposBtnsContainer = UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer;
            if (uiCposBtnsContainer)
            {
                uiCposBtnsContainer.MainLoop();
            }
        }
    }

    void Handle_EventOnTrackLevelUp(int nTrackId, int nOldLevel)
    {
        DoSmartRecommend((int)eSmartRecommendReason.track_level_up);
    }

    void HandleEventOnEnterTrack(int nTrackId)
    {
        DoSmartRecommend((int)eSmartRecommendReason.enter_track);
    }

    //--------------------------------
    // 推荐Begin
    //--------------------------------
    // 计数器
    public int s_nRecommendCount = 0;

    /// <summary>
    /// Sets the counter by reason, recomputes the recommended vehicle, lets
    /// UpdateSmartRecommendCount reload the counter if it is 0, and sends the accumulated trace
    /// text on. Track entry, track level-up and energy unlock zero the counter. A completed
    /// recommended buy decrements it, so from 3 the third such buy reaches 0 and the same call
    /// reloads it. Any other reason leaves it unchanged. A counter already at 0 goes to -1 here,
    /// which UpdateSmartRecommendCount leaves as it is.
    /// </summary>
    public void DoSmartRecommend(int nStatus)
    {
        if (nStatus == (int)eSmartRecommendReason.enter_track)
        {
            m_szSmartRecommendDetail = "切换场景了(含刚登入游戏)，计数器清零，计算最新推荐并推送一次\n";
            m_nSmartRecommendCount = 0;
        }
        else if (nStatus == (int)eSmartRecommendReason.track_level_up)
        {
            m_szSmartRecommendDetail = "赛道升级，计数器直接清零，计算最新推荐并推送一次\n";
            m_nSmartRecommendCount = 0;
        }
        else if (nStatus == (int)eSmartRecommendReason.complete_recommend_buy)
        {
            m_szSmartRecommendDetail = "成功完成一次推荐购买！\n";
            m_nSmartRecommendCount--;
        }
        else if (nStatus == (int)eSmartRecommendReason.energy_unlocked)
        {
            m_szSmartRecommendDetail = "能源解锁成功，计数器清零，计算最新推荐并推送一次\n";
            m_nSmartRecommendCount = 0;
        }

        SmartRecommend();
        UpdateSmartRecommendCount();
        m_szSmartRecommendDetail += "这一轮下来计数器的最新值为：" + m_nSmartRecommendCount + "\n";
        Cheat.s_Instance.SetRecommendDetail(m_szSmartRecommendDetail);
    }
    //--------------------------------
    // 推荐End
    //--------------------------------

    void FixedUpdate()
    {
    }

    void Update()
    {
        
    }

    // 限时免费1台车
    int m_nFreeAutoLevel = -1;
    /// <summary>
    /// m_nFreeAutoLevel holds the last level set by CalculateFreeLevel (-1 before any);
    /// m_bHasFreeAuto is written only by FreeAutoLoop.
    /// </summary>
    bool m_bHasFreeAuto = false;
    sTanGeCheAutomobileInfo free_info;
    // 免费载具候选列表
    List<UIVehicleCounter> lstTempShowingCounters = new List<UIVehicleCounter>();
    List<UIVehicleCounter> lstTempShowingUnlockedCounters = new List<UIVehicleCounter>();
    Dictionary<int, UIResearchCounterContainer> m_dicShareUICountersContainer = new Dictionary<int, UIResearchCounterContainer>();
    /// <summary>
    /// Decides whether the current track offers a free vehicle now. Below
    /// freeVehicle_upgradeUnlockLevel, or before m_fFreeInterval seconds have passed since the
    /// track's last free time, the flag is cleared. Otherwise the row at CalculateFreeLevel's level
    /// switches to the ads cost type; a level below 1 means no offer. The stats event fires only
    /// when the flag goes from false to true while the shop window is visible, so repeated loops
    /// over one offer count it once.
    /// </summary>
    public void FreeAutoLoop()
    {
        District track = MapManager.GetInstance().GetCurDistrict();
        // 限时免费1台车 - 升级解锁条件
        if (track.GetLevel() < Configures.sys.freeVehicle_upgradeUnlockLevel)
        {
            m_bHasFreeAuto = false;
            return;
        }

        int nTrackId = track.GetId();
        System.DateTime startTime = m_dicLastFreeTime[nTrackId];
        if ((Main.GetSystemTime() - startTime).TotalSeconds >= m_fFreeInterval)
        {
            CalculateFreeLevel();

            if (m_nFreeAutoLevel >= 1)
            {
                // Rows are stored by level, so level 5 is index 4; this needs LoadData_New to have
                // filled the list in level order starting at 1.
                int nIndex = m_nFreeAutoLevel - 1;
                // The row is a struct copy, so it has to be written back for the cost type change
                // to reach the list.
                sTanGeCheAutomobileInfo info = m_lstTanGeCheInfo[nIndex];
                info.eCostType = DataManager.eCostType.ads;
                m_lstTanGeCheInfo[nIndex] = info;

                if (!m_bHasFreeAuto)
                {
                    // 街道升级后 限时免费1台车 - 转圈的时候被触发一次
                    UITanGeCheMain uiTgcMain = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
                    if (uiTgcMain && uiTgcMain.IsVisible())
                    {
                        Controllers.stats.Event(20101, StatsActionType.PV, 0, 0, 0);
                    }
                }

                m_bHasFreeAuto = true;
            }
            else
            {
                m_bHasFreeAuto = false;
            }
        }
        else
        {
            m_bHasFreeAuto = false;
        }
    }

    /// <summary>
    /// Discount fraction seen by the last LoadData_New; DiscountLoop compares the district's live
    /// value against it to detect a change.
    /// </summary>
    public float m_fCurDiscount = 0f;

    /// <summary>
    /// On a discount change it rebuilds the list, which refreshes m_fCurDiscount, recomputes the
    /// recommendation and refreshes the open shop window. m_fCurDiscount is only written inside
    /// LoadData_New's per-vehicle loop, so on a track with no configured vehicles the values keep
    /// differing and the rebuild repeats on each call.
    /// </summary>
    void DiscountLoop()
    {
        float fNewDiscount = MapManager.GetInstance().GetCurDistrict().GetDiscount();

        if (m_fCurDiscount != fNewDiscount)
        {
            District track = MapManager.s_Instance.GetCurDistrict();
            LoadData_New(track.GetId());

            SmartRecommend();

            // 界面
            UITanGeCheMain uiTgcMain = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
            if (uiTgcMain && uiTgcMain.IsVisible())
            {
                uiTgcMain.UpdateListInfo();
            }
        }
    }

    public float GetCurDiscount()
    {
        return m_fCurDiscount;
    }

    /// <summary>
    /// FreeAutoLoop runs first to mark the ads row; if DiscountLoop then rebuilds, LoadData_New
    /// calls FreeAutoLoop again at its end, so the mark is restored.
    /// </summary>
    public void MainLoop()
    {
        FreeAutoLoop();
        DiscountLoop();
    }

    /// <summary>
    /// Returns the stored, already discounted price; nLevel must be from 1 to the row count or the
    /// list indexer throws.
    /// </summary>
    public double GetRealTimePrice(int nLevel)
    {
        int nIndex = nLevel - 1;
        sTanGeCheAutomobileInfo info = m_lstTanGeCheInfo[nIndex];

        return info.dPrice;
    }

    /// <summary>
    /// Compares levels only; the needLv and energy lock rules used by LoadData_New are not applied
    /// here.
    /// </summary>
    public bool CheckIfTargetLevelCanUnlock(District track, int nTargetLevel)
    {
        bool bResult = track.GetLevel() >= nTargetLevel;
        return bResult;
    }

    // nLevel - 级别，即 UI 页签上面的 LV 后面的数值
    public void GetAutomobileInfoByLevel(int nLevel, ref sTanGeCheAutomobileInfo info)
    {
        // The struct is copied into info; edits to it change the list only after
        // SetAutomobileInfoByLevel writes them back.
        int nIndex = nLevel - 1;
        info = m_lstTanGeCheInfo[nIndex];
    }

    public void SetAutomobileInfoByLevel(int nLevel, sTanGeCheAutomobileInfo info)
    {
        int nIndex = nLevel - 1;
        m_lstTanGeCheInfo[nIndex] = info;
    }

    // 飞行器的限时免费
    public int GetFreeAutoLevel()
    {
        return m_nFreeAutoLevel;
    }

    public bool IfHasFreeAuto()
    {
        return m_bHasFreeAuto;
    }

    /// <summary>
    /// Returns -1 below the unlock level without touching m_nFreeAutoLevel, so GetFreeAutoLevel
    /// still reports the previous value. Otherwise it takes the configured freeLevel of the vehicle
    /// at the track's current level: track level 8 whose level-8 vehicle has freeLevel 5 makes
    /// level 5 free.
    /// </summary>
    public int CalculateFreeLevel()
    {
        if (MapManager.GetInstance().GetCurDistrict().GetLevel() < Configures.sys.freeVehicle_upgradeUnlockLevel)
        {
            return -1;
        }

        int nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
        int nCurTrackLevel = MapManager.GetInstance().GetCurDistrict().GetLevel();
        int nAutoId = DataManager.GetInstance().GetAutoId(nTrackId, nCurTrackLevel);
        m_nFreeAutoLevel = Configures.automobile[nAutoId].freeLevel;

        return m_nFreeAutoLevel;
    }
    #region 能量罐相关

    //================================
    // 能量罐相关 - Begin
    //================================
    public EnergyLockStatus GetEnergyCanShowFlagStatus()
    {
        // Returns can_not_operate on every call, whatever the energy state.
        return EnergyLockStatus.can_not_operate;
    }
    //================================
    // 能量罐相关 - End
    //================================
    #endregion

    // 设置免费时间
    public void SetLastFreeTime(int nTrackId, System.DateTime dtTime)
    {
        // Restarts the countdown checked by FreeAutoLoop for that track only.
        m_dicLastFreeTime[nTrackId] = dtTime;
    }

    string m_szDiscount = "";
    public string GetDiscountInfo()
    {
        return m_szDiscount;
    }


    int m_nCurWatchAdsFreeCounterIndex = -1;
    /// <summary>
    /// Rebuilds the shop list for a track from every configured vehicle whose id parses to that
    /// track. It then assigns the cash-only rows and the coin level cap, and finally reapplies the
    /// free row. Rows are appended in the dictionary's enumeration order, while level lookups treat
    /// the index as level - 1. The list is cleared and refilled, not replaced, so references from
    /// GetInfoList see the new rows.
    /// </summary>
    public List<sTanGeCheAutomobileInfo> LoadData_New(int nTrackId)
    {
        m_lstTanGeCheInfo.Clear();

        District track = MapManager.s_Instance.GetTrackById(nTrackId);

        m_szDiscount = string.Empty;

        // Uses the discount cached from the previous load, as m_fCurDiscount is refreshed further
        // down. 0.25 gives "25% " plus the configured label; 0, and 1 or more, give no text.
        float fCurDiscount = TanGeChe.GetInstance().GetCurDiscount();
        if (fCurDiscount < 1f && fCurDiscount > 0f)
        {
            int nCurDiscount = (int)(fCurDiscount * 100f);

            m_szDiscount = nCurDiscount + "% " + Configures.GetInfo(10124);
        }


        foreach (KeyValuePair<int, AutomobileCfg> pair in Configures.automobile)
        {
            int nAutoId = pair.Key;

            int nPlanetId = 0;
            int nTrackIdTemp = 0;
            int nLevel = 0;

            // 从载具 id 解析出星球识别码、赛道识别码、级别
            DataManager.s_Instance.ParseInfoFromAutomobileId(nAutoId, ref nPlanetId, ref nTrackIdTemp, ref nLevel);

            if (nTrackId != nTrackIdTemp)
            {
                continue;
            }

            sTanGeCheAutomobileInfo autoInfo = new sTanGeCheAutomobileInfo();
            autoInfo.cfg = pair.Value;
            autoInfo.nAutomobileId = nAutoId;
            autoInfo.nPlanetId = nPlanetId;
            autoInfo.nLevel = nLevel;
            autoInfo.nTrackId = nTrackIdTemp;
            // Start value only; each branch below overwrites it.
            autoInfo.eStatus = eTanGeCheAutomobileStatus.unlocked;
            autoInfo.szOffInfo = m_szDiscount;

            // Track level below the vehicle level gives locked; at or above it gives
            // track_reach_level, and also meeting needLv with no energy lock makes it unlocked.
            // Example: track level 7 and a level-6 vehicle with needLv 8 stays track_reach_level.
            if (track.GetLevel() >= nLevel)
            {
                autoInfo.eStatus = eTanGeCheAutomobileStatus.track_reach_level;

                if (track.GetLevel() >= autoInfo.cfg.needLv)
                {
                    if (!ResearchManager.s_Instance.CheckIfBlockedByEnergyLock(autoInfo.nLevel))
                    {
                        autoInfo.eStatus = eTanGeCheAutomobileStatus.unlocked;
                    }
                }
            }
            else
            {
                autoInfo.eStatus = eTanGeCheAutomobileStatus.locked;
            }

            autoInfo.eCostType = DataManager.eCostType.coin;

            int nCurBuyTimes = 0;
            // Base price compounded by the number of earlier purchases on this track; see
            // GetCurPrice.
            autoInfo.dPrice = GetCurPrice(track, autoInfo.nAutomobileId, ref nCurBuyTimes);

            // 折扣
            float fDiscount = MapManager.GetInstance().GetCurDistrict().GetDiscount();
            // The district value is the fraction taken off: 0.2 keeps 80% of the price. At 1 or
            // more the branch is skipped and the price stays undiscounted.
            if (fDiscount < 1f)
            { 
                // 折扣价格在计算的时候，数值最大应该为 1
                float fActuallyDiscount = 1f - fDiscount;
                if (fActuallyDiscount <= 0f)
                {
                    Debug.LogError("price error to 0");
                    fActuallyDiscount = 0f;
                }
                autoInfo.dPrice = autoInfo.dPrice * fActuallyDiscount;
            }

            m_fCurDiscount = fDiscount;

            m_lstTanGeCheInfo.Add(autoInfo);
        }

        int nCashBuyCounter = 0;
        int nMaxCoinBuyLevel = 0;
        // 级别最高的 2 个解锁载具只能用钞票购买
        for (int i = m_lstTanGeCheInfo.Count - 1; i >= 1; i--)
        {
            sTanGeCheAutomobileInfo source = m_lstTanGeCheInfo[i];

            if (source.eStatus == eTanGeCheAutomobileStatus.unlocked)
            {
                source.eCostType = DataManager.eCostType.cash;
                m_lstTanGeCheInfo[i] = source;

                nMaxCoinBuyLevel = source.nLevel;

                nCashBuyCounter += 1;
                if (nCashBuyCounter >= 2)
                {
                    break;
                }
            }
        }

        // 金币最大购买级别为 nMaxCoinBuyLevel - 1，下限为 1
        int nMaxCoinBuyTempLevel = nMaxCoinBuyLevel - 1;
        // In the example above the cap is 5; with no unlocked row past the first, nMaxCoinBuyLevel
        // stays 0 and the cap becomes 1.
        if (nMaxCoinBuyTempLevel < 1)
        {
            nMaxCoinBuyTempLevel = 1;
        }
        // The cap lives on the District, where GetMaxCoinBuyLevel and the random free upgrade
        // check read it.
        track.SetMaxCoinBuyLevel(nMaxCoinBuyTempLevel);


        // 载具的免费问题
        FreeAutoLoop();

        return m_lstTanGeCheInfo;
    }

    public int GetMaxCoinBuyLevel()
    {
        return MapManager.GetInstance().GetCurDistrict().GetMaxCoinBuyLevel();
    }

    public void GetInfoList(ref List<sTanGeCheAutomobileInfo> lstTanGeCheInfo)
    {
        // Hands out the live list itself, not a copy, so later rebuilds change what the caller
        // holds.
        lstTanGeCheInfo = m_lstTanGeCheInfo;
    }

    public List<sTanGeCheAutomobileInfo> LoadData(int nPlanetId, int nTrackId)
    {
        // nPlanetId is ignored; the list depends only on the track.
        return LoadData_New(nTrackId);
    }

    //==========================================================
    // 子功能实现 Begin
    //==========================================================
    public int GetCurWatchAdsFreeCounterIndex()
    {
        return m_nCurWatchAdsFreeCounterIndex;
    }

    // 更新在售载具数据
    public void UpdateCarMallInfo()
    {
        LoadData(MapManager.s_Instance.GetCurPlanet().GetId(), MapManager.s_Instance.GetCurDistrict().GetId());
    }

    // 猜是否需要重新计算开局推荐按钮的推荐结果
    public bool NeedRecommend()
    {
        // True at 0 or below. UpdateNeedRecommend then wraps the counter to 5, giving five false
        // answers (5 down to 1) before the next true.
        return s_nRecommendCount <= 0;
    }

    // 清理推荐计数器
    public void ClearWhenChangeTrack()
    {
        ClearRecommendCount();
    }

    public void ClearRecommendCount()
    {
        s_nRecommendCount = 0;
    }

    // 执行一次检测后调用
    public void UpdateNeedRecommend()
    {
        // 0 becomes -1 and wraps to 5; any positive value just counts down.
        s_nRecommendCount -= 1;
        if (s_nRecommendCount < 0)
        {
            s_nRecommendCount = 5;
        }
    }

    /// <summary>
    /// Coroutine: waits 18 seconds of scaled game time, then drops an ad-free box of that level
    /// onto the current district.
    /// </summary>
    IEnumerator DelayDropFreeBox(int nLevel)
    {
        yield return new WaitForSeconds(18f);
        MapManager.GetInstance().GetCurDistrict().AddBox(AddAutomobileSrcType.Watch_Ads_Free, nLevel);
    }

    //=========================================================
    // 核心计算
    //=========================================================
    public bool CheckIfCanBuy()
    {
        bool bFreeSrc = false;

        // Passes true, the same argument paid purchases use, so this answers whether a paid
        // vehicle would find a free lot.
        if (Main.GetInstance().GetAvailableLot(!bFreeSrc) == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ad purchases may go ahead without a lot because they become a box on the district. Every
    /// other source needs an available lot and a district level at least the vehicle's configured
    /// lv. auto_info is only set on the non-free path. No currency is taken here; DoBuy charges
    /// after this returns true.
    /// </summary>
    public bool BuyOneVehicle(int nAutomobileId, AddAutomobileSrcType src_type, ref AutomobileInfo auto_info)
    {
        // 如果是免费的
        bool bFreeSrc = false; // 分成是否直接加到赛道上的车库，而免费载具是加到路上
        if (src_type == AddAutomobileSrcType.Watch_Ads_Free)
        {
            bFreeSrc = true;
        }

        Lot lot = Main.GetInstance().GetAvailableLot(!bFreeSrc);
        // 场景中是否存在空闲的位置
        if (lot == null && !bFreeSrc)
        {
            return false;
        }

        int nCurLevel = Configures.automobile[nAutomobileId].lv;
        if (nCurLevel > MapManager.GetInstance().GetCurDistrict().GetLevel())
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(11018), NotificationCenter.eCallBackEventType.none, 1f);
            return false;
        }

        if (src_type == AddAutomobileSrcType.Watch_Ads_Free)
        {
            MapManager.GetInstance().GetCurDistrict().AddBox(AddAutomobileSrcType.Watch_Ads_Free, nCurLevel);
        }
        else        
        {
            auto_info = AddNewAutomobile(nAutomobileId, src_type, lot);
            if (auto_info == null)
            {
                Debug.LogError("BuyOneVehicle interrupted");
                return false;
            }
        }

        // 播放购买飞机成功声音
        AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_buy_plane);

        return true;
    }

    /// <summary>
    /// lot must be non-null; BuyOneVehicle only calls this after a lot was found. Returns null
    /// without changes if the lot already holds a vehicle.
    /// </summary>
    public AutomobileInfo AddNewAutomobile(int nAutomobileId, AddAutomobileSrcType src_type, Lot lot)
    {
        TrackInfo trackInfo = MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo();
        // 每个车位上只允许存在一个载具
        if (trackInfo.CheckIfAutoExistAtPos(lot.GetId()))
        {
            Debug.LogError("red alert !!! automobile exists at the lot");
            return null;
        }

        AutomobileInfo autoInfo = new AutomobileInfo();
        autoInfo.SetId(nAutomobileId);
        // 设置载具在路上的下标
        autoInfo.SetPosIndex(lot.GetId());

        // 购买载具
        if (src_type < AddAutomobileSrcType.Loading_Finished)
        {
            autoInfo.SetStatus(AutomobileStatus.Box);
        }
        else 
        {
            autoInfo.SetStatus(AutomobileStatus.Idle);
        }

        // 在数据中向当前赛道添加新的自动载具信息
        trackInfo.AddAutomobile(autoInfo, src_type);

        return autoInfo;
    }

    // bRecommend - 是否推荐于，如果为 true，那么推荐于开局推荐功能
    public bool DoBuy(ref sTanGeCheAutomobileInfo info, bool bRecommend, bool bRipAds = false)
    {
        // Picks the purchase source from the row's cost type, checks the balance, buys, then
        // charges and refreshes. A recommended buy forces the caller's row to coin through the ref
        // and keeps srcType Count, since the coin branch does not change it. Money is only
        // deducted after BuyOneVehicle succeeds, so a full lot or a too-low track level costs
        // nothing.
        AddAutomobileSrcType srcType = AddAutomobileSrcType.Factory_Common;

        if (bRecommend) // 开局推荐
        {
            srcType = AddAutomobileSrcType.Count;
            info.eCostType = DataManager.eCostType.coin;
        }

        //==========================
        // 购买方式设置
        //==========================
        if (info.eCostType == DataManager.eCostType.ads) // 免费
        {
            srcType = AddAutomobileSrcType.Watch_Ads_Free;
        }
        else if (info.eCostType == DataManager.eCostType.cash) // 钞票
        {
            srcType = AddAutomobileSrcType.Factory_Cash;

            // 钞票不够
            if (AccountSystem.s_Instance.GetGreenCash() < info.cfg.cashCost)
            {
                UIMsgBox.s_Instance.ShowMsg(Configures.GetInfo(10033),
                    NotificationCenter.eCallBackEventType.none, 1f);
                return false;
            }
        }
        else // 金币
        {
            // Coin balance is kept per planet and compared with the discounted dPrice.
            if (AccountSystem.s_Instance.GetCoin(MapManager.GetInstance().GetCurPlanet().GetId()) < info.dPrice)
            {
                UIMsgBox.s_Instance.ShowMsg(Configures.GetInfo(10012),
                    NotificationCenter.eCallBackEventType.none, 1f);
                return false;
            }
        }


        AutomobileInfo auto_info = null;
        bool bResult = TanGeChe.s_Instance.BuyOneVehicle(info.nAutomobileId, srcType, ref auto_info);

        if (bResult)
        {
            // 如果是免费的
            if (info.eCostType == DataManager.eCostType.ads)
            {
                // 更新下次免费载具时间
                int nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
                // Restarting the timer and switching to the regular interval make the following
                // FreeAutoLoop find the time not yet elapsed, which clears the free flag.
                SetLastFreeTime(nTrackId, Main.GetSystemTime());
                m_fFreeInterval = Configures.sys.freeVehicle_interval;

                FreeAutoLoop();

                UICPosButtonsContainer uiCPosContainer = UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer;
                uiCPosContainer.FlagLoop();

                UIGetFreeAutoMain uiGetFreeAutoMain = UIManager.GetInstance().GetUI(UIManager.eUIId.get_free_auto_main) as UIGetFreeAutoMain;
                uiGetFreeAutoMain.Open(info.nLevel);

                UITanGeCheMain uiTgcMain = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
                uiTgcMain.CloseTanGeCheMain();
            }
            else
            {
                // Raising the buy count makes this vehicle's next GetCurPrice one priceAdd step
                // higher.
                MapManager.s_Instance.GetCurDistrict().AddBuyTimes(info.nAutomobileId);

                if (info.eCostType == DataManager.eCostType.cash)
                {
                    AccountSystem.s_Instance.SetGreenCash(AccountSystem.s_Instance.GetGreenCash() - info.cfg.cashCost, Def.eUseCashType.none);
                }
                else
                {
                    AccountSystem.GetInstance().DecCoin(MapManager.GetInstance().GetCurPlanet().GetId(), info.dPrice);
    
                    // 载具升级
                    m_automobileinfoRandomFreeLevelUp = auto_info;
                    // The random check is evaluated before !bRecommend, so it also runs, and sets
                    // m_FreeUpgradeCfg, for recommended buys; only the window and the cooldown
                    // reset are skipped.
                    if (CheckIfTriggerRandomFreeLevelUp() &&
                        !bRecommend)
                    {
                        UIRandomLevelUpMain uiRLUMain = UIManager.GetInstance().GetUI(UIManager.eUIId.random_level_up_main) as UIRandomLevelUpMain;
                        uiRLUMain.OpenFreeLevelUpMain();

                        SetLastFreeUpgrdeTime(Main.GetSystemTime());
                    }
                }
            }

            // 推荐里购载具
            if (bRecommend)
            {
                DoSmartRecommend((int)eSmartRecommendReason.complete_recommend_buy);
            }

            // Rebuilt after the purchase so prices include the new buy count and cost types
            // reflect the new free state.
            LoadData_New(MapManager.GetInstance().GetCurDistrict().GetId());
            TriggerRecommendInfoChange();
        }

        return bResult;
    }

    AutomobileInfo m_automobileinfoRandomFreeLevelUp = null;

    public AutomobileInfo GetFreeUpgradeAutomobileInfo()
    {
        return m_automobileinfoRandomFreeLevelUp;
    }

    FreeUpgradeCfg m_FreeUpgradeCfg = null;
    public FreeUpgradeCfg GetFreeUpgradeConfig()
    {
        return m_FreeUpgradeCfg;
    }

    // 购买载具的时候，检测随机条件
    public bool CheckIfTriggerRandomFreeLevelUp()
    {
        // 容错判断
        if (m_automobileinfoRandomFreeLevelUp == null)
        {
            Debug.LogError("error : m_automobileinfoRandomFreeLevelUp == null");
            return false;
        }

        // Checks run in order: track at freeUpgradeUnlockLv, a config row for the gap between the
        // coin cap and the bought level, a random roll within the configured percent, then the
        // cooldown. Example: cap 5 and bought level 3 give gap 2; a rate of 30 passes only when
        // the roll is at most 0.3.
        District track = MapManager.GetInstance().GetCurDistrict();
        if (track.GetLevel() < Configures.sys.freeUpgradeUnlockLv)
        {
            return false;
        }

        int nLruAutomobileId = m_automobileinfoRandomFreeLevelUp.GetId();
        int nTrackId = 0;
        int nLvAutomobileId = 0;
        int nLevel = 0;
        DataManager.GetInstance().ParseInfoFromAutomobileId(nLruAutomobileId, ref nLvAutomobileId, ref nTrackId, ref nLevel);

        int nDiffLevel = track.GetMaxCoinBuyLevel() - nLevel;

        // TryGetValue also stores the row in m_FreeUpgradeCfg, or null when missing, and
        // DoFreeUpgradeAutomobileInfo reads it later, so that method must follow a successful
        // check.
        if (!Configures.automobileFreeUpgrade.TryGetValue(nDiffLevel, out m_FreeUpgradeCfg))
        {
            return false;
        }

        float fRate = m_FreeUpgradeCfg.rate / 100f;
        if (GalsaRelMath.GetRandomValue(0f, 1f) > fRate)
        {
            return false;
        }

        // 还没有到时间
        if ((Main.GetSystemTime() - GetLastFreeUpgrdeTime()).TotalSeconds < Configures.sys.freeUpgradeInterval)
        {
            return false;
        }

        return true;
    }

    // 载具升级
    public int DoFreeUpgradeAutomobileInfo()
    {
        // 容错判断
        if (m_automobileinfoRandomFreeLevelUp == null)
        {
            Debug.LogError("error : m_automobileinfoRandomFreeLevelUp == null");
            return 0;
        }

        // Adds the configured addLevel to the bought level, e.g. level 3 with addLevel 2 becomes
        // the track's level-5 vehicle, writes the new id into the same AutomobileInfo already on
        // the track, and updates its view. Returns 0 when no vehicle was remembered.
        int nAutomobileId = m_automobileinfoRandomFreeLevelUp.GetId();
        int nPlanetId = 0;
        int nTrackId = 0;
        int nLevel = 0;

        // 获得购买载具的信息
        DataManager.GetInstance().ParseInfoFromAutomobileId(nAutomobileId, ref nPlanetId, ref nTrackId, ref nLevel);
        int nUpgradeLevel = nLevel + m_FreeUpgradeCfg.addLevel;

        // 获得获得升级后的载具 id
        int nNewAutomobileId = DataManager.GetInstance().GetAutoId(nTrackId, nUpgradeLevel);

        // 设置新信息
        m_automobileinfoRandomFreeLevelUp.SetId(nNewAutomobileId);

        // 升级界面显示
        MapManager.GetInstance().GetCurDistrict().GetAutomobileViewByInfo(m_automobileinfoRandomFreeLevelUp).SetLevel(nUpgradeLevel);

        return nNewAutomobileId;
    }

    List<Def.sSmartRecommendNode> m_lstSmartRecommendNodes = new List<Def.sSmartRecommendNode>();

    /// <summary>
    /// Compounds the configured price once per earlier purchase on this track: price 100 with
    /// priceAdd 0.1 after 2 buys gives 100 × 1.1 × 1.1 = 121. nCurBuyTimes returns the count used.
    /// </summary>
    public double GetCurPrice(District track, int nAutomobileId, ref int nCurBuyTimes)
    {
        double dCurPrice = 0f;

        AutomobileCfg autoCfg = DataManager.s_Instance.GetAutomobileConfigure(nAutomobileId);
        dCurPrice = autoCfg.price;

        int nBuyTimes = track.GetVehicleBuyTimeById(nAutomobileId);

        nCurBuyTimes = nBuyTimes;

        for (int i = 0; i < nBuyTimes; i++)
        {
            dCurPrice = dCurPrice * (1d + autoCfg.priceAdd);
        }

        return dCurPrice;
    }



    //======================================
    // 对于策划需要的手动推荐条件的设定.Begin
    //======================================
    public void OnTogggleChanged_NoPlane()
    {
        // Toggle handlers copy the UI state into the manual recommendation flags.
        m_bNoPlane = _toggleNoPlane.isOn;
    }

    public void OnTogggleChanged_NoDrop()
    {
        m_bNoDrop = _toggleNoDrop.isOn;
    }

    public void OnClick_OpenRecommendDetailPanel()
    {
        _panelRecommendDetail.SetActive(true);
    }

    public void OnClick_CloseRecommendDetailPanel()
    {
        _panelRecommendDetail.SetActive(false);
    }
    //======================================
    // 对于策划需要的手动推荐条件的设定.End
    //======================================

    //======================================
    // 买入折扣 Timer
    //======================================

    public void SetPriceOffStatus(int nStatus)
    {
        m_nPriceOffAnimationStatus = nStatus;
    }

    public void SetPriceOffPoPoVisible(bool bVisible)
    {
        _imgPriceOff.gameObject.SetActive(bVisible);

        _imgPriceOff_1.gameObject.SetActive(bVisible);
    }

    public bool IsPriceOffPopoVisible()
    {
        return m_bPriceOffPoPoVisible;
    }

    /// <summary>
    /// Places both floating price tags at their start positions and precomputes their motion. x
    /// moves at a constant speed that covers start to end in m_fPriceOffAniTime, e.g. 200 units in
    /// 1 s gives 200 per second. y gets a starting velocity and acceleration from GalsaRelMath for
    /// reaching the summit height in half that time. PriceOffAnimation changes the y velocity as it
    /// runs, so this must be called again before each run.
    /// </summary>
    public void BeginPriceOffAnimation()
    {
        // 页面元素摆放
        s_Instance.SetFreeFlagVisible(false);

        SetPriceOffPoPoVisible(true);

        SetPriceOffStatus(1);
        _imgPriceOff.transform.localPosition = m_vecPriceOffStartPos;

        float fXDistance = m_vecPriceOffEndPos.x - m_vecPriceOffStartPos.x;
        m_vecPriceOffAniSpeed.x = fXDistance / m_fPriceOffAniTime;

        float fYMaxRelDistance = m_vecPriceOffSummitPos.y - m_vecPriceOffStartPos.y;
        float fYMaxTime = m_fPriceOffAniTime * 0.5f;
        m_fPriceOffAniA = GalsaRelMath.GetA(fYMaxRelDistance, fYMaxTime);
        m_fPriceOffAniV0 = GalsaRelMath.GetV0(fYMaxRelDistance, fYMaxTime);

        m_vecPriceOffAniSpeed.y = 0f;

        _imgPriceOff_1.transform.localPosition = m_vecPriceOffStartPos_1;

        fXDistance = m_vecPriceOffEndPos_1.x - m_vecPriceOffStartPos_1.x;
        m_vecPriceOffAniSpeed_1.x = fXDistance / m_fPriceOffAniTime;

        fYMaxRelDistance = m_vecPriceOffSummitPos_1.y - m_vecPriceOffStartPos_1.y;
        fYMaxTime = m_fPriceOffAniTime * 0.5f;
        m_fPriceOffAniA_1 = GalsaRelMath.GetA(fYMaxRelDistance, fYMaxTime);
        m_fPriceOffAniV0_1 = GalsaRelMath.GetV0(fYMaxRelDistance, fYMaxTime);

        m_vecPriceOffAniSpeed_1.y = 0f;
    }

    /// <summary>
    /// Advances both tags by one fixed timestep: x by its constant speed, y by the current vertical
    /// velocity, which then changes by the acceleration. Only the first tag's x decides the end,
    /// where both snap to their end positions together; the test expects the end x to lie right of
    /// the start x.
    /// </summary>
    void PriceOffAnimation()
    {
        if (m_nPriceOffAnimationStatus == 0)
        {
            return;
        }

        vecTempPos = _imgPriceOff.transform.localPosition;

        vecTempPos.x += m_vecPriceOffAniSpeed.x * Time.fixedDeltaTime;
        vecTempPos.y += m_fPriceOffAniV0 * Time.fixedDeltaTime;
        m_fPriceOffAniV0 += m_fPriceOffAniA * Time.fixedDeltaTime;

        _imgPriceOff.transform.localPosition = vecTempPos;

        vecTempPos1 = _imgPriceOff_1.transform.localPosition;

        vecTempPos1.x += m_vecPriceOffAniSpeed_1.x * Time.fixedDeltaTime;
        vecTempPos1.y += m_fPriceOffAniV0_1 * Time.fixedDeltaTime;
        m_fPriceOffAniV0_1 += m_fPriceOffAniA_1 * Time.fixedDeltaTime;

        _imgPriceOff_1.transform.localPosition = vecTempPos1;

        if (vecTempPos.x >= m_vecPriceOffEndPos.x)
        {
            _imgPriceOff.transform.localPosition = m_vecPriceOffEndPos;
            _imgPriceOff_1.transform.localPosition = m_vecPriceOffEndPos_1;

            SetPriceOffStatus(0);
        }
    }

    void EndPriceOffAnimation()
    {
    }

    public void SetFreeFlagVisible(bool bVisible)
    {
    }
    //======================================
    // 买入折扣  Beign
    //======================================

    //======================================
    // 限定推荐次数  Beign
    //======================================

    public void SetRecommendButtonEnabled(bool bEnabled)
    {
    }

    /// <summary>
    /// Smart recommendation counter, set by DoSmartRecommend and reloaded to 3 or 4 by
    /// UpdateSmartRecommendCount when it is 0.
    /// </summary>
    int m_nSmartRecommendCount = 0;

    public int GetSmartRecommendCount()
    {
        return m_nSmartRecommendCount;
    }

    /// <summary>
    /// True exactly when the counter is 0, i.e. when a fresh recommendation is due to be pushed.
    /// </summary>
    public bool CheckIfPushSmartRecommendResult()
    {
        if (m_nSmartRecommendCount == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recommended level and vehicle id from the last SmartRecommend; both are 0 until it first
    /// succeeds.
    /// </summary>
    Def.sSmartRecommendNode m_CurSelectedNode;
    public void UpdateSmartRecommendCount()
    {
        // At 0 it counts vehicles on the track whose id equals the recommended one. An even count,
        // including none, reloads the counter to 4; an odd count reloads it to 3, so two matching
        // vehicles give 4. Any other value, including a negative one, is only logged.
        if (m_nSmartRecommendCount == 0)
        {
            m_szSmartRecommendDetail += "计数器当前值等于0，判断场景上推荐等级的载具是奇是偶......\n";
            LinkedList<AutomobileInfo> lstAutoInfo = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles();

            int nCounter = 0;
            foreach (AutomobileInfo Info in lstAutoInfo)
            {
                if (m_CurSelectedNode.nAutoId == Info.GetId())
                {
                    nCounter += 1;
                }
            }

            if (nCounter % 2 == 0)
            {
                m_nSmartRecommendCount = 4;
                m_szSmartRecommendDetail += "是偶数，计数器重置为：" + m_nSmartRecommendCount + "\n";
            }
            else
            {
                m_nSmartRecommendCount = 3;
                m_szSmartRecommendDetail += "是奇数，计数器重置为：" + m_nSmartRecommendCount + "\n";
            }
        }
        else
        {
            m_szSmartRecommendDetail += "计数器当前值等于" + m_nSmartRecommendCount + "\n";
        }
    }

    // 智能推荐算法从该刷出
    public void SmartRecommend()
    {
        // Rebuilds the list, then takes the vehicle of the track's current level and uses its
        // configured recommend level as the pick; the recommended id is the same track's vehicle
        // at that level. Listeners get the level through eventOnRecommendInfo. If the
        // current-level vehicle has no config, the previous pick stays and no event fires.
        District track = MapManager.GetInstance().GetCurDistrict();
        LoadData_New(track.GetId());

        // 以获得数据为准
        AutomobileCfg autoCfg = null;
        int nCurLevel = track.GetLevel();
        int nCurTrackId = track.GetId();
        int nCurAutoId = DataManager.GetInstance().GetAutoId(nCurTrackId, nCurLevel);

        if (!Configures.automobile.TryGetValue(nCurAutoId, out autoCfg))
        {
            Debug.LogError("invalid auto info");
            return;
        }

        m_CurSelectedNode.nLevel = autoCfg.recommend;
        m_CurSelectedNode.nAutoId = DataManager.GetInstance().GetAutoId(nCurTrackId, autoCfg.recommend);

        TriggerRecommendInfoChange();
    }

    public event delegateOnRecommendInfo eventOnRecommendInfo;
    public void TriggerRecommendInfoChange()
    {
        if (eventOnRecommendInfo != null)
        {
            eventOnRecommendInfo(m_CurSelectedNode.nLevel);
        }
    }

    /// <summary>
    /// Sums 2^(nHighLevel - nCurLevel) consecutive purchases of the current vehicle, each priceAdd
    /// higher than the last, starting from its current price, which is also returned through
    /// dCurPrice. Example: gap 2, price 100, priceAdd 0.1 gives 100 + 110 + 121 + 133.1 = 464.1. A
    /// gap of 0 or less yields just the current price.
    /// </summary>
    public double GetCostForUpgraeToTheHighLevel(District track, int nCurAutoId, int nCurLevel, int nHighLevel, ref double dCurPrice)
    {
        double dPrice = 0f;

        // 偏移级别
        int nDiffLevel = nHighLevel - nCurLevel;
        double dDiffTimes = Mathf.Pow(2, nDiffLevel);
        AutomobileCfg autoCfg = Configures.automobile[nCurAutoId];

        int nBuyTimes = 0;
        dCurPrice = GetCurPrice(track, nCurAutoId, ref nBuyTimes);

        double dTempPrice = dCurPrice;
        dPrice = dTempPrice;
        for (int i = 0; i < dDiffTimes - 1d; i++)
        {
            dTempPrice = dTempPrice * (1d + autoCfg.priceAdd);
            dPrice += dTempPrice;
        }

        return dPrice;
    }

    //==========================================
    // 从小到大插入
    //==========================================
    public void InsertSortSmartRecommendNode(Def.sSmartRecommendNode new_node)
    {
        // Keeps m_lstSmartRecommendNodes in ascending cost order. The new node goes before the
        // first node that costs more, so equal costs keep arrival order; with an empty list or no
        // costlier node it is appended.
        bool bAdded = false;
        for (int i = 0; i < m_lstSmartRecommendNodes.Count; i++)
        {
            Def.sSmartRecommendNode eSmartNode = m_lstSmartRecommendNodes[i];
            if (new_node.dCostForUpgradeToTheHighLevel < eSmartNode.dCostForUpgradeToTheHighLevel)
            {
                m_lstSmartRecommendNodes.Insert(i, new_node);
                bAdded = true;
                break;
            }
        }

        if (bAdded == false)
        {
            m_lstSmartRecommendNodes.Add(new_node);
        }
    }

    public int GetCurSelecetedLevel()
    {
        return m_CurSelectedNode.nLevel;
    }

    // 限地载具升级
    public System.DateTime GetLastFreeUpgrdeTime()
    {
        return m_dtLastFreeUpgradeTime;
    }

    public void SetLastFreeUpgrdeTime(System.DateTime dtTime)
    {
        m_dtLastFreeUpgradeTime = dtTime;
    }

    // 统计用的信息：赛道 id、重置次数、载具级别
    public int GenerateStatsInfo(int nAutoLevel)
    {
        // Packs three numbers into one int as track × 1000 + prestige × 100 + level: track 3,
        // prestige 2, level 15 gives 3215. The fields stay distinct only while the level is below
        // 100 and the prestige count below 10.
        District track = MapManager.GetInstance().GetCurDistrict();
        return track.GetId() * 1000 + track.GetPrestigeTimes() * 100 + nAutoLevel;
    }
}
