/*
 * Guides the first UFO interaction on the game's first track before any prestige. While the UFO is
 * flying, it clears the UFO's tweens, shows a one-time dialog and spotlights the UFO itself. Once
 * the UFO panel is open, it spotlights the watch-ads button instead. MainLoop runs every frame and
 * only acts at big step 0. Tapping inside the UFO area triggers the UFO click; releasing on the
 * ads button starts the ad, logs a stat and ends the guide. Spotlight sizes come from the button
 * width or from the UFO's on-screen radius.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideUFO : UIGuideBase
{
    private UIUfoMain _uiUfoMain;
    private UnityEngine.Vector2 vecPos = UnityEngine.Vector2.zero;
    /// <summary>
    /// Screen point at the UFO's left edge, used with vecPos to measure the spotlight radius.
    /// </summary>
    private UnityEngine.Vector2 vecPos1 = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 vecSize = UnityEngine.Vector2.zero;
    /// <summary>
    /// Set after the UFO dialog is first started, so it starts only once per guide instance.
    /// </summary>
    private bool m_bDialogShowed = false;
    /// <summary>
    /// Reused list of dialog ids passed to BeginDialog.
    /// </summary>
    private List<int> m_lstDialogId = new List<int>();

    public override void Start()
    {
        base.Start();
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);
        m_lstExclusive.Add(UIManager.eUIId.ufo_main);
    }

    public override void Update()
    {
        base.Update();
        MainLoop();
    }

    public override void EndGuide()
    {
        base.EndGuide();
    }

    private void MainLoop()
    {
        // 指示隐藏
        if (DoNotShowThisGuide(m_lstExclusive) == true)
        {
            return;
        }

        // 判断是否是第一条轨道
        District cur_district = MapManager.GetInstance().GetCurDistrict();
        if (cur_district == null)
        {
            return;
        }
        if (cur_district.IsTheFirstTrackOfGame() == false)
        {
            return;
        }

        // 转生过，不显示
        if (cur_district.GetPrestigeTimes() > 0)
        {
            return;
        }

        // 判断飞碟是否正在出现，或没有出现，但是飞碟UI已经出现
        if (_uiUfoMain == null)
        {
            _uiUfoMain = (UIManager.GetInstance().GetUI(UIManager.eUIId.ufo_main) as UIUfoMain);
        }
        if (_uiUfoMain == null)
        {
            return;
        }

        // Continues only while the UFO is moving or its panel is already open; otherwise the frame
        // is skipped without ending anything.
        if (UfoAnimaitonController.GetInstance().GetStatus() != Def.eUfoStatus.move &&
            _uiUfoMain.IsVisible() == false)
        {
            return;
        }

        SetIsDoing();
        _uiFreshGuideMain.SetBgMaskEnable(true);
        // 飞碟动画未播放完毕，无广告界面，箭头指向飞碟
        int case0_check = m_nBigStep;
        if (case0_check == 0)
        {
            if (_uiUfoMain.IsVisible() == true)
            {
                Button button = _uiUfoMain.GetButtonWatchAds();
                _uiFreshGuideMain.CalculateUILegalClickArea(button.gameObject, ref vecPos, ref vecSize);
                // The spotlight radius is half the button's width and the size is four radii: a
                // 200-wide button gives 100 and 400.
                float fSpotlightHalfSize = button.gameObject.GetComponent<RectTransform>().sizeDelta.x / 2;
                float fSpotlightSize = fSpotlightHalfSize * 4;
                _uiFreshGuideMain.BeginSpotlightCircle(vecPos, fSpotlightSize, fSpotlightHalfSize, m_nBigStep, button.gameObject, 1, new Vector2(), new Vector2());
                // Only a release inside the legal click area counts; the ad call passes false, and
                // the guide ends before the stat is logged.
                if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                {
                    _uiUfoMain.OnClickButton_WatchAds(false);
                    EndGuide();
                    Controllers.stats.Event((int)StatDef.ufo_ads_click, StatsActionType.Click, 0, 0, 0);
                }
            }
            else
            {
                GameObject ufo = UfoAnimaitonController.GetInstance().GetUfo();
                // Tweens are cleared on every frame of this branch before the UFO position is
                // read.
                UfoAnimaitonController.GetInstance().ClearTweens();
                // vecPos gets the UFO center and vecPos1 a point moved left by the UFO size in
                // world units; both are then projected to screen space.
                vecPos1 = vecPos = UfoAnimaitonController.GetInstance().GetUfoPos();
                vecPos = Camera.main.WorldToScreenPoint(vecPos);

                vecPos1.x -= UfoAnimaitonController.GetInstance().GetUfoSize();
                vecPos1 = Camera.main.WorldToScreenPoint(vecPos1);

                // The screen distance between the two points, divided by the scene's adjust scale,
                // is the radius: 80 screen pixels at scale 2 gives 40, and a spotlight size of
                // 160.
                float fSpotlightHalfSize = vecPos.x - vecPos1.x;
                fSpotlightHalfSize /= JTDHSceneManager.GetInstance().GetAdjustScale();
                float fSpotlightSize = fSpotlightHalfSize * 4;
                _uiFreshGuideMain.BeginSpotlightCircle(vecPos, fSpotlightSize, fSpotlightHalfSize, m_nBigStep, ufo, 1, new Vector2(), new Vector2());

                // 设置UI合法区域
                Vector3 vecLeftTop = Vector3.zero;
                // The legal click area runs from the left-edge point raised by one radius to the
                // center moved right and down by one radius.
                vecLeftTop.x = vecPos1.x;
                vecLeftTop.y = vecPos1.y + fSpotlightHalfSize;

                Vector3 vecRightBottom = Vector3.zero;
                vecRightBottom.x = vecPos.x + fSpotlightHalfSize;
                vecRightBottom.y = vecPos.y - fSpotlightHalfSize;

                _uiFreshGuideMain.SetLegalClickArea(vecLeftTop, vecRightBottom);

                if (m_bDialogShowed == false)
                {
                    m_lstDialogId.Clear();
                    m_lstDialogId.Add((int)Dialog.Special.GuideUfo0);
                    (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstDialogId);
                    m_bDialogShowed = true;
                }

                // A tap inside the area triggers the UFO click and logs a stat but does not end
                // the guide; once the UFO panel becomes visible, the branch above takes over.
                if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                {
                    UfoAnimaitonController.GetInstance().OnClickUfo();
                    Controllers.stats.Event((int)StatDef.ufo_click, StatsActionType.Click, 0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Advances to the next big step, sets the small step and calls InitForStep, whose body is
    /// empty.
    /// </summary>
    private void StepToNext(int nSmallStep = 0)
    {
        m_nBigStep++;
        m_nSmallStep = nSmallStep;
        InitForStep();
    }

    public void InitForStep()
    {
    }
}
