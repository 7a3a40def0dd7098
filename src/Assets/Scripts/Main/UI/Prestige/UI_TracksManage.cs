/*
 * Builds the prestige track list: for each unlocked planet a title row, then one row per unlocked
 * track with its offline income, promotion, prestige level and prestige button state. Opening the
 * panel rebuilds the rows and resets a frame counter. Update uses that counter to refresh the
 * layout on the first frame and to scroll to the target planet on the twentieth. Closing destroys
 * every row, and the next open relies on this because the build never clears. _counterList holds
 * title and track rows in build order, and scrolling looks the target up there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

public class UITracksManager : UIBase
{
    private List<UIZengShouCounter> _counterList = new List<UIZengShouCounter>();

    private static Vector3 vecTempScale;
    /// <summary>
    /// Makes MatchScreen size the layout only once.
    /// </summary>
    private bool _isMatched = false;

    public UnityEngine.GameObject _containerRecycledCounters;
    public UnityEngine.GameObject _containerZengShouCounters;

    public UnityEngine.GameObject _objGroupTop;
    public UnityEngine.GameObject _objGroupScrollView;
    public UnityEngine.GameObject _objContent;          // ScrollView 的content部件，主要是滚动用来计算距离用
    public UnityEngine.UI.ScrollRect _scrollRect;
    public RectTransform _viewPort;
    public Text _txtTitle;

    private int _nUpdateCount = 0;          // update计数器，用来解决打开的时候scroll 的 content没有被强制更新的问题
    /// <summary>
    /// Target planet for the scroll; 0 means the big map's current planet is used when the scroll
    /// runs.
    /// </summary>
    private int _toPlanetId = 0;

    void Start()
    {
        MatchScreen();

        _txtTitle.text = Configures.GetInfo(10064);        
    }

    private void Update()
    {
        _nUpdateCount++;
        // Only the first frame after an open has a count below 2, so the forced layout refresh
        // runs once per open.
        if (_nUpdateCount < 2)
        {
            RefreshContentSize();
        }

        // The delayed scroll runs with whatever _toPlanetId holds by then.
        if(_nUpdateCount == 20)
        {
            SetScrollPosition();
        }
    }

    #region 通用UI
    public void MatchScreen()
    {

        if (_isMatched) { return; }

        float fTopHeight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;
        // The scroll area takes the design height left under the top bar, at full design width.
        _objGroupScrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenDesignWidth, GetDesignMatchHeight() - fTopHeight);

        MatchScreenTop(_objGroupTop);       //顶部的匹配依赖Height，获取底部的Height
        MatchScreenBottom(_objGroupScrollView);

        _isMatched = true;
    }

    public void RefreshContentSize()
    {
        Canvas.ForceUpdateCanvases();

        // Toggling the content off and on after forcing a canvas update makes its layout rebuild.
        _objContent.SetActive(false);
        _objContent.SetActive(true);
    }

    public void OpenTrackManageUI()
    {
        SetVisible(true);
        SetAsLastSibling();
        _nUpdateCount = 0;
        // Resetting to 0 lets the delayed scroll fall back to the big map's planet, unless
        // SetScrollPosition receives a planet id before then.
        _toPlanetId = 0;

        UpdateTrackListInfo();
    }
    public void CloseTrackManageUI()
    {
        SetVisible(false);
        RemoveAllCounters();
    }

    public UIZengShouCounter NewZengShouCounter()
    {
        return ResourceManager.GetInstance().NewZengShouCounter().GetComponent<UIZengShouCounter>();
    }

    public PreZengshouTitle createZengshouTitle()
    {
        // Each title row is a new instance of a prefab loaded from Resources. It goes into the
        // same list as the track rows, so its type must derive from UIZengShouCounter.
        return UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UIPrefab/preZengShouPlanetTitle")as GameObject).GetComponent<PreZengshouTitle>();
    }

    public void RemoveCounterFromList(UIZengShouCounter zengshou_counter)
    {
        _counterList.Remove(zengshou_counter);
        GameObject.Destroy(zengshou_counter.gameObject);
        GameObject.Destroy(zengshou_counter);
    }

    public void RemoveAllCounters()
    {
        for (int i = 0; i < _counterList.Count; i++)
        {
            GameObject.Destroy(_counterList[i].gameObject);
        }
        _counterList.Clear();
    }

    public void AddCounterToList(UIZengShouCounter zengshou_counter)
    {
        _counterList.Add(zengshou_counter);
        zengshou_counter.transform.SetParent(_containerZengShouCounters.transform);
        vecTempScale.x = 1.0f;
        vecTempScale.y = 1.0f;
        vecTempScale.z = 1.0f;
        zengshou_counter.transform.localScale = vecTempScale;

    }
    public void UpdateTrackListInfo() 
    {
        int nPlanetId = 0;
        int nTrackId = 0;
        // Rows are added in the dictionaries' enumeration order. A locked planet is skipped with
        // all its tracks; a locked track inside an unlocked planet is skipped alone.
        foreach (KeyValuePair<int, Planet> kp in MapManager.s_Instance.GetPlanetDic()) 
        {
            nPlanetId = kp.Key;
            Planet planet = kp.Value;

            if (!planet.IsUnlocked())
            {
                continue;
            }
            PreZengshouTitle zsPlanetTitle = createZengshouTitle();
            zsPlanetTitle.SetImageAvatar(nPlanetId);
            AddCounterToList(zsPlanetTitle);
            foreach (KeyValuePair<int, District> kp1 in planet.GetTrackDic())
            {
                nTrackId = kp1.Key;
                District track = kp1.Value;

                if (!track.IsUnlocked())
                {
                    continue;
                }
                UIZengShouCounter zengshou_counter = NewZengShouCounter();
                AddCounterToList(zengshou_counter);
                zengshou_counter.SetPlanetIdAndTrackId(nPlanetId, nTrackId);
                zengshou_counter._txtOfflineDps.text = GalsaRelMath.GetFormatMoney(track.GetOfflineCps()) + "/" + Configures.GetInfo(10099);
                // Promotion is shown with one decimal, so 1.26 appears as "1.3".
                zengshou_counter._txtDistrictRaise.text = track.GetTrackPromote(-1).ToString("f1") + Configures.GetInfo(10103);

                string planetName = Configures.planet[nPlanetId].name;
                string trackName = Configures.track[nTrackId].name;

                zengshou_counter._txtPlanetAndDistrict.text = trackName;
                zengshou_counter.SetTrackLevel(track.GetPrestigeTimes());
                int nStarNeed = 0;
                // GetIsCanPrestige fills nStarNeed by reference, and the row receives that value
                // in both branches along with whether prestige is allowed.
                if (track.GetIsCanPrestige(ref nStarNeed))
                {
                    zengshou_counter.SetButtonStatus(true, nStarNeed);
                }
                else
                {
                    zengshou_counter.SetButtonStatus(false, nStarNeed);
                }
            }
        }
    }


    /// <summary>
    /// 定位到目标星球
    /// </summary>
    /// <param name="nPlanetId">PlanetId,如果为0，那么采用UI_BigMap当前停靠的星球。
    /// </param>
    public void SetScrollPosition(int nPlanetId = 0)
    {
        if (!IsVisible())
        {
            return;
        }

        // A non-zero argument replaces the stored target, so the delayed call from Update, which
        // passes 0, reuses it.
        if (nPlanetId != 0)
        {
            _toPlanetId = nPlanetId;
        }

        // 如果nPlanetId依旧是0，那么就用BigMap目前停靠的星球。
        if (_toPlanetId == 0)
        {
            UIBigMapMain uiBigMapMain = UIManager.GetInstance().GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
            _toPlanetId = uiBigMapMain._nCurrentPlanetId;
        }

        // 执行星球的定位
        int nIndex = 0;
        // Looks for the first row of the target planet whose track id is 0.
        for (int i = 0; i < _counterList.Count; i++)
        {
            if(_counterList[i].GetPlanetId() == _toPlanetId && _counterList[i].GetTrackId() == 0)
            {
                nIndex = i;
                break;
            }
        }

        // 星球的源索引为0，无需执行滑动
        if (nIndex == 0)
        {
            // Index 0 means either the target is the first row or no row matched; in both cases
            // the view stays where it is.
            return;
        }
        
        // Assumes the children of _objContent are in the same order as _counterList.
        RectTransform target = _objContent.transform.GetChild(nIndex).GetComponent<RectTransform>();

        Vector3 posTargetStart = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(target));
        Vector3 distance = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(_viewPort)) - posTargetStart;

        distance.z = 0f;

        Vector2 normalizedDistance = new Vector2(
            distance.x / (_objContent.GetComponent<RectTransform>().rect.width - _viewPort.rect.width),
            distance.y / (_objContent.GetComponent<RectTransform>().rect.height - _viewPort.rect.height)
            );

        // The offset is subtracted from the current normalized position and clamped to 0..1, so
        // the scroll never goes past either end.
        normalizedDistance = _scrollRect.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition - normalizedDistance;
        normalizedDistance.x = Mathf.Clamp01(normalizedDistance.x);
        normalizedDistance.y = Mathf.Clamp01(normalizedDistance.y);

        Action<ITween<Vector3>> scrollUpdate = (t) => { _scrollRect.normalizedPosition = t.CurrentValue; };
        Action<ITween<Vector3>> scrollCompleted = (t) => { Debug.Log("scrollAnimation move completed"); };
        Vector3 from = _scrollRect.normalizedPosition;
        Vector3 to = normalizedDistance;

        // Instead of jumping, the normalized position is animated from the current value to the
        // target over 0.3 seconds with a cubic ease-out. Vector2 values widen to Vector3 with z 0
        // and narrow back in the update callback.
        _scrollRect.gameObject.Tween("scrollAnimation", from, to, 0.3f, TweenScaleFunctions.CubicEaseOut, scrollUpdate, scrollCompleted);
    }

    Vector3 ConvertLocalPosToWorldPos(RectTransform target)
    {
        // Uses the top edge vertically rather than the centre: with pivot y 0.5 and height 100,
        // the offset is (1 - 0.5) * 100 = 50. The viewport is converted the same way, so the
        // title's top lines up with the viewport's top.
        Vector3 pivotReviseValue = new Vector3(
            ((0.5f - target.pivot.x) * target.rect.size.x), 
            (1.0f - target.pivot.y) * target.rect.size.y, 
            0f);
        Vector3 localPosInParentCanvas = target.localPosition + pivotReviseValue;

        return target.parent.TransformPoint(localPosInParentCanvas);
    }
    #endregion
}
