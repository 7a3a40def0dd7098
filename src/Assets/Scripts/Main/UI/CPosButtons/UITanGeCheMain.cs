/*
 * Lists the current track's vehicle purchase rows in a scroll view, each row optionally followed
 * by its research (energy lock) row. OpenTanGeCheMain reloads the track data, rebuilds all rows
 * through UpdateListInfo and scrolls to a chosen level. While the panel is visible, MainLoop
 * refreshes the free vehicle row and every buy button. m_lstVehicleCounters holds only vehicle
 * rows, in build order, and m_dicResearchCounters maps each lock to its row; both are rebuilt
 * together with the children of _goCounterList, so level lookups and scrolling depend on that
 * rebuild. The research manager's completion event triggers a rebuild while the panel is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

public class UITanGeCheMain : UIBase
{
    private static Vector3 tmpPos;
    private static Vector3 tmpScale;

    private List<UnityEngine.GameObject> lstTmp = new List<UnityEngine.GameObject>();

    private List<UIVehicleCounter> m_lstVehicleCounters = new List<UIVehicleCounter>(); // 与等级一一对应的列表

    /// <summary>
    /// Keyed by the lock info object itself, so lookups need the same instance the research manager
    /// returned during the last rebuild.
    /// </summary>
    private Dictionary<EnergyLockInfo, ResearchCounter> m_dicResearchCounters = new Dictionary<EnergyLockInfo, ResearchCounter>();

    public UnityEngine.GameObject _goCounterList;

    public UnityEngine.GameObject _goRecycledVehicleCounters;   // 回收的站点组件
    public UnityEngine.GameObject _goRecycledEnergyLockCounters;   // 回收的信仰熔炉组件

    public UnityEngine.GameObject _objGroupTop;
    public UnityEngine.GameObject _objScrollView;
    public UnityEngine.UI.ScrollRect _scrollRect;
    public RectTransform _viewPort;
    public Text _txtTitle;

    //内部逻辑
    // 静态变量
    public static UITanGeCheMain s_Instance;
    /// <summary>
    /// Reused buffer, filled by reference on each FreeAutoLoop call.
    /// </summary>
    private TanGeChe.sTanGeCheAutomobileInfo free_info; // 免费火车信息 
    #region 初始化
    public static UITanGeCheMain GetInstance()
    {
        return s_Instance;
    }

    void Awake()
    {
        // Only the first instance to wake becomes the static instance; later ones leave it
        // unchanged.
        if (s_Instance == null)
        {
            s_Instance = this;
        }
    }

    void Start()
    {
        ResearchManager.s_Instance.eventOnCompleted += HandleEvent_OnReseachUnlockCompleted;

        MatchScreen();

        //初始化文本
        _txtTitle.text = Configures.GetInfo(10038);
        
    }

    // Update is called once per frame
    void Update()
    {
        // If anything disables the scroll rect, it is turned back on at the next mouse press or
        // release.
        if (_scrollRect.enabled == false)
        {
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0))
            {
                _scrollRect.enabled = true;
            }
        }
    }
    #endregion

    #region 点击事件
    #endregion

    #region 框的控制方法
    public void MainLoop()
    {
        if (!IsVisible())
        {
            return;
        }

        FreeAutoLoop();
        BuyButtonLoop();
    }
    public void MatchScreen()
    {
        float fTopHeight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;
        // The scroll view fills the design height left below the top bar, at full design width:
        // with a design height of 1334 and a top bar 200 tall it becomes 1134 high.
        _objScrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenDesignWidth, GetDesignMatchHeight() - fTopHeight);

        MatchScreenTop(_objGroupTop);
        MatchScreenBottom(_objScrollView);
    }

    public UIVehicleCounter GetVehicleCounterByLevel(int nLevel)
    {
        // Levels start at 1, so level 1 maps to index 0; a level past the built rows throws
        // ArgumentOutOfRangeException.
        int nIndex = nLevel - 1;
        return m_lstVehicleCounters[nIndex];
    }

    UITanGeCheCounter NewCounter(TanGeChe.eTanGeCheCounterType eType)
    {
        // Any other counter type returns null.
        UITanGeCheCounter ret = null;
        if (eType == TanGeChe.eTanGeCheCounterType.vehicle)
        {
            ret = ResourceManager.GetInstance().NewVehicleCounter();
        }
        else if (eType == TanGeChe.eTanGeCheCounterType.research)
        {
            ret = ResourceManager.GetInstance().NewResearchCounter();
        }

        return ret;
    }

    public void FreeAutoLoop()
    {
        bool bFreeAuto = TanGeChe.GetInstance().IfHasFreeAuto();
        if (!bFreeAuto)
        {
            return;
        }

        int nFreeLevel = TanGeChe.GetInstance().GetFreeAutoLevel();
        // A level below 1 would give a negative index in GetVehicleCounterByLevel, so it is
        // rejected here.
        if (nFreeLevel < 1)
        {
            Debug.LogError("error: nFreeLevel < 1");
            return;
        }

        //因为是填在第一个位置，所以可以从1开始
        UIVehicleCounter uiFreeVehicleCounter = GetVehicleCounterByLevel(nFreeLevel);

        //免费汽车信息
        TanGeChe.GetInstance().GetAutomobileInfoByLevel(nFreeLevel, ref free_info);
        uiFreeVehicleCounter.SetInfo(free_info);
    }

    private void BuyButtonLoop()
    {
        foreach (UIVehicleCounter counter in m_lstVehicleCounters)
        {
            counter.UpdateBuyButtonByPrice();
        }
    }

    public void RemoveCounter(UITanGeCheCounter counter)
    {
        // Unity destroys objects only at the end of the frame, so the row is flagged first to mark
        // it as gone in the meantime.
        counter.SetDestroyed(true);
        UnityEngine.GameObject.Destroy(counter.gameObject);
    }
    private void RemoveAllCounter()
    {
        // Children are copied out first because reparenting them while enumerating the transform
        // would change the sequence being iterated.
        lstTmp.Clear();
        foreach (Transform child in _goCounterList.transform)
        {
            lstTmp.Add(child.gameObject);
        }
        for (int i = 0; i < lstTmp.Count; i++)
        {
            lstTmp[i].GetComponent<UITanGeCheCounter>().SetDestroyed(true);
            // Detaching removes the row from the list's children at once, so layout and child
            // searches in the same frame no longer see it before Destroy takes effect.
            lstTmp[i].transform.SetParent(null);
            Destroy(lstTmp[i]);
        }
    }



    //直接放置在
    public void AddCounterToList(UITanGeCheCounter counter)
    {
        // SetParent keeps the world scale by default, which can leave a local scale other than 1
        // under the list, so the scale is reset afterwards.
        counter.transform.SetParent(_goCounterList.transform);
        tmpScale.x = 1.0f;
        tmpScale.y = 1.0f;
        tmpScale.z = 1.0f;
        counter.transform.localScale = tmpScale;
    }

    public void CloseTanGeCheMain()
    {
        SetVisible(false);
        _scrollRect.enabled = true;
        // The close events are sent under the same conditions as the page-view events in
        // OpenTanGeCheMain.
        if (IfCanWatchAdsReduceEnergyTime())
        {
            Controllers.stats.Event(16101, StatsActionType.Close);
        }
        if (TanGeChe.GetInstance().IfHasFreeAuto())
        {
            Controllers.stats.Event(20101, StatsActionType.Close);
        }
    }

    // nForceLocatedIndex 强制定位到某个位置去，传入的是等级，最小为1，如果为-1，则获取可购买的信仰熔炉等级/最大可购买的/0级
    public void OpenTanGeCheMain(int nForceLocatedIndex = -1)
    {
        _scrollRect.enabled = true;
        SetVisible(true);
        SetAsLastSibling();
        {
            // The track data is cleared and reloaded for the current planet and track before the
            // rows are rebuilt, so the list matches where the player is now.
            int nPlanetId = MapManager.s_Instance.GetCurPlanet().GetId();
            int nTrackId = MapManager.s_Instance.GetCurDistrict().GetId();
            TanGeChe.GetInstance().ClearWhenChangeTrack();
            TanGeChe.s_Instance.LoadData(nPlanetId, nTrackId);
            MapManager.GetInstance().GetCurDistrict().CalculateDropInfo();
            UpdateListInfo();
            FreeAutoLoop();
            BuyButtonLoop();

            //设置推荐项
            TanGeChe.GetInstance().DoSmartRecommend(3);
        }

        // The scroll target is chosen in this order: an explicit level, then the container UI's
        // special locate level when it is not -1, then the highest level buyable with coins.
        if (nForceLocatedIndex != -1)
        {
            SetScrollPosition(nForceLocatedIndex);
        }
        else
        {
            int nMaxCouldLevel = TanGeChe.GetInstance().GetMaxCoinBuyLevel();
            {
                int nSpecialCoin = (UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer).GetSpecialLocateLevel();
                if (nSpecialCoin != -1)
                {
                    SetScrollPosition(nSpecialCoin);
                }
                else
                {
                    SetScrollPosition(nMaxCouldLevel);
                }
            }
        }

        if (IfCanWatchAdsReduceEnergyTime())
        {
            Controllers.stats.Event(16101, StatsActionType.PV);
        }
        if (TanGeChe.GetInstance().IfHasFreeAuto())
        {
            Controllers.stats.Event(20101, StatsActionType.PV);
        }
    }
    //零熔炉引导方法判断
    public bool IfCanWatchAdsReduceEnergyTime()
    {
        // Returns true as soon as any lock is mid-unlock and its ads cooldown check returns false;
        // an empty dictionary yields false.
        Dictionary<int, EnergyLockInfo> DicEnergyLockInfo = ResearchManager.GetInstance().GetEnergyLockInfo();
        foreach (KeyValuePair<int, EnergyLockInfo> item in DicEnergyLockInfo)
        {
            if (item.Value.GetStaus() == EnergyLockStatus.unlocking && !item.Value.GetWatchAdsColdDown())
            {
                return true;
            }
        }
        return false;
    }
    public void HandleEvent_OnReseachUnlockCompleted()
    {
        // A hidden panel skips the rebuild, because OpenTanGeCheMain rebuilds on the next open
        // anyway.
        if (!IsVisible()){
            return;
        }

        UpdateListInfo();
    }

    //切换地图/生命值变化自动调用
    public void UpdateListInfo()
    {
        District curDistrict = MapManager.s_Instance.GetCurDistrict();
        int nPlanetId = MapManager.s_Instance.GetCurPlanet().GetId();
        int nTrackId = curDistrict.GetId();

       
        ResearchManager.GetInstance().MainLoop(); // 先保证将当前已经解锁的条件进行计数，并且删除旧的数据并且建立新的数据
        TanGeChe.s_Instance.LoadData_New(nTrackId);

        // 清空目前的counter
        RemoveAllCounter();
        // The lookup collections are cleared together with the rows so no stale counter stays
        // referenced.
        m_lstVehicleCounters.Clear();
        m_dicResearchCounters.Clear();

        List<TanGeChe.sTanGeCheAutomobileInfo> allInfo = null;
        TanGeChe.s_Instance.GetInfoList(ref allInfo);
        // Each vehicle row is added first, then its research row right after it if one exists, so
        // the scroll content keeps that order. The index passed to SetListIndex counts vehicle
        // rows only.
        for (int i = 0; i < allInfo.Count; i++)
        {
            TanGeChe.sTanGeCheAutomobileInfo info = allInfo[i];
            UIVehicleCounter counter = NewCounter(TanGeChe.eTanGeCheCounterType.vehicle) as UIVehicleCounter;

            AddCounterToList(counter);
            m_lstVehicleCounters.Add(counter);
            counter.SetInfo(info);
            counter.SetListIndex(i);

            //后续的依存项也要添加并且按序排列
            EnergyLockInfo lock_info = ResearchManager.GetInstance().GetResearchInfo(info.nLevel -1);
            if (lock_info != null)
            {
                ResearchCounter research_counter = NewCounter(TanGeChe.eTanGeCheCounterType.research) as ResearchCounter;
                research_counter.SetInfo(lock_info);
                AddCounterToList(research_counter);
                m_dicResearchCounters[lock_info] = research_counter;
            }
        }
    }

    public ResearchCounter GetEnergyCounter(int nIndex)
    {
        // Returns the first child that carries a ResearchCounter, or null when the list has none.
        foreach (Transform child in _goCounterList.transform)
        {
            ResearchCounter counter = child.gameObject.GetComponent<ResearchCounter>();
            if(counter != null)
            {
                return counter;
            }
        }
        return null;
    }
    public ResearchCounter GetEnergyLockCounter(EnergyLockInfo lock_info)
    {
        ResearchCounter ret = null;
        // Returns null for a lock that got no row in the last rebuild.
        if (!m_dicResearchCounters.TryGetValue(lock_info, out ret))
        {
            return null;
        }
        return ret;
    }

    //视频回来后可以回到视频播放前的位置，不需要循环
    public void SetScrollPosition(int nIndex)
    {
        // Forcing a canvas update and toggling the content off and on makes the layout
        // recalculate, so the rect positions read below are current.
        Canvas.ForceUpdateCanvases();

        _goCounterList.SetActive(false);
        _goCounterList.SetActive(true);

        // Levels outside 1..count fall back to level 1: with 10 vehicle rows, both -1 and 12
        // scroll to the first row.
        if ((nIndex - 1 < 0) || (nIndex > m_lstVehicleCounters.Count))
        {
            nIndex = 1;
        }

        RectTransform target = m_lstVehicleCounters[nIndex - 1].GetComponent<RectTransform>();

        // Both points are the centres of their rects, in the scroll rect's local space, so their
        // difference is how far the content must move to bring the target's centre to the
        // viewport's centre.
        Vector3 posTargetStart = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(target));
        Vector3 distance = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(_viewPort)) - posTargetStart;

        distance.z = 0f;

        // Dividing by the scrollable range (content size minus viewport size) turns that distance
        // into normalized-position units; with content 3000 tall in a viewport 1000 tall, a 500
        // offset becomes 0.25.
        Vector2 normalizedDistance = new Vector2(distance.x / (_goCounterList.GetComponent<RectTransform>().rect.width - _viewPort.rect.width),
            distance.y / (_goCounterList.GetComponent<RectTransform>().rect.height - _viewPort.rect.height));

        normalizedDistance = _scrollRect.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition - normalizedDistance;
        normalizedDistance.x = Mathf.Clamp01(normalizedDistance.x);
        // Clamping keeps the result inside the scroll range, so rows near either end scroll only
        // as far as the content allows.
        normalizedDistance.y = Mathf.Clamp01(normalizedDistance.y);

        //设定位置
        _scrollRect.normalizedPosition = normalizedDistance;
    }
    Vector3 ConvertLocalPosToWorldPos(RectTransform target)
    {
        // Moves localPosition from the pivot to the rect's centre: with pivot y 1 and height 100,
        // the offset is (0.5 - 1) * 100 = -50, half the height down.
        Vector3 pivotReviseValue = new Vector3(((0.5f - target.pivot.x) * target.rect.size.x), (0.5f - target.pivot.y) * target.rect.size.y, 0f);
        Vector3 localPosInParentCanvas = target.localPosition + pivotReviseValue;
        return target.parent.TransformPoint(localPosInParentCanvas);
    }

    public GameObject GetScrollViewContent()
    {
        return _goCounterList;
    }
    //走新手引导流程时候，所需的数据
    public UIVehicleCounter GetFirstFreeCounter()
    {
        foreach (Transform child in _goCounterList.transform)
        {
            UIVehicleCounter counter = child.GetComponent<UIVehicleCounter>();
            // A row whose cost type is ads marks the free vehicle; the method returns null if
            // there is none.
            if (counter != null && counter.m_Info.eCostType == DataManager.eCostType.ads)
            {
                return counter;
            }
        }
        return null;
    }
    public void SetScrollable(bool bScrollable)
    {
    }
    #endregion


}
