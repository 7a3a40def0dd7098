/*
 * Drives the big map screen: a paged view of planets, each shown by a UIMainLand child whose track
 * tiles are refreshed from MapManager data. Start numbers the child lands, fetches the
 * track-manager and science-tree UIs, and wires the page view. OpenBigMap shows the panel,
 * refreshes it and pages to the current planet; after that, Update repeats the refresh about once
 * a second while the panel is visible. Page changes set _nCurrentPlanetId, which the planet-name
 * texts, bulk promote and bulk collect all read. Unlocks go through a confirm box:
 * PreUnLockDistrict or PreUnlockPlanet stores one pending target, and the confirm callback
 * OnClickButton_UnlockPlanetOrDistrict hands that target to MapManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIBigMapMain : UIBase
{
    /// <summary>
    /// Static scratch vector shared by all instances; it is fully overwritten before each use, so
    /// it carries no state between calls.
    /// </summary>
    private static Vector3 vecScale = new Vector3();

    /// <summary>
    /// 1-based id of the planet on screen. Page index i maps to id i+1, and PageChanged clamps the
    /// result to the range 1..planet count.
    /// </summary>
    public int _nCurrentPlanetId = 1;
    
    public PageView _pageView;
    public GameObject _containerUIMainLand;
    public Text _txtPlanetName;

    public GameObject _objGroupBottom;       // 底部ui
    public GameObject _objGroupTop;          // 顶部ui

    public UITracksManager m_uiTracksManager;
    public UIScienceTreeMain m_uiScienceTreeMain;

    public UIBatCollectOfflineProfitMain _subpanelBatCollectOffline;

    public Text _txtBatOfflineGain;
    public Text _txtBatOfflineDetail;
    public Text _txtBatOfflineTitle;
    public Text _txtPlanetName_BatCollectPanel;
    public Text _txtPromote;
    public Text _txtCollect;
    public Text _txtScience;
    public Text _txtZengshou;
    public Text _txtAdventure;
    public Text _txtBtnOK;

    public Button _btnAdventure;
    public Button _btnTalent;
    public Button _btnToLeft;
    public Button _btnToRight;
    public Color m_colorBlackWhite;
    public Material m_matBlackWhite;

    /// <summary>
    /// Indexed by UpdateUIDistrictsInfo as 0 for a locked track, 2 for the current track and 1 for
    /// any other unlocked track, so it needs at least three entries.
    /// </summary>
    public Sprite[] m_aryFoundation;    // 未解锁 待解锁 已解锁 

    /// <summary>
    /// Accumulates frame time for One_Sec_Loop and resets to 0 each time it reaches one second.
    /// </summary>
    private float m_fOneSecLoopTimeElaspe = 0f;

    /// <summary>
    /// Planet id to land view, filled once in Start. Every planet id in MapManager's planet
    /// dictionary must have an entry, or the refresh loops throw on the indexer lookup.
    /// </summary>
    private Dictionary<int, UIMainLand> m_dicUIMainLand = new Dictionary<int, UIMainLand>();
    /// <summary>
    /// Reused buffer that CollectAllCoinGain fills with per-track gains; it is cleared before each
    /// collect and then passed to the result subpanel.
    /// </summary>
    private List<double> m_lstGainOfTrack = new List<double>();

    /// <summary>
    /// At most one of these two is set after a Pre… call, because each Pre method nulls the other.
    /// This lets the confirm callback tell which kind of unlock is pending.
    /// </summary>
    private District m_districtToUnlock;
    private Planet m_planetToUnlock;

    public Spine.Unity.SkeletonGraphic _skeleEffectCurTrack;
    public GameObject _groupEffectCurTrack;

    public bool m_bBigMapShowing = false;
    public GameObject _goSVContent;
    private bool m_bIsShowingZengShouPanel = false;
    private bool m_bCollectPanelVisible = false;

    void Start()
    {
        {
            int nPlanetId = 1;
            // Ids follow sibling order: the first child gets planet 1, the second planet 2, and so
            // on. Every child must carry a UIMainLand, or SetPlanetId is called on null and
            // throws.
            foreach (Transform trans in _containerUIMainLand.transform)
            {
                UIMainLand planet = trans.gameObject.GetComponent<UIMainLand>();
                planet.SetPlanetId(nPlanetId);
                m_dicUIMainLand[nPlanetId] = planet;
                nPlanetId++;
            }
        }

        {
            // These UIs must already be registered with UIManager when this Start runs; the
            // track-manager and science-tree buttons use the references stored here.
            m_uiScienceTreeMain = UIManager.GetInstance().GetUI(UIManager.eUIId.science_tree_main) as UIScienceTreeMain;
            m_uiTracksManager = UIManager.GetInstance().GetUI(UIManager.eUIId.tracks_manager) as UITracksManager;
        }

        // Routes page changes reported by the page view into PageChanged, which keeps
        // _nCurrentPlanetId and the arrows in step.
        _pageView.OnPageChanged = PageChanged;
        MatchScreen();

        _txtPromote.text = Configures.GetInfo(10061) + " x2";
        _txtCollect.text = Configures.GetInfo(10062) + " x2";
        _txtScience.text = Configures.GetInfo(10063);
        _txtZengshou.text = Configures.GetInfo(10064);
        _txtAdventure.text = Configures.GetInfo(10065);
    }

    #region 吸顶
    public void MatchScreen()
    {
        MatchScreenBottom(_objGroupBottom);
        MatchScreenTop(_objGroupTop);
    }
    #endregion

    #region 翻页控制

    /// <summary>
    /// Example: with 5 planets, index 0 gives id 1, and an index of 7 would be clamped to 5. After
    /// that the planet texts are refreshed and the arrow buttons updated.
    /// </summary>
    public void PageChanged(int index)
    {
        _nCurrentPlanetId = index + 1;
        int count = Configures.planet.Count;

        if(_nCurrentPlanetId < 1)
        {
            _nCurrentPlanetId = 1;
        }

        if(_nCurrentPlanetId > count)
        {
            _nCurrentPlanetId = count;
        }

        CheckWhichUIMainLandIsTheCenter();

        UpdateArrowStatus();
    }

    private void AddUIMainLandToSlidePanel(UIMainLand uiMainLand)
    {
        // Reparenting keeps the world transform by default, which can change the local scale, so
        // the scale is forced back to 1 afterwards.
        uiMainLand.transform.SetParent(_goSVContent.transform);

        vecScale.x = 1;
        vecScale.y = 1;
        vecScale.z = 1;

        uiMainLand.transform.localScale = vecScale;
    }
    #endregion

    #region Update

    void FixedUpdate()
    {
    }

    void Update () 
    {
        One_Sec_Loop();
    }

    /// <summary>
    /// Throttles the refresh to roughly once a second, and only while the panel is visible. At 60
    /// fps the timer passes 1 after about 60 frames. Resetting to 0 drops any overshoot, so each
    /// period runs slightly over a second. While the panel is hidden the timer does not advance.
    /// </summary>
    private void One_Sec_Loop()
    {
        if(!IsVisible())
        {
            return;
        }

        this.m_fOneSecLoopTimeElaspe += Time.deltaTime;
        if(this.m_fOneSecLoopTimeElaspe < 1f)
        {
            return;
        }
        this.m_fOneSecLoopTimeElaspe = 0f;

        CheckWhichUIMainLandIsTheCenter();

        UpdateUIPlanetsInfo();
        UpdateUIDistrictsInfo();
    }

    #endregion

    public void OpenBigMap()
    {
        // The refresh runs before paging so the data is current when the panel appears. The page
        // index passed below is the current planet id minus one, the inverse of the +1 in
        // PageChanged.
        SetVisible(true);

        UpdateUIPlanetsInfo();
        UpdateUIDistrictsInfo();

        m_bBigMapShowing = true;

        _pageView.pageTo(MapManager.GetInstance().GetCurPlanet().GetId()-1);
        UpdateArrowStatus();

        // stats
        Controllers.stats.Event(11101, StatsActionType.PV);           // 大地图按钮
        Controllers.stats.Event(11102, StatsActionType.PV);   // 一键收集
    }

    public void CloseBigMap()
    {
        // Hides the panel and clears m_bBigMapShowing. The stats events mirror the PV events sent
        // in OpenBigMap.
        SetVisible(false, true);
        m_bBigMapShowing = false;

        // stats
        Controllers.stats.Event(11101, StatsActionType.Close);           // 大地图按钮
        Controllers.stats.Event(11102, StatsActionType.Close);   // 一键收集
    }

    // 获取UITrack
    public UIBigMapTrackInfo GetUITrack(int nPlanetId, int nTrackId)
    {
        // For an unknown planet id this logs an error and returns null; for a known one, finding
        // the track is left to the land view.
        UIMainLand uiMainLand = null;
        if(!m_dicUIMainLand.TryGetValue(nPlanetId, out uiMainLand))
        {
            Debug.LogError("error");
            return null;
        }

        return uiMainLand.GetUITrackById(nTrackId);
    }

    // 获取Mainland
    public UIMainLand GetUIMainland(int nPlanetId)
    {
        // Same lookup as GetUITrack, returning null with a logged error for an unknown planet id.
        UIMainLand uiMainLand = null;
        if(!m_dicUIMainLand.TryGetValue(nPlanetId, out uiMainLand))
        {
            Debug.LogError("error");
            return null;
        }

        return uiMainLand;
    }

    public Dictionary<int, UIMainLand> GetAllMainland()
    {
        // Returns the live dictionary rather than a copy, so callers that modify it change this
        // panel's own map.
        return this.m_dicUIMainLand;
    }


    #region UIBigMapMain

    // 更新星球显示
    public void UpdateUIPlanetsInfo()
    {
        // The name follows the planet on screen and is mirrored to the collect-panel label. The
        // loop below covers every planet, not just the visible one.
        _txtPlanetName.text = DataManager.GetInstance().GetPlanetNameById(_nCurrentPlanetId);
        _txtPlanetName_BatCollectPanel.text = _txtPlanetName.text;

        foreach (KeyValuePair<int, Planet> kvpPlanet in MapManager.GetInstance().GetPlanetDic())
        {
            int nPlanetId = kvpPlanet.Key;
            UIMainLand uiMainLand = m_dicUIMainLand[nPlanetId];
            Planet planet = kvpPlanet.Value;

            // Pushes the unlock cost and refreshes each land before its lock state is applied.
            uiMainLand.SetUnlockPrice(planet.GetUnlockCoinCost(), nPlanetId);
            uiMainLand.UpdateInfo();

            if(planet.IsUnlocked())
            {
                uiMainLand.SetUnlock(true);
            }
            else
            {
                uiMainLand.SetUnlock(false);
            }
        }
    }

    // 更新区域显示
    public void UpdateUIDistrictsInfo()
    {
        // For each planet, updates every track tile: lock state, unlock price, background sprite,
        // ad timer and collectible gain. It runs from OpenBigMap, the one-second loop and after a
        // rewarded promote.
        foreach (KeyValuePair<int, Planet> kvpPlanet in MapManager.GetInstance().GetPlanetDic())
        {
            Planet planet = kvpPlanet.Value;
            int nPlanetId = kvpPlanet.Key;
            UIMainLand uiMainLand = m_dicUIMainLand[nPlanetId];

            Dictionary<int, District> dicTracks = planet.GetTrackDic();
            Dictionary<int, UIBigMapTrackInfo> dicUITracks = uiMainLand.GetUITrackDic();

            bool bPlanetUnlock = planet.IsUnlocked();

            foreach (KeyValuePair<int, District> kvpDistrict in dicTracks)
            {
                int nTrackId = kvpDistrict.Key;
                // Every track id in the planet's district dictionary must exist in the land's UI
                // dictionary, or the indexer throws.
                UIBigMapTrackInfo uiTrackInfo = dicUITracks[nTrackId];

                District district = kvpDistrict.Value;
                // SetTrack must come before UpdateStarLevel, because that call reads the district
                // stored here.
                uiTrackInfo.SetTrack(district);

                uiTrackInfo.UpdateStarLevel();

                bool bBeforeTrackUnLocked = false;
                bool bCurrentTrackUnLocked = false;
                // A track with no previous track is the planet's first. It counts as unlocked
                // whenever the planet is unlocked, whatever its own flag says. Every other track
                // uses its own flag and its predecessor's.
                District prevTrack = district.GetMyPrevTrack();
                if(prevTrack == null)
                {
                    bBeforeTrackUnLocked = true;
                    if(bPlanetUnlock)
                    {
                        bCurrentTrackUnLocked = true;
                    }
                }
                else
                {
                    bBeforeTrackUnLocked = prevTrack.IsUnlocked();
                    bCurrentTrackUnLocked = district.IsUnlocked();
                }


                // Both groups start hidden, and each branch below re-enables only what it needs.
                uiTrackInfo._groupLock.SetActive(false);
                uiTrackInfo._Content.SetActive(false);

                TrackCfg trackCfg = Configures.track[district.GetId()];
                uiTrackInfo._txtTrackName.text = trackCfg.name;

                // Example: planet unlocked, previous track unlocked, this track locked. The tile
                // is greyed, SetCanUnlock(true) runs and the lock group shows the formatted unlock
                // cost. If the previous track is still locked, the tile is greyed with no price
                // shown.
                if(!bCurrentTrackUnLocked)
                {
                    uiTrackInfo._block.SetColor(m_colorBlackWhite);
                    uiTrackInfo._block.SetMaterial(m_matBlackWhite);
                    // SetLocked(true) shows the price container, then SetCanUnlock sets that same
                    // container again. The final visibility therefore follows whether the track
                    // can be unlocked.
                    uiTrackInfo.SetLocked(true);
                    
                    if(bPlanetUnlock && bBeforeTrackUnLocked)
                    {
                        uiTrackInfo.SetCanUnlock(true);
                        uiTrackInfo._groupLock.SetActive(true);
                        uiTrackInfo._txtUnlockPrice.text = GalsaRelMath.GetFormatMoney(trackCfg.unlockCost);
                    }
                    else
                    {
                        uiTrackInfo.SetCanUnlock(false);
                    }

                    uiTrackInfo._imgBlock_bg.sprite = m_aryFoundation[0];
                    uiTrackInfo._imgUnlockCoinType.sprite = ResourceManager.GetInstance().GetCoinSpriteByPlanetId(planet.GetId());
                }
                else
                {
                    uiTrackInfo._block.SetColor(Color.white);
                    uiTrackInfo._block.SetMaterial(null);
                    uiTrackInfo.SetLocked(false);
                    uiTrackInfo._Content.SetActive(true);

                    if(district.IsCurTrack())
                    {
                        uiTrackInfo._imgBlock_bg.sprite = m_aryFoundation[2];
                    }
                    else
                    {
                        uiTrackInfo._imgBlock_bg.sprite = m_aryFoundation[1];
                    }
                }

                // 广告收益的剩余时间 每秒刷新
                double adsLeftTime = kvpDistrict.Value.GetAdsLeftTime();
                // Positive remaining seconds are truncated to an int for formatting; zero or less
                // shows a fixed configured text instead.
                if(adsLeftTime > 0)
                {
                    uiTrackInfo._txtAdsProfitLeftTime.text = GalsaRelMath.FormatTime((int)adsLeftTime);
                }
                else
                {
                    uiTrackInfo._txtAdsProfitLeftTime.text = Configures.GetInfo(10028);
                }

                // The current track hides its profit container and shows a fixed label with
                // highlighted styling. Other tracks show their pending gain together with the
                // planet's coin sprite.
                if(district.IsCurTrack())
                {
                    uiTrackInfo._subcontainerProfitAndTime.SetActive(false);
                    uiTrackInfo._txtCurOfflineGain.text = Configures.GetInfo(10003);
                    uiTrackInfo.SetTextColorAndSize(true);
                    uiTrackInfo._txtIsCurTrack.gameObject.SetActive(true);
                }
                else
                {
                    uiTrackInfo._txtCurOfflineGain.text = GalsaRelMath.GetFormatMoney(district.GetCurGainToCollect());
                    uiTrackInfo._subcontainerProfitAndTime.SetActive(true);
                    uiTrackInfo._block.gameObject.SetActive(true);
                    uiTrackInfo.SetTextColorAndSize(false);
                    uiTrackInfo._txtIsCurTrack.gameObject.SetActive(false);
                    uiTrackInfo._imgProfitCoinType.sprite = ResourceManager.GetInstance().GetCoinSpriteByPlanetId(nPlanetId);
                }
            }
        }
    }
    #endregion

    #region 解锁星球和区域

    // 区域解锁
    public void PreUnLockDistrict(District district)
    {
        // Clearing the planet target makes the confirm callback take the district branch. The
        // confirm box shows the track's configured unlock cost and the coin sprite of the planet
        // the district belongs to.
        this.m_planetToUnlock = null;
        this.m_districtToUnlock = district;

        UICommonConfirm uiCommonConfirm = UIManager.GetInstance().GetUI(UIManager.eUIId.common_confirm) as UICommonConfirm;
        string sMoneyStr = GalsaRelMath.GetFormatMoney(Configures.track[district.GetId()].unlockCost);
        Sprite sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(district.GetBoundPlanet().GetId());
        uiCommonConfirm.OpenUnlockBox(
            Configures.GetInfo(11013),
            sMoneyStr,
            sprite,
            () =>
            {
                this.OnClickButton_UnlockPlanetOrDistrict();
            }
        );
    }

    // 星球解锁
    public void PreUnlockPlanet(int nPlanetId)
    {
        // Fetches planet nPlanetId - 1, the preceding planet. Unless that planet is unlocked and
        // all its districts are unlocked, a message is shown and nothing is stored. Example: to
        // unlock planet 3, planet 2 must be unlocked with every district unlocked.
        Planet planet = MapManager.s_Instance.GetPlanetById(nPlanetId - 1);

        string strMsg = "";
        // 没有上个星球
        if(!planet.IsUnlocked())
        {
            strMsg = Configures.GetInfo(12005, Configures.planet[(nPlanetId - 1)].name);
            UIMsgBox.s_Instance.ShowMsg(strMsg, NotificationCenter.eCallBackEventType.none);
            return;
        }
        // 上个星球没有全部解锁
        if(!planet.CheckIfAllDistrictsUnlocked())
        {
            strMsg = Configures.GetInfo(12004, Configures.planet[(nPlanetId - 1)].name);
            UIMsgBox.s_Instance.ShowMsg(strMsg, NotificationCenter.eCallBackEventType.none);
            return;
        }

        // Only after both checks pass is the target planet stored and the district target cleared.
        this.m_districtToUnlock = null;
        this.m_planetToUnlock = MapManager.s_Instance.GetPlanetById(nPlanetId);
        
        UICommonConfirm uiCommonConfirm = UIManager.GetInstance().GetUI(UIManager.eUIId.common_confirm) as UICommonConfirm;
        string sMoneyStr = GalsaRelMath.GetFormatMoney(m_planetToUnlock.GetUnlockCoinCost());
        Sprite sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(m_planetToUnlock.GetId() - 1);
        uiCommonConfirm.OpenUnlockBox(
            Configures.GetInfo(11014),
            sMoneyStr,
            sprite,
            () =>
            {
                this.OnClickButton_UnlockPlanetOrDistrict();
            }
        );
    }

    // 解锁星球 或者 区域
    public void OnClickButton_UnlockPlanetOrDistrict()
    {
        // 类型为区域解锁
        if(m_districtToUnlock != null)
        {
            MapManager.GetInstance().UnLockDistrict(m_districtToUnlock.m_BoundPlanet.GetId(), m_districtToUnlock.GetId());
        }
        // 类型为星球解锁
        else if(m_planetToUnlock != null)
        {
            MapManager.GetInstance().UnLockPlanet(m_planetToUnlock.GetId());
        }
    }

    #endregion

    #region 增收广告
    public bool IsShowingZengShouPanel()
    {
        return this.m_bIsShowingZengShouPanel;
    }

    /// <summary>
    /// Requires every track of the displayed planet to be unlocked; otherwise a message naming the
    /// planet is shown and no ad plays.
    /// </summary>
    public void OnClickButton_BulkAdsPromote()
    {
        Controllers.stats.Event(11003, StatsActionType.Click);

        Planet planet = MapManager.GetInstance().GetPlanetById(_nCurrentPlanetId);

        if(!planet.IsAllTrackUnlocked())
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(12004, DataManager.GetInstance().GetPlanetNameById(_nCurrentPlanetId)));
            return;
        }

        Controllers.stats.Event(11101, StatsActionType.Click);
        // On a rewarded ad, the planet's tracks are promoted and their ad loop runs, then the
        // tiles refresh at once rather than waiting for the one-second loop. The callback reads
        // _nCurrentPlanetId when it runs, while planet was fetched before the ad was shown.
        Controllers.ads.Show(108, (state)=>{
            if (state == AdsState.Rewarded) {
                MapManager.GetInstance().PromoteTracksOfThisPlanet(_nCurrentPlanetId);

                planet.AllTrackAdsLoop();
                UpdateUIDistrictsInfo();
               
                Controllers.stats.Event(11101, StatsActionType.Success);
            }
            else if (state == AdsState.FailedToLoad) {
                Controllers.stats.Event(11101, StatsActionType.Fail);
            }
        });
    }
    #endregion


    #region 箭头操作

    /// <summary>
    /// Only refreshes the planet texts. It is called on every page change and by the one-second
    /// loop.
    /// </summary>
    private void CheckWhichUIMainLandIsTheCenter()
    {
        UpdateUIPlanetsInfo();
    }

    private void UpdateArrowStatus()
    {

        int planetCount = _pageView.getPageCount();
        int curIndex = _pageView.getCurrentPageIndex();

        // Both arrows are shown first, then the one at an edge is hidden. Example with 4 pages:
        // index 0 hides the left arrow, index 3 hides the right one, and indices 1 and 2 keep
        // both.
        _btnToLeft.gameObject.SetActive(true);
        _btnToRight.gameObject.SetActive(true);

        if(curIndex == 0)
        {
            _btnToLeft.gameObject.SetActive(false);
        }
        else if(curIndex == planetCount - 1)
        {
            _btnToRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// nOffsetIndex is a relative step. Example with 5 pages: from index 2, +1 pages to 3. From
    /// index 4, +1 gives 5, which is out of range, so only an error is logged.
    /// </summary>
    public void OnClickButton_SwitchPlanet(int nOffsetIndex)
    {
        int planetCount = _pageView.getPageCount();
        int curIndex = _pageView.getCurrentPageIndex();
        Debug.Log("currentIndex======= " + curIndex);

        int nDestIndex = curIndex + nOffsetIndex;

        if(nDestIndex >= 0 && nDestIndex < planetCount)
        {
            _pageView.pageTo(nDestIndex);
            UpdateArrowStatus();

            return;
        }

        Debug.LogError("BigMap Switch Page Error Index: " + nDestIndex);
    }

    #endregion

    #region 一键收集离线收益
    public void OnClickButton_BatCollectOfflineProfit()
    {
        // The unlocked-track count is sent as the stats argument before the check. With fewer than
        // two unlocked tracks on the displayed planet, a message is shown and no ad plays.
        int tracksNum = MapManager.GetInstance().GetPlanetById(_nCurrentPlanetId).GetUnlockedTrackNum();
        // sream
        Controllers.stats.Event(11004, StatsActionType.Click, tracksNum);

        if (tracksNum < 2) {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(11027));
            return;
        }

        // stream
        Controllers.stats.Event(11102, StatsActionType.Click);

        // show ads
        Controllers.ads.Show(109, (state)=>{
            if (state == AdsState.Rewarded) {
                this.DoBatCollectOfflineProfit();

                Controllers.stats.Event(11102, StatsActionType.Success);
            }
            else if (state == AdsState.FailedToLoad) {
                // stream
                Controllers.stats.Event(11102, StatsActionType.Fail);
            }
        });
    }

    public void DoBatCollectOfflineProfit()
    {
        // Clears the shared buffer, then has MapManager collect the displayed planet's gains. The
        // total is returned and the per-track amounts are written into the buffer by ref. The
        // result subpanel is then shown and given the same list.
        string strAdsTipAdd = "";
        string strSkillAdd = "";
        string strVipAdd = "";
        m_lstGainOfTrack.Clear();
        double dCollectGain = MapManager.GetInstance().CollectAllCoinGain(2, _nCurrentPlanetId, ref strAdsTipAdd, ref strSkillAdd, ref strVipAdd, ref m_lstGainOfTrack);

        this._subpanelBatCollectOffline.SetVisible(true);

        this._subpanelBatCollectOffline.UpdateBatCollectResultInfo(_nCurrentPlanetId, dCollectGain, ref m_lstGainOfTrack);
    }

    /// <summary>
    /// Keeps m_bCollectPanelVisible in step with the subpanel's visibility.
    /// </summary>
    public void SetCollectPanelVisible(bool bVisible)
    {
        _subpanelBatCollectOffline.SetVisible(bVisible);
        m_bCollectPanelVisible = bVisible;
    }

    public void OnClickButton_CloseBatCollectOfflineProfitPanel()
    {
        this.SetCollectPanelVisible(false);
    }

    #endregion

    #region 操作 按钮 生物管理界面
    public void OnClickButton_OpenTrackManagePanel()
    {
        // stats
        Controllers.stats.Event(18001, StatsActionType.Click);

        // m_uiTracksManager is fetched in Start, so this button relies on Start having run.
        m_uiTracksManager.OpenTrackManageUI();
    }

    public void OnClickButton_CloseTrackManagerPanel()
    {
        m_uiTracksManager.CloseTrackManageUI();
    }
    #endregion

    #region 操作 按钮 科技树界面
    public void OnClickButton_OpenScienceTreeMain()
    {
        m_uiScienceTreeMain.OpenScienceTreeMain();

        // stats
        Controllers.stats.Event(19001, StatsActionType.Click);
    }
    #endregion

    public void OnClickButton_OpenAdventureMain()
    {
        AdventureInfo adventure = Models.GetInstance().GetUserInfo().GetAdventure();

        // Classifies the adventure for the stats event: 1 when GetCurId() is negative, 2 while
        // system time is before the status end time, and 3 otherwise. The adventure UI is then
        // opened in every case.
        int nStatus = 0;
        if(adventure.GetCurId() < 0)    // 未开启
        {
            nStatus = 1;
        }
        else if(Main.GetSystemTime() < adventure.GetStatusEndTime())    // 进行中
        {
            nStatus = 2;
        }
        else                                                            // 等待领取
        {
            nStatus = 3;
        }        
        Controllers.stats.Event(15001, StatsActionType.Click, nStatus);

        UIAdventureMain uiAdventureMain = UIManager.GetInstance().GetUI(UIManager.eUIId.adventure_main) as UIAdventureMain;
        uiAdventureMain.OpenAdventureMain();
    }

    #region GetSet
    public Button GetButtonAdventure()
    {
        return this._btnAdventure;
    }

    public Button GetButtonTalent()
    {
        return this._btnTalent;
    }

    public Button GetButtonToLeft()
    {
        return this._btnToLeft;
    }

    public Button GetButtonToRight()
    {
        return this._btnToRight;
    }
    #endregion

    /// <summary>
    /// Hides the enter button on every track of every land except uiTrack; with the default null,
    /// all of them are hidden. A track's OnClickMe passes itself so that its own button can be
    /// shown next.
    /// </summary>
    public void CloseAllEnterButton(UIBigMapTrackInfo uiTrack=null)
    {
        foreach(KeyValuePair<int, UIMainLand> kvpMainLand in this.m_dicUIMainLand)
        {
            foreach(KeyValuePair<int, UIBigMapTrackInfo> kvpTrack in kvpMainLand.Value.GetUITrackDic())
            {
                if(kvpTrack.Value == uiTrack)
                {
                    continue;
                }
                kvpTrack.Value.SetEnterButtonVisible(false);
            }
        }
    }
}
