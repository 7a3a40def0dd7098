/*
 * Drives feature unlocking and hint arrows for registered UI views. Update records touch
 * timestamps every frame and runs MainLoop every sixth frame. MainLoop evaluates triggers, then
 * shows or hides views gated by open configs, then places arrows on guide views whose trigger tip
 * step is active. Views register through AddOpenViewObject and AddGuideViewObject, where
 * type-specific filters keep only the candidate worth pointing at, such as the best admin or an
 * affordable vehicle. Group ids let only one view per group show an arrow, and clicking a view
 * completes its tip and frees that group.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIViewGuide : MonoBehaviour
{
    private long _mouseDownTime;
    /// <summary>
    /// Stays 0 until the first release, so until then GetNoTouchScreenTime returns the raw current
    /// timestamp.
    /// </summary>
    private long _mouseUpTime;
    /// <summary>
    /// Keyed by GameObject name; holds views whose open condition was still unmet when they
    /// registered.
    /// </summary>
    public Dictionary<string, ViewGuideScript> _openViews = new Dictionary<string, ViewGuideScript>();
    public Dictionary<string, ViewGuideScript> _guideViews = new Dictionary<string, ViewGuideScript>();
    /// <summary>
    /// Names already switched to Show, so CheckOpenViewsStatus stops re-evaluating them while they
    /// stay shown.
    /// </summary>
    private Dictionary<string, bool> _openedButtons = new Dictionary<string, bool>();
    /// <summary>
    /// Maps a group id to the view holding that group's arrow; only ids above 0 are ever claimed.
    /// </summary>
    private Dictionary<int, ViewGuideScript> _groupViews = new Dictionary<int, ViewGuideScript>();
    private readonly int _updateInterval = 6;
    private int _updateTimes;
    public static UIViewGuide s_Instance;
    /// <summary>
    /// Appended on every registration with no duplicate check, and handled by
    /// CheckBigMapTrackInfoViews rather than the generic arrow loop.
    /// </summary>
    private List<ViewGuideScript> _mapTrackInfoViews = new List<ViewGuideScript>();

    public static UIViewGuide GetInstance()
    {
        return s_Instance;
    }

    public void Awake()
    {
        s_Instance = this;
    }

    private void Start()
    {
        // 常亮
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Update()
    {
        InputMouseListener();

        _updateTimes++;
        if (_updateTimes % _updateInterval == 0)
        {
            MainLoop();
        }
    }

    public void MainLoop()
    {
        if (!s_Instance)
        {
            return;
        }

        // Open status is updated before arrows because CheckViewArrowStatus reads it through
        // GetViewIsOpened, so a view opened in this tick can get its arrow in the same tick.
        Controllers.trigger.Check();
        CheckOpenViewsStatus();
        CheckViewArrowStatus();
    }

    private void InputMouseListener()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _mouseDownTime = SystemTime.GetInstance().GetTimestamp();
            // The early return means that when a press and a release fall in the same frame, only
            // the press time is recorded.
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _mouseUpTime = SystemTime.GetInstance().GetTimestamp();
        }
    }

    /// <summary>
    /// Time since the last left-button release, in whatever unit SystemTime timestamps use.
    /// </summary>
    public long GetNoTouchScreenTime()
    {
        long tm = SystemTime.GetInstance().GetTimestamp();
        return tm - _mouseUpTime;
    }

    /// <summary>
    /// Views with no open config are never tracked, and neither are views whose condition already
    /// holds. Dictionary.Add throws if a second view registers under a name that is already
    /// tracked.
    /// </summary>
    public void AddOpenViewObject(ViewGuideScript guideObj)
    {
        ViewOpenCfg viewCfg = GetViewOpenCfgByName(guideObj.name);
        if (viewCfg == null)
            return;
        if (Controllers.trigger.CheckCfgCondition(viewCfg.condition))
        {
            return;
        }

        Debug.Log("addOpenViewObject: " + guideObj.name);
        _openViews.Add(guideObj.name, guideObj);
    }

    /// <summary>
    /// Only views named by at least one user trigger tip step are considered, and the first
    /// non-null component reference decides which filter runs. Always returns null.
    /// </summary>
    public TriggerTipsStepInfo AddGuideViewObject(ViewGuideScript guideObj)
    {
        int count = GetTriggerTipsInfoByName(guideObj.name).Count;
        if (count > 0)
        {
            if (guideObj.AdminCounter != null)
            {
                AddAdminCouterTips(guideObj);
            }
            else if (guideObj.AdventureCounter != null)
            {
                AddAdventureCouterTips(guideObj);
            }
            else if (guideObj.BigMapTrackInfo != null)
            {
                AddBigMapTrackInfo(guideObj);
            }
            else if (guideObj.VehicleCounter != null)
            {
                AddVehicleCounterTips(guideObj);
            }
            else if (guideObj.ZengShouCounter != null)
            {
                AddZenshouCounterTips(guideObj);
            }
            else if (guideObj.MainLand != null)
            {
                AddMainLandTips(guideObj);
            }
            else if (guideObj.SkillPointCounter != null)
            {
                AddSkillPointCounterTips(guideObj);
            }
            else if (guideObj.UIResearchCounter != null)
            {
                AddResearchCounterTips(guideObj);
            }
            else
            {
                _guideViews.Add(guideObj.name, guideObj);
            }
        }

        return null;
    }

    /// <summary>
    /// Registers the view only if its counter holds the same info object as the highest available
    /// admin; an idx of -1 means no admin qualifies. A qualifying view replaces any earlier one of
    /// the same name.
    /// </summary>
    private void AddAdminCouterTips(ViewGuideScript guideObj)
    {
        var uiAdmin = UIManager.GetInstance().GetUI(UIManager.eUIId.admin_main) as UIAdminMain;

        int idx = -1;
        UIAdministratorCounter highLevelCounter = uiAdmin.GetHighestAndAvailableAdmin(ref idx);
        UIAdministratorCounter adminCounter = guideObj.AdminCounter;
        if ((idx == -1) || adminCounter == null || adminCounter.GetInfo() == null)
        {
            return;
        }

        if ((object)highLevelCounter.GetInfo() != (object)adminCounter.GetInfo())
        {
            return;
        }

        if (_guideViews.ContainsKey(guideObj.name))
        {
            _guideViews[guideObj.name] = guideObj;
        }
        else
        {
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// Keeps the view only when its counter is the very object the adventure screen reports as best
    /// quality.
    /// </summary>
    private void AddAdventureCouterTips(ViewGuideScript guideObj)
    {
        var uiAdventure = UIManager.GetInstance().GetUI(UIManager.eUIId.adventure_main) as UIAdventureMain;

        UIAdventureCounter highLevelCounter = uiAdventure.GetBestQualityCounter();
        UIAdventureCounter adventureCounter = guideObj.AdventureCounter;
        if (highLevelCounter == null)
        {
            return;
        }

        if (highLevelCounter != adventureCounter)
        {
            return;
        }

        if (_guideViews.ContainsKey(guideObj.name))
        {
            _guideViews[guideObj.name] = guideObj;
        }
        else
        {
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// No filtering happens here; the target track is chosen on each tick in
    /// CheckBigMapTrackInfoViews.
    /// </summary>
    private void AddBigMapTrackInfo(ViewGuideScript guideObj)
    {
        _mapTrackInfoViews.Add(guideObj);
    }

    /// <summary>
    /// Registers only the counter for the level that GetGuideVehicleCounter picks at registration
    /// time.
    /// </summary>
    private void AddVehicleCounterTips(ViewGuideScript guideObj)
    {
        UIVehicleCounter highLevelCounter = GetGuideVehicleCounter();
        UIVehicleCounter vehicleCounter = guideObj.VehicleCounter;
        if (highLevelCounter == null)
        {
            return;
        }

        if (highLevelCounter != vehicleCounter)
        {
            return;
        }

        if (_guideViews.ContainsKey(guideObj.name))
        {
            _guideViews[guideObj.name] = guideObj;
        }
        else
        {
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// An existing entry whose counter can still prestige is kept. Otherwise the new view replaces
    /// it, even if the new one cannot prestige. A new name is added only when its counter can
    /// prestige.
    /// </summary>
    private void AddZenshouCounterTips(ViewGuideScript guideObj)
    {
        UIZengShouCounter zengShouCounter = guideObj.ZengShouCounter;
        if (zengShouCounter == null)
        {
            return;
        }

        if (_guideViews.ContainsKey(guideObj.name))
        {
            UIZengShouCounter original = _guideViews[guideObj.name].ZengShouCounter;
            if (CheckZenshouCounterCanPrestige(original))
            {
                return;
            }
            _guideViews[guideObj.name] = guideObj;
        }
        else if (CheckZenshouCounterCanPrestige(zengShouCounter))
        {
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// The first view per name wins, and it is added only while its planet is still locked.
    /// </summary>
    private void AddMainLandTips(ViewGuideScript guideObj)
    {
        UIMainLand mainLand = guideObj.MainLand;
        if (mainLand == null)
        {
            return;
        }
        if (_guideViews.ContainsKey(guideObj.name))
        {
            return;
        }
        int planetId = mainLand.GetPlanetId();
        Planet planet = MapManager.GetInstance().GetPlanetById(planetId);
        if (!planet.IsUnlocked())
        {
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// Only the counter selling one fixed mall item id is registered, and only once per name.
    /// </summary>
    private void AddSkillPointCounterTips(ViewGuideScript guideObj)
    {
        PreSkillPointCounter skillPointCounter = guideObj.SkillPointCounter;
        if (skillPointCounter == null)
        {
            return;
        }
        if (_guideViews.ContainsKey(guideObj.name))
        {
            return;
        }
        MallItemInfo item = skillPointCounter.GetMallItemInfo();
        int itemId = 50104;
        if (item.GetId() != itemId)
        {
            return;
        }
        _guideViews.Add(guideObj.name, guideObj);
    }

    /// <summary>
    /// Research counters are skipped while their status is none or completed; otherwise the latest
    /// registration replaces the earlier one.
    /// </summary>
    private void AddResearchCounterTips(ViewGuideScript guideObj)
    {
        ResearchCounter counter = guideObj.UIResearchCounter;
        if (counter == null)
        {
            return;
        }
        EnergyLockInfo info = counter.GetInfo();
        if (info.GetStaus() == EnergyLockStatus.none || info.GetStaus() == EnergyLockStatus.completed)
        {
            return;
        }
        if (_guideViews.ContainsKey(guideObj.name))
        {
            ViewGuideScript original = _guideViews[guideObj.name];
            Debug.Log("AddGuideViewObject: " + guideObj.name);
            _guideViews[guideObj.name] = guideObj;
        }
        else
        {
            Debug.Log("AddGuideViewObject: " + guideObj.name);
            _guideViews.Add(guideObj.name, guideObj);
        }
    }

    /// <summary>
    /// Both ids at 0 means the counter was never assigned, or was reset by OnDestroy, so it cannot
    /// prestige. Example: with 2 prestiges done and a maximum of 3, nextTimes is 3 and passes; with
    /// 3 done it is 4 and fails. Holding exactly the cost counts as enough.
    /// </summary>
    private bool CheckZenshouCounterCanPrestige(UIZengShouCounter counter)
    {
        int trackId = counter.GetTrackId();
        int planetId = counter.GetPlanetId();
        if (trackId == 0 && planetId == 0)
        {
            return false;
        }
        
        District track = MapManager.GetInstance().GetTrackById(trackId);
        int nextTimes = track.GetPrestigeTimes() + 1;
        int maxTimes = DataManager.GetInstance().GetMaxPrestigeTimes(trackId);
        if (nextTimes > maxTimes)
        {
            return false;
        }
        double needCoin = DataManager.GetInstance().GetPrestigeCost(trackId, nextTimes);
        double holdCoin = AccountSystem.GetInstance().GetCoin(planetId);
        if (needCoin > holdCoin)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The first ad-cost entry wins outright. Otherwise the list is walked in order while the
    /// current level's price is recorded. A higher level is skipped if its price exceeds that price
    /// times 2 to the power of the level gap. The first remaining level that costs coins, is
    /// unlocked and is affordable on the current planet is chosen; null if none.
    /// </summary>
    private UIVehicleCounter GetGuideVehicleCounter()
    {
        int curDistrict = MapManager.GetInstance().GetCurDistrict().GetId();
        int curPlanet = MapManager.GetInstance().GetCurPlanet().GetId();
        double curCoin = AccountSystem.GetInstance().GetCoin(curPlanet);

        List<TanGeChe.sTanGeCheAutomobileInfo> vehicleInfoAry = new List<TanGeChe.sTanGeCheAutomobileInfo>();
        TanGeChe.GetInstance().GetInfoList(ref vehicleInfoAry);
        int curLevel = TanGeChe.GetInstance().GetCurSelecetedLevel();
        double curPrice = 0;
        int guideLevel = -1;

        for (int i = 0; i < vehicleInfoAry.Count; i++)
        {
            TanGeChe.sTanGeCheAutomobileInfo info = vehicleInfoAry[i];
            if (info.eCostType == DataManager.eCostType.ads)
            {
                guideLevel = info.nLevel;
                break;
            }
        }

        if (guideLevel == -1)
        {
            for (int i = 0; i < vehicleInfoAry.Count; i++)
            {
                TanGeChe.sTanGeCheAutomobileInfo info = vehicleInfoAry[i];
                if (info.nLevel == curLevel)
                {
                    curPrice = info.dPrice;
                }
                else if (info.nLevel > curLevel)
                {
                    // Example: current level 3 at price 100 gives level 5 a bound of 100 x 4 =
                    // 400. curPrice stays 0 until the current level's entry is reached, so higher
                    // levels listed before it are skipped unless their price is 0 or less.
                    if (info.dPrice > (curPrice * System.Math.Pow(2, (info.nLevel - curLevel))))
                    {
                        continue;
                    }
                    // Doubling both sides leaves the test as a price no higher than the coins
                    // held.
                    if (info.eCostType == DataManager.eCostType.coin &&
                        info.eStatus == TanGeChe.eTanGeCheAutomobileStatus.unlocked &&
                        info.dPrice * 2 <= curCoin * 2)
                    {
                        guideLevel = info.nLevel;
                        break;
                    }
                }
            }
        }

        if (guideLevel == -1)
        {
            return null;
        }

        return UITanGeCheMain.GetInstance().GetVehicleCounterByLevel(guideLevel);
    }

    /// <summary>
    /// Returns the first locked track, in dictionary enumeration order, whose bound planet holds at
    /// least its configured unlock cost, or null.
    /// </summary>
    private District GetCanUnlockMapTrackInfo()
    {
        Dictionary<int, District> tracks = MapManager.GetInstance().GetTrackDic();
        District result = null;
        foreach (int trackId in tracks.Keys)
        {
            District track = tracks[trackId];
            int trckId = track.GetId();
            int planetId = track.GetBoundPlanet().GetId();
            if (!track.IsUnlocked())
            {
                double unlockCost = Configures.track[trckId].unlockCost;
                if (AccountSystem.GetInstance().GetCoin(planetId) >= unlockCost)
                {
                    result = track;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Scrolls the tracks list to the counter's planet for one specific tip id, only while the list
    /// is visible and the arrow is not yet shown. Because it is called just before Show, the scroll
    /// happens on the change to shown.
    /// </summary>
    private void CheckUIScrollTo(ViewGuideScript view)
    {
        UITracksManager uiTracksManager = UIManager.GetInstance().GetUI(UIManager.eUIId.tracks_manager) as UITracksManager;
        if (view.GetTipsInfo().GetId() == 604 && 
            uiTracksManager.IsVisible() && 
            view.GetArrowStatus() != ViewGuideStatusType.Show)
        {
            uiTracksManager.SetScrollPosition(view.ZengShouCounter.GetPlanetId());
        }
    }

    /// <summary>
    /// With no unlockable track nothing changes. Otherwise the arrows of views for every other
    /// track are hidden. While the target's planet is locked, the target view keeps its previous
    /// arrow state.
    /// </summary>
    private void CheckBigMapTrackInfoViews()
    {
        UIFreshGuideMain uiFreshGuide = UIManager.GetInstance().GetUI(UIManager.eUIId.fresh_guide_main) as UIFreshGuideMain;

        District towardDistrict = GetCanUnlockMapTrackInfo();

        if (towardDistrict == null)
        {
            return;
        }

        ViewGuideScript filterViewObj = null;
        for (int i = 0; i < _mapTrackInfoViews.Count; i++)
        {
            ViewGuideScript viewObj = _mapTrackInfoViews[i];
            // If several registered views share the target track, the last one in the list is
            // used.
            if (towardDistrict.GetId() == viewObj.BigMapTrackInfo.GetTrack().GetId())
            {
                filterViewObj = _mapTrackInfoViews[i];
            }
            else
            {
                viewObj.SetArrowStatus(ViewGuideStatusType.Hidden);
            }
        }

        if (!towardDistrict.GetBoundPlanet().IsUnlocked())
        {
            return;
        }

        if (filterViewObj != null)
        {
            List<TriggerTipsStepInfo> tipsInfos = GetTriggerTipsInfoByName(filterViewObj.name);
            // Shows the arrow with the first activated tip. While the fresh-player guide runs, or
            // when no tip is active, the arrow ends hidden.
            for (int i =0; i< tipsInfos.Count;i++)
            {
                TriggerTipsStepInfo info = tipsInfos[i];
                if (!info.GetActivated())
                {
                    filterViewObj.SetArrowStatus(ViewGuideStatusType.Hidden);
                    continue;
                }

                if (uiFreshGuide.CheckIsGuideDoing())
                {
                    filterViewObj.SetArrowStatus(ViewGuideStatusType.Hidden);
                    continue;
                }

                filterViewObj.SetTipsInfo(info);
                filterViewObj.SetArrowStatus(ViewGuideStatusType.Show);
                break;
            }
        }
    }

    /// <summary>
    /// A view that is already opened and still shown is skipped, and an unmet condition hides it. A
    /// met condition shows it, unless its config requires the unlock panel; then the panel is asked
    /// to display it on every tick until the view reports the panel was shown.
    /// </summary>
    private void CheckOpenViewsStatus()
    {
        Dictionary<string, ViewGuideScript>.KeyCollection keyColl = _openViews.Keys;
        foreach (string name in keyColl)
        {
            string vName = name;
            ViewOpenCfg viewCfg = GetViewOpenCfgByName(vName);
            ViewGuideScript viewObj = _openViews[name];
            if (_openedButtons.ContainsKey(vName) && viewObj.GetOpenStatus() == ViewGuideStatusType.Show)
                continue;

            if (!Controllers.trigger.CheckCfgCondition(viewCfg.condition))
            {
                viewObj.SetViewOpenStatus(ViewGuideStatusType.Hidden);
                continue;
            }

            if (viewCfg.showUnlock)
            {
                if (viewObj.IsShowedUnlockPanel)
                {
                    viewObj.SetViewOpenStatus(ViewGuideStatusType.Show);
                    _openedButtons.Add(vName, true);
                }
                else
                {
                    var uiUnlock = UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_main) as UIUnlockMain;
                    uiUnlock.ShowUnlockPanel(viewObj);
                }
            }
            else
            {
                viewObj.SetViewOpenStatus(ViewGuideStatusType.Show);
                _openedButtons.Add(vName, true);
            }

        }
    }

    /// <summary>
    /// For each opened guide view, the first activated tip is chosen, but none is chosen while the
    /// fresh-player guide runs. Without a tip, a visible arrow is hidden and its group is freed.
    /// With a tip, the info is stored and the arrow is shown unless the group is already claimed.
    /// Ids of 0 or less are never claimed, so those views always show.
    /// </summary>
    private void CheckViewArrowStatus()
    {
        Dictionary<string, ViewGuideScript>.KeyCollection keyColl = _guideViews.Keys;
        UIFreshGuideMain uiFreshGuide = UIManager.GetInstance().GetUI(UIManager.eUIId.fresh_guide_main) as UIFreshGuideMain;

        foreach (string name in keyColl)
        {
            string viewName = name;

            List<TriggerTipsStepInfo> tipsInfos = GetTriggerTipsInfoByName(viewName);
            ViewGuideScript viewObj = _guideViews[name];

            if (!GetViewIsOpened(name))
                continue;

            if (viewObj == null)
                continue;

            bool isGuideDoing = uiFreshGuide.CheckIsGuideDoing();
            TriggerTipsStepInfo currTipsInfo = null;
            for (int i = 0; i < tipsInfos.Count; i++)
            {
                TriggerTipsStepInfo info = tipsInfos[i];
                if (!info.GetActivated())
                {
                    continue;
                }
                if (isGuideDoing)
                {
                    continue;
                }
                currTipsInfo = info;
                break;
            }

            int groupId = viewObj.GroupID;
            if (currTipsInfo == null)
            {
                if (viewObj.GetArrowStatus() != ViewGuideStatusType.Hidden)
                {
                    if (_groupViews.ContainsKey(groupId))
                    {
                        _groupViews.Remove(groupId);
                    }
                    viewObj.SetArrowStatus(ViewGuideStatusType.Hidden);
                }
                continue;
            }

            viewObj.SetTipsInfo(currTipsInfo);
            // A claimed group also covers the view that claimed it, so that view's arrow is not
            // set again on later ticks.
            if (_groupViews.ContainsKey(groupId))
            {
                continue;
            }

            if (groupId > 0)
            {
                _groupViews.Add(groupId, viewObj);
            }

            CheckUIScrollTo(viewObj);
            viewObj.SetArrowStatus(ViewGuideStatusType.Show);
        }

        CheckBigMapTrackInfoViews();
    }

    /// <summary>
    /// Views not gated by any open config count as opened.
    /// </summary>
    private bool GetViewIsOpened(string viewName)
    {
        if (!_openViews.ContainsKey(viewName))
            return true;

        return _openViews[viewName].GetOpenStatus() == ViewGuideStatusType.Show;
    }

    /// <summary>
    /// Calls the trigger controller's Init on every lookup, then gathers each user tip step whose
    /// configured button name equals funcName, in dictionary enumeration order.
    /// </summary>
    private List<TriggerTipsStepInfo> GetTriggerTipsInfoByName(string funcName)
    {
        Controllers.trigger.Init();
        List<TriggerTipsStepInfo> result = new List<TriggerTipsStepInfo>();
        Dictionary<int, TriggerTipsStepInfo> tipsSteps = Models.GetInstance().GetUserInfo().GetTriggerTips().GetSteps();
        Dictionary<int, TriggerTipsStepInfo>.KeyCollection keys = tipsSteps.Keys;

        foreach (int id in keys)
        {
            TriggerTipsStepInfo info = tipsSteps[id];
            if (info.GetConfigure().functionBtn != funcName)
                continue;

            result.Add(info);
        }
        return result;
    }

    /// <summary>
    /// A linear scan that returns the first config whose button name matches, or null.
    /// </summary>
    public ViewOpenCfg GetViewOpenCfgByName(string funcName)
    {
        ViewOpenCfg result = null;
        Dictionary<int, ViewOpenCfg>.KeyCollection keys = Configures.viewOpen.Keys;
        foreach (int id in keys)
        {
            ViewOpenCfg cfg = Configures.viewOpen[id];
            if (cfg.functionBtn != funcName)
                continue;

            result = cfg;
            break;
        }
        return result;
    }

    /// <summary>
    /// Hides the arrow, reports the tip as finished, frees the group named in the tip's config, and
    /// clears the stored tip so the next arrow check chooses afresh. With no stored tip, only the
    /// arrow is hidden.
    /// </summary>
    public void OnClickedByButton(ViewGuideScript viewGuide)
    {
        string viewName = viewGuide.name;
        TriggerTipsStepInfo tipsInfo = viewGuide.GetTipsInfo();
        viewGuide.SetArrowStatus(ViewGuideStatusType.Hidden);
        if (tipsInfo != null)
        {
            Controllers.trigger.ClickFinish(tipsInfo.GetId());
            if (_groupViews.ContainsKey(viewGuide.GetTipsInfo().GetConfigure().group))
            {
                _groupViews.Remove(viewGuide.GetTipsInfo().GetConfigure().group);
            }
            viewGuide.SetTipsInfo(null);
        }
    }
}
