/*
 * Builds one Planet object per planet config and one District per track id listed in it, binds
 * each to its saved model, and keeps both in id-keyed dictionaries. It owns the current planet and
 * district. EnterDistrict switches them, taking the old district offline and the new one online,
 * and UnLockPlanet, UnLockDistrict and PreEnterRace all end in it. Offline earnings work as a
 * pair: RecordHardOfflineStartTime stamps every track when the app pauses, and
 * CalculateHardOfflineGain later turns the elapsed time into collectable gain for each unlocked
 * track. Listeners learn of planet and track entry, level-ups and DPS changes through events.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class MapManager : MonoBehaviour
{

    public static MapManager s_Instance;
    public GameObject _containerPlanets;

    /// <summary>
    /// Keyed by planet config id and filled by InitPlanetsAndTracks.
    /// </summary>
    private Dictionary<int, Planet> m_dicPlanets = new Dictionary<int, Planet>();
    /// <summary>
    /// Keyed by track config id across all planets, so a track id repeated on a later planet
    /// replaces the earlier entry, since the indexer overwrites.
    /// </summary>
    private Dictionary<int, District> m_dicTracks = new Dictionary<int, District>();

    public Planet m_CurPlanet = null;
    public District m_CurDistrict = null;

    public delegate void delegateOnEnterPlanet(int nPlanetId);
    public event delegateOnEnterPlanet eventOnEnterPlanet;

    public delegate void delegateOnEnterTrack(int nTrackId);
    public event delegateOnEnterTrack eventOnEnterTrack;

    public delegate void delegateOnDpsChanged(double dDps);
    public event delegateOnDpsChanged eventOnDpsChanged;

    public delegate void delegateOnTrackPrestige(int nTrackId, int nRebuildCount);
    public event delegateOnTrackPrestige eventOnTrackPrestige;

    public delegate void delegateOnTrackLevelUp(int nTrackId, int nOldLevel);
    public event delegateOnTrackLevelUp eventOnTrackLevelUp;

    /// <summary>
    /// Target of a delayed entry, set by PreEnterRace and read by DoEnterTrack.
    /// </summary>
    private int m_nToEnterRace_PlanetId;
    private int m_nToEnterRace_DistrictId;
    /// <summary>
    /// Seconds left before the pending entry fires; zero or less means nothing is pending.
    /// </summary>
    private float m_fPreEnterRaceLoopTime = 0;
    public int m_nCurSelctedIndex;
    private void Awake()
    {
        s_Instance = this;
    }
    public static MapManager GetInstance()
    {
        return s_Instance;
    }
    public void OnDpsChanged(double dDps)
    {
        // Invoking an event with no subscribers would throw on the null delegate, so each trigger
        // checks first.
        if (eventOnDpsChanged != null)
        {
            eventOnDpsChanged(dDps);
        }
    }
    public void MainLoop()
    {
        // Called once a second from MainController; ticks every track on every planet, locked or
        // not.
        foreach (KeyValuePair<int, District> item in m_dicTracks)
        {
            item.Value.MainLoop();
        }
    }

    public void TriggerEvent_EnterTrack(int nTrackId)
    {
        if (eventOnEnterTrack != null)
        {
            eventOnEnterTrack(nTrackId);
        }
    }

    public void InitPlanetsAndTracks()
    {
        foreach (KeyValuePair<int, PlanetCfg> planet_item in Configures.planet)
        {
            int nCfgId = planet_item.Key;
            PlanetCfg planetCfg = planet_item.Value;

            GameObject goplanetview = ResourceManager.s_Instance.NewPlanet();
            Planet planet = (Planet)goplanetview.GetComponent<Planet>();
            planet.name = "planet" + nCfgId;
            m_dicPlanets[nCfgId] = planet;

            PlanetInfo modelPlanet = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(nCfgId);
            planet.SetModelPlanet(modelPlanet);       //确认星球解锁状态
            planet.SetId(nCfgId);

            // The planet's coin balance in AccountSystem is seeded from the saved gold on every
            // start.
            AccountSystem.GetInstance().SetCoin(planet.GetId(), modelPlanet.GetGold());

            for (int i = 0; i < planetCfg.trackId.Count; i++)
            {
                int nTrackId = planetCfg.trackId[i];
                GameObject go = ResourceManager.s_Instance.NewTrack();
                District track = (District)go.GetComponent<District>();
                track.SetId(nTrackId);
                // The index is the track's position in its planet's config list, counting from 0,
                // not its id.
                track.SetIndex(i);
                track.name = "track" + nTrackId;
                m_dicTracks[nTrackId] = track;      //添加track点

                TrackInfo modelTrack = modelPlanet.GetTrackWithId(nTrackId);     //添加track星球
                track.SetModelTrackInfo(modelTrack);
                planet.AddTrack(track);
            }
        }

        // m_CurDistrict is still null here, so this first EnterDistrict call never takes the
        // same-track early return.
        int nCurPlanetId = Models.GetInstance().GetUserInfo().GetCurPlanetId();
        int nCurTrackId = Models.GetInstance().GetUserInfo().GetCurTrackId();
        MapManager.GetInstance().EnterDistrict(nCurPlanetId, nCurTrackId);      //加载存档数据

        // Runs the resume path once at startup, which turns the time the game was closed into
        // offline gain.
        MainController.GetInstance().ResumeApplication();
    }

    private void FixedUpdate()
    {
    }

    private void Start()
    {
        AdsManager.GetInstance().eventOnWatchAdsCompleted += Handle_EventOnWatchAdsCompleted;
    }

    private void Handle_EventOnWatchAdsCompleted(Def.eAdsType eType, int nParam)
    {
        // Only the two promote ad types are handled; other completed ads are ignored here.
        if (eType == Def.eAdsType.promote_cur_planet)
        {
            PromoteCurPlanet();
        }
        else if (eType == Def.eAdsType.promote_all_planets)
        {
            PromoteAllPlanets(1);
        }
    }
    public void PromoteCurPlanet()
    {
    }

    public void PromoteTracksOfThisPlanet(int nPlanetId)
    {
        Planet planet = MapManager.GetInstance().GetPlanetById(nPlanetId);
        District track = MapManager.GetInstance().GetCurDistrict();
        // When the planet still has locked tracks, only the current district is promoted. That is
        // the track the player is on, which need not belong to nPlanetId.
        if (planet.IsAllTrackUnlocked())
        {
            foreach (KeyValuePair<int, District> item in planet.GetTrackDic())
            {
                item.Value.ProcessAdsPromote();
            }
        }
        else
        {
            track.ProcessAdsPromote();
        }
    }
    public void PromoteAllPlanets(float fMultiple)
    {
    }

    void Update()
    {
        PreEnterRaceLoop();
    }

    public int GetPrevPlanetId(int nPlanetId)
    {
        // Walks planet ids in config enumeration order and returns the one just before nPlanetId:
        // with ids [1,2,3], an input of 3 gives 2. For the first id the loop breaks at once, so -1
        // is returned with an error log. An id that is absent returns the last id.
        List<int> idList = Configures.planet.Keys.ToList<int>();
        int nRet = -1;
        for (int i = 0; i < idList.Count; i++)
        {
            if (nPlanetId == idList[i])
            {
                break;
            }
            nRet = idList[i];
        }
        if (nRet < 0)
        {
            Debug.LogError("invalid prev id!!");
        }
        return nRet;
    }
    public void UnLockPlanet(int nPlanetId)
    {
        Planet planet = MapManager.s_Instance.GetPlanetById(nPlanetId);
        int nPrePlanetId = GetPrevPlanetId(nPlanetId);
        Planet prePlanet = MapManager.s_Instance.GetPlanetById(nPrePlanetId);
        string szMsg;
        // Checks run in order: previous planet unlocked, then all its districts unlocked, then
        // enough coin. The first failure shows a message and stops.
        if (!prePlanet.IsUnlocked())
        {
            szMsg = Configures.GetInfo((int)Def.eInfo.planet_op_10, Configures.planet[nPrePlanetId].name);
            UIMsgBox.s_Instance.ShowMsg(szMsg);
            return;
        }
        if (!prePlanet.CheckIfAllDistrictsUnlocked())
        {
            szMsg = Configures.GetInfo((int)Def.eInfo.planet_op_7, Configures.planet[nPrePlanetId].name);
            UIMsgBox.s_Instance.ShowMsg(szMsg);
            return;
        }
        // The new planet's unlock cost is paid from the previous planet's coin balance, not its
        // own.
        double dGolds = planet.GetUnlockCoinCost();
        if (prePlanet.GetCoin() < dGolds)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo((int)Def.eInfo.planet_op_5, Configures.GetCoinItemCfgByPlanetId(nPrePlanetId).name));
            return;
        }
        double dGore = AccountSystem.s_Instance.GetCoin(prePlanet.GetId());
        AccountSystem.s_Instance.SetCoin(prePlanet.GetId(), dGore - dGolds);
        planet.DoUnlock();
        Controllers.stats.Event(Def.StatsType.planet_unlock, StatsActionType.Success, (int)planet.GetId());
        // After unlocking, the player is moved to the first track listed for the new planet,
        // behind a 1.5 s loading bar.
        int nFirstTrackCfgId = Configures.planet[nPlanetId].trackId[0];

        (UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain).CloseBigMap();
        UILoading.s_Instance.BeginProgress(1.5f);
        EnterDistrict(nPlanetId, nFirstTrackCfgId);
        AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.JieSuoSaiDaoHuoDaLu);
    }
    public void UnLockDistrict(int nPlanetId, int nDistrictId)
    {
        Planet planet = GetPlanetById(nPlanetId);
        string szMsg;
        if (!planet.IsUnlocked())
        {
            szMsg = Configures.GetInfo((int)Def.eInfo.planet_op_8);
            UIMsgBox.s_Instance.ShowMsg(szMsg);
            return;
        }

        District track = planet.GetTrackById(nDistrictId);
        if (track.IsUnlocked())
        {
            szMsg = Configures.GetInfo((int)Def.eInfo.planet_op_3);
            UIMsgBox.s_Instance.ShowMsg(szMsg);
            return;
        }
        // The prerequisite is the track whose id is one less, so a planet's track ids are taken to
        // be consecutive.
        District trackPre = planet.GetTrackById(nDistrictId - 1);
        if (!trackPre.IsUnlocked())
        {
            szMsg = Configures.GetInfo((int)Def.eInfo.planet_op_10, Configures.track[nDistrictId - 1].name);
            UIMsgBox.s_Instance.ShowMsg(szMsg);
            return;
        }

        // The cost comes from the track config and is paid from this same planet's coin.
        double dGolds = Configures.track[track.GetId()].unlockCost;
        if (planet.GetCoin() < dGolds)
        {
            string szName = Configures.GetInfo((int)Def.eInfo.planet_op_5, Configures.GetCoinItemCfgByPlanetId(nPlanetId).name);
            UIMsgBox.s_Instance.ShowMsg(szName);
            return;
        }

        double dGore = AccountSystem.s_Instance.GetCoin(planet.GetId());
        AccountSystem.s_Instance.SetCoin(planet.GetId(), dGore - dGolds);

        track.DoUnlock();
        NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo((int)Def.eInfo.planet_op_1));

        (UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain).CloseBigMap();
        UILoading.s_Instance.BeginProgress(1.5f);
        EnterDistrict(nPlanetId, nDistrictId);
        AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.JieSuoSaiDaoHuoDaLu);

        Controllers.stats.Event(Def.StatsType.track_unlock, StatsActionType.Success, (int)track.GetId());
    }
    public void EnterDistrict(int nPlanetId, int nDistrictId, bool bNotLoadPlanes = false)
    {
        Planet planetNew = MapManager.s_Instance.GetPlanetById(nPlanetId);//点击找到
        Planet planetOld = MapManager.s_Instance.GetCurPlanet();
        District trackOld = MapManager.s_Instance.GetCurDistrict();
        District trackNew = planetNew.GetTrackById(nDistrictId);
        // Re-entering the current track only logs and returns; nothing is reloaded.
        if (trackNew == trackOld)
        {
            Debug.Log(Configures.GetInfo((int)Def.eInfo.planet_op_2));
            return;
        }
        JTDHSceneManager.s_Instance.ChangeScene(nPlanetId, nDistrictId);
        // The old district's view is cleared and it goes offline before m_CurDistrict is replaced.
        // On the first call both steps are skipped because there is no old district.
        if (m_CurDistrict)
        {
            m_CurDistrict.ClearAllViewContent();
        }

        m_CurPlanet = planetNew;

        if (m_CurDistrict)
        {
            m_CurDistrict.DoOffLine();
        }

        m_CurDistrict = trackNew;
        // Stored in the user model so the next launch re-enters this planet and track.
        Models.GetInstance().GetUserInfo().SetCurPlanetId(m_CurPlanet.GetId());//刷新本地数据 
        Models.GetInstance().GetUserInfo().SetCurTrackId(m_CurDistrict.GetId());
        if (eventOnEnterPlanet != null)
        {
            eventOnEnterPlanet(m_CurPlanet.GetId());
        }
        {//赛道差车代码

            TanGeChe.GetInstance().ClearWhenChangeTrack();//清除差车列表里面的车
        }
        m_CurDistrict.UpdateTrackLevel(m_CurDistrict.GetLevel(), true);
        UfoAnimaitonController.GetInstance().ClearUfo();

        bool bPopUpAdsToAccelerateGain = true;
        // offline_t is how long this district has been away since its start-offline time. That
        // time is then reset to now, so the same span is not counted twice. The ad is offered only
        // if offline_t reaches offlineBonus_onlineTime and there is gain. For example, with a
        // threshold of 60, a 45 s absence gives no ad.
        double offline_t = (Main.GetSystemTime() - m_CurDistrict.GetStartOfflineTime()).TotalSeconds;
        m_CurDistrict.SetStartOfflineTime(Main.GetSystemTime());
        double offline_profit = MapManager.s_Instance.GetCurDistrict().GetCurGainToCollect();

        if ((offline_t < Configures.sys.offlineBonus_onlineTime) | (offline_profit <= 0))     //离线时间不足或者没有收益
        {
            bPopUpAdsToAccelerateGain = false;
        }
        m_CurDistrict.DoOnLine(bPopUpAdsToAccelerateGain, offline_t);

        // The List constructor makes a copy, so the loop does not walk the model's own collection
        // while AddAutomobile runs.
        List<AutomobileInfo> listAutos = new List<AutomobileInfo>(m_CurDistrict.GetModelTrackInfo().GetAutomobiles());
        foreach (AutomobileInfo autoinfo in listAutos)
        {
            bool bEnterGame = true;
            m_CurDistrict.AddAutomobile(autoinfo, AddAutomobileSrcType.Factory_Common, bEnterGame);
        }

        StartBelt.GetInstance().UpdateRunningPlaneNum();

        // The track-entered event fires last, after cars are placed and the belt's running count
        // is updated.
        if (eventOnEnterTrack != null)
        {
            eventOnEnterTrack(m_CurDistrict.GetId());
        }
    }

    public Planet GetPlanetById(int nId)
    {
        Planet ret = null;
        // TryGetValue leaves ret null on a miss, so an unknown id logs an error and the caller
        // gets null.
        if (!m_dicPlanets.TryGetValue(nId, out ret))
        {
            Debug.LogError("GetPlanetById() error!!");
        }
        return ret;
    }
    public District GetTrackById(int nTrackId)
    {
        District ret = null;
        if (!m_dicTracks.TryGetValue(nTrackId, out ret))
        {
            Debug.LogError("GetTrackById() error!!");
        }
        return ret;
    }
    public Planet GetCurPlanet()
    {
        return m_CurPlanet;
    }

    public TrackInfo GetCurModelTrackInfo()
    {
        return GetCurDistrict().GetModelTrackInfo();
    }

    public District GetCurDistrict()
    {
        return m_CurDistrict;
    }

    public void DoPrestige(Planet planet, District district)
    {
    }
    public Dictionary<int, Planet> GetPlanetDic()
    {
        return m_dicPlanets;
    }
    public Dictionary<int, District> GetTrackDic()
    {
        return m_dicTracks;
    }
    public void OnClick_DoUnlockPlanet()
    {
    }

    public void PreEnterRace(int nPlanetId, int nDistrictId, bool bCur = false)
    {
        m_nToEnterRace_PlanetId = nPlanetId;
        m_nToEnterRace_DistrictId = nDistrictId;
        // When bCur is set, the entry happens at once. Otherwise a one-second countdown is armed,
        // and a second call during it replaces the target and restarts the count.
        if (bCur)
        {
            DoEnterTrack();
            return;
        }
        m_fPreEnterRaceLoopTime = 1;
    }

    private void PreEnterRaceLoop()
    {
        if (m_fPreEnterRaceLoopTime <= 0)
        {
            return;
        }
        // Fires once when the countdown crosses zero. Afterwards the leading check keeps it idle
        // until PreEnterRace arms it again.
        m_fPreEnterRaceLoopTime -= Time.deltaTime;
        if (m_fPreEnterRaceLoopTime <= 0)
        {
            DoEnterTrack();
        }
    }

    public void DoEnterTrack()
    {
        EnterDistrict(m_nToEnterRace_PlanetId, m_nToEnterRace_DistrictId);
    }

    //离线，启动游戏记录时间
    public void RecordHardOfflineStartTime()
    {
        // Stamps every track, including locked ones, with the current system time.
        foreach (KeyValuePair<int, District> item in m_dicTracks)
        {
            item.Value.SetLastTime(Main.GetSystemTime());
        }
    }

    //点击加速广告离线收益增加后，更新上次离线计算时间
    public void RefreshLastCalculateTime()
    {
        foreach (KeyValuePair<int, District> item in m_dicTracks)
        {
            item.Value.SetLastCalculateTime(Main.GetSystemTime());
        }
    }

    //打开游戏，设置离线收益
    public void CalculateHardOfflineGain()
    {
        //检查当前赛道收益
        string szOfflineDetail = "";
        foreach (KeyValuePair<int, District> item in m_dicTracks)
        {
            District track = item.Value;

            // Locked tracks are skipped and keep their old last time.
            if (track.IsUnlocked())
            {
                DateTime dtLast = track.GetLastTime();
                string detailString = "";
                double gain = track.CalculateOfflineGain(dtLast, ref detailString);
                track.IncCurGainToCollect(gain);
                // Last time moves to now after the gain is added, so a second call straight after
                // adds only the few seconds between.
                track.SetLastTime(Main.GetSystemTime());
                szOfflineDetail += detailString;
            }
        }
        //设置调试面板的数据
        Cheat.s_Instance._txtOfflineDetail.text = szOfflineDetail;
    }

    public double CollectAllCoinGain(int mutiple, int nPlanetId, ref string szTitle, ref string szValue, ref string szTotal, ref List<double> lstGainOfTrack)
    {
        // Title and value are cleared, but lstGainOfTrack is appended to, one entry per track in
        // the planet's dictionary order. When the planet is missing, 0 is returned, nothing is
        // appended and szTotal is untouched.
        szTitle = "";
        szValue = "";
        Planet planet = null;
        if (!m_dicPlanets.TryGetValue(nPlanetId, out planet))
        {
            Debug.LogError("error: planet not found:" + nPlanetId);
            return 0;
        }
        double dTotal = 0;
        foreach (KeyValuePair<int, District> item in planet.GetTrackDic())
        {
            District track = item.Value;
            TrackCfg tcfg = Configures.track[item.Key];
            szTitle += tcfg.name;
            szTitle += "\n";

            // Locked tracks and tracks currently online add 0 and show a placeholder; only offline
            // tracks are collected.
            if (!track.IsUnlocked())
            {
                lstGainOfTrack.Add(0);
                szValue += "(" + Configures.GetInfo((int)Def.eInfo.planet_op_4) + ")";
                szValue += "\n";
                continue;
            }
            if (!track.IsOffline())
            {
                lstGainOfTrack.Add(0);
                szValue += "(" + Configures.GetInfo((int)Def.eInfo.common_102) + ")";
                szValue += "\n";
                continue;
            }
            double dTemp = track.CollectProfoit(-1);
            szValue += GalsaRelMath.GetFormatMoney(dTemp, true);
            szValue += "\n";
            dTotal += dTemp;
            lstGainOfTrack.Add(dTemp);
        }
        szTitle += Configures.GetInfo((int)Def.eInfo.common_103);
        // The total in szValue is formatted before the truncation below, so it can show decimals
        // that szTotal does not.
        szValue += GalsaRelMath.GetFormatMoney(dTotal, true);

        float fAdsPromote = OfflineManager.GetInstance().GetAdsPromote();

        // Totals under 10000 are cut to a whole number: 1234.7 becomes 1234, while 12345.6 is
        // kept. The result is then scaled by the ad multiplier, so 1234 x 2 = 2468 is credited to
        // the planet.
        if (dTotal < 10000)
            dTotal = (int)dTotal;

        double trueTotal = dTotal * fAdsPromote;

        AccountSystem.GetInstance().IncCoin(nPlanetId, trueTotal);   //增加金币

        szTotal = GalsaRelMath.GetFormatMoney(dTotal, true) + " x " + fAdsPromote + " = " + GalsaRelMath.GetFormatMoney(trueTotal, true);
        return trueTotal;
    }

    public void TriggerEvent_TrackLevelUp(int nTrackId, int nOldLevel)
    {
        if (eventOnTrackLevelUp != null)
        {
            eventOnTrackLevelUp(nTrackId, nOldLevel);
        }
    }

    public DateTime GetEarliestMainlandAdsEndTime(ref int nPlanetId)
    {
        nPlanetId = -1;
        // Returns DateTime.MaxValue with nPlanetId -1 when no planet has a valid ad end time.
        // Otherwise it returns the earliest time and its planet, and on ties the first planet
        // found wins.
        DateTime dtMaxValue = DateTime.MaxValue;

        foreach (KeyValuePair<int, PlanetCfg> item in Configures.planet)
        {
            int nCfgId = item.Key;
            PlanetInfo modelPlanet = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(nCfgId);
            if (modelPlanet != null)
            {
                bool bIsCheck = modelPlanet.IsAdsEndTimeStampValid();
                if (bIsCheck)
                {
                    DateTime dtTemp = modelPlanet.GetAdsEndTime();
                    if (dtTemp < dtMaxValue)     //大陆解锁的时间判断
                    {
                        dtMaxValue = dtTemp;
                        nPlanetId = item.Key;
                    }
                }
            }
        }

        return dtMaxValue;
    }

    public DateTime GetEarliestEnergyFinishTime(ref bool bFound)       //电能购买的开始时间
    {
        bFound = false;
        DateTime dtMaxValue = DateTime.MaxValue;
        foreach (KeyValuePair<int, PlanetCfg> item in Configures.planet)
        {
            PlanetCfg cfgPlanet = item.Value;
            int nPlanetId = item.Key;
            PlanetInfo modelPlanet = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(nPlanetId);
            if (modelPlanet == null)
                continue;
            for (int i = 0; i < cfgPlanet.trackId.Count; i++)
            {
                int nTrackId = cfgPlanet.trackId[i];
                TrackInfo infoTrack = modelPlanet.GetTrackWithId(nTrackId);
                if (infoTrack != null)
                {
                    foreach (KeyValuePair<int, EnergyLockInfo> energyItem in infoTrack.GetEnergyLockInfos())
                    {
                        // Only energy locks currently unlocking count. bFound tells the caller
                        // whether the returned time is real or still DateTime.MaxValue.
                        if (energyItem.Value.GetStaus() == EnergyLockStatus.unlocking)
                        {
                            DateTime dt = energyItem.Value.GetUnlockEndTime();
                            if (dt < dtMaxValue)
                            {
                                dtMaxValue = dt;
                                bFound = true;
                            }
                        }
                    }
                }
            }
        }
        return dtMaxValue;
    }
}
