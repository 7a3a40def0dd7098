/*
 * Runs the first-play tutorial as a per-frame state machine over eFirstInGuideStepId, with
 * m_nBigStep as the current step. Start loads progress from the stored guide count, and Update
 * calls MainLoop every frame. MainLoop first decides whether the guide may show or must end, then
 * calls InitForStep, which sets up the dialog, spotlight and finger only once per step through
 * m_dicInited. It then runs the current step's case, which passes only the allowed mouse actions
 * on to Main and advances once the game state matches the step's goal. Box drops stay disabled on
 * every frame the guide runs, and EndGuide turns them back on.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System;
using UnityEngine.UI;

public class UIGuideFirstIn : UIGuideBase
{
    /// <summary>
    /// Looked up again on every MainLoop pass. Its RectTransform and position feed
    /// GetRecommendBtnInfo for the two buy steps.
    /// </summary>
    UIRecommendButton _uiRecommendBtn;
    /// <summary>
    /// Main dialog panel, fetched once and then cached. The dialog steps advance when it is no
    /// longer visible.
    /// </summary>
    UIDialogMain _uiDialog;

    /// <summary>
    /// Values are cast to and from m_nBigStep, which Start loads from the guide count. Reordering
    /// or inserting members would therefore map loaded counts onto different steps.
    /// </summary>
    public enum eFirstInGuideStepId
    { 
        dialog_begin,
        buy_first_auto,
        buy_second_auto,
        dialog_merge_level_1_to_2,
        drag_to_merge_level1,
        dialog_drag_to_airline,
        drag_to_airline_level2,
        wait_for_run,
        drop_box,
        dialog_merge_level_2_to_3,
        click_to_recall,
        drag_to_merge_2,
        drag_to_airline_level3,
        dialog_end
    }

    /// <summary>
    /// Scratch list of dialog info ids, cleared and refilled before each BeginDialog call in
    /// InitForStep.
    /// </summary>
    List<int> m_lstTempInfoId = new List<int>();

    public override void Start()
    {
        base.Start();

        // Resumes at the step stored as this guide id's count.
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);

        // An unfinished guide with count 0 starts at buy_first_auto (1), so dialog_begin is not
        // entered on this path.
        if (IsDone() == false && m_nBigStep < 1)
        {
            m_nBigStep = 1; 
        }

        // Running MainLoop here lets the first step set up on the first frame rather than waiting
        // for Update.
        MainLoop();
    }

    public override void Update()
    {
        base.Update();

        MainLoop();
    }

    public override void EndGuide()
    {
        base.EndGuide();

        // MainLoop disables drops on every frame the guide is active, so ending the guide must
        // turn them back on.
        BoxManager.GetInstance().SetDropEnabled(true);
    }

    /// <summary>
    /// Returns true only for an untouched start. The current district must be the first track key
    /// and at level 1, and it must never have been prestiged. The balance must be exactly the first
    /// planet's initCoins, and there must be no automobiles. For example, initCoins 100 with 95
    /// coins left returns false. Both ids come from index 0 of the key lists, which throws if
    /// either table is empty.
    /// </summary>
    bool CheckIfDoFirstInGuide()
    {
        District pDistrict = MapManager.GetInstance().GetCurDistrict();
        int nTrackId = Configures.track.Keys.ToList<int>()[0];
        int nPlanetId = Configures.planet.Keys.ToList<int>()[0];

        if( pDistrict.GetId() != nTrackId)
        {
            return false;
        }

        if (pDistrict.GetLevel() != 1)
        {
            return false;
        }

        if (pDistrict.GetPrestigeTimes() != 0)
        {
            return false;
        }

        if ((int)AccountSystem.GetInstance().GetCoin(nPlanetId) != Configures.planet[nPlanetId].initCoins)
        {
            return false;
        }

        if (pDistrict.GetModelTrackInfo().GetAutomobiles().Count > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when the player is plainly past the tutorial: not on the game's first track,
    /// already prestiged, or above level 3. For example, level 4 returns true and level 3 returns
    /// false.
    /// </summary>
    bool RongCuo()
    {
        District pDistrict = MapManager.GetInstance().GetCurDistrict();
        if (pDistrict.IsTheFirstTrackOfGame() == false)
            return true; 
        if (pDistrict.GetPrestigeTimes() > 0)
            return true; 
        if (pDistrict.GetLevel() > 3)
            return true;
        return false;
    }

    /// <summary>
    /// Checks run in a fixed order each frame. Step setup and advancing only happen once the
    /// recommend button UI exists, because SetIsDoing and InitForStep come after that return.
    /// </summary>
    void MainLoop()
    {
        if (DoNotShowThisGuide(m_lstExclusive) == true)
            return;
        if (RongCuo() == true)
        {
            //防止一些很极端的情况。
            EndGuide();
            return;
        }
        // At step 0 the guide ends unless the untouched-start test passes. Later steps skip the
        // test, since buying the first auto alone already makes it return false.
        if (CheckIfDoFirstInGuide() == false && m_nBigStep == 0)
        { 
            EndGuide();
            return;
        }
        _uiRecommendBtn = UIManager.GetInstance().GetUI(UIManager.eUIId.recommend_buy_button) as UIRecommendButton;
        // Without the button, the guide waits without calling SetIsDoing or doing any setup, and
        // tries again on the next frame.
        if (_uiRecommendBtn == null)
        { 
            return;
        }

        if (_uiDialog == null)
        { 
            _uiDialog = UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain;
        }

        SetIsDoing();
        InitForStep();
        _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);

        TrackInfo pTrackInfo = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo();

        // Automatic drops stay off while the guide runs. The drop_box step places its box
        // explicitly through DoDrop in InitForStep.
        BoxManager.GetInstance().SetDropEnabled(false);

        //StepVariables
        Plane pAutoUp;
        Lot pLot;

        // Each case polls input and state every frame and moves on through StepToNext. Most cases
        // also reapply the mask and clear the spotlight when they advance.
        eFirstInGuideStepId uiStep = (eFirstInGuideStepId)m_nBigStep;
        switch (uiStep)
        {
            case eFirstInGuideStepId.dialog_begin:
                // Dialog steps advance once the dialog that InitForStep began is closed. The Unity
                // null check keeps a missing panel from counting as closed.
                if (_uiDialog && !_uiDialog.IsVisible())
                {
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                }
                break;

            case eFirstInGuideStepId.buy_first_auto:
                // A release inside the legal click area set by GetRecommendBtnInfo triggers the
                // recommended purchase through the button container.
                if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                {
                    (UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container)as UICPosButtonsContainer ).DoRecommendBuy();
                }

                // The step advances on the purchase result, not on the click, so a click that buys
                // nothing keeps the step in place.
                if (pTrackInfo.GetAutomobiles().Count == 1)
                {
                    //购买后进行下一步
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                    Controllers.stats.Event(StatsEvent.KeyEvent_202, StatsActionType.Click);
                }
                break;

            case eFirstInGuideStepId.buy_second_auto:
                if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                {
                    (UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer).DoRecommendBuy();
                }

                // The auto count must reach exactly 2; with only 1 auto the step keeps waiting.
                if (pTrackInfo.GetAutomobiles().Count == 2)
                {
                    //购买后进行下一步
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                    Controllers.stats.Event(StatsEvent.KeyEvent_203, StatsActionType.Click);
                }
                break;

            case eFirstInGuideStepId.dialog_merge_level_1_to_2:
                if (_uiDialog && !_uiDialog.IsVisible())
                {
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                }
                break;

            case eFirstInGuideStepId.drag_to_merge_level1:
                // Only a drag that starts inside lot 1 and is released over lot 0 is forwarded to
                // Main. All other presses and releases in this step are swallowed.
                Plane pDrag = Main.GetInstance().GetDraggingAuto();

                if (Input.GetMouseButtonDown(0))
                {
                    // The mouse position is converted to world space so it can be hit-tested
                    // against lot 1.
                    if(Main.GetInstance().CheckClickPosInLot(1, Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                        Main.GetInstance().DoMouseDown(true);
                }

                if(Input.GetMouseButtonUp(0))
                { 
                    if(pDrag && pDrag.GetLot().GetId() == 1)
                    { 
                        if (Main.GetInstance().CheckIfAutoOnLot(0, pDrag))
                        {
                            Main.GetInstance().DoMouseUp(true);
                        }
                    }
                }
                
                pLot = Main.GetInstance().GetLotById(0);
                if (pLot)
                {
                    pAutoUp = pLot.GetPlane();
                    // The step is complete when lot 0 holds a level-2 plane, which is the result
                    // of merging the two level-1 autos.
                    if( pAutoUp && pAutoUp.GetLevel() == 2)
                    {
                        StepToNext();
                        _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                        _uiFreshGuideMain.ClearSpotLightCircle();
                        Controllers.stats.Event(StatsEvent.KeyEvent_204, StatsActionType.Click);
                    } 
                }
                break;

            case eFirstInGuideStepId.dialog_drag_to_airline:
                if (_uiDialog && !_uiDialog.IsVisible())
                {
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                }
                break;

            case eFirstInGuideStepId.drag_to_airline_level2:

                // Any press may start a drag here; the release check below limits where the drag
                // may land.
                if (Input.GetMouseButtonDown(0))
                {
                    Main.GetInstance().DoMouseDown(true);

                }

                if( Input.GetMouseButtonUp(0))
                {
                    if( Main.GetInstance().m_CurDraggingPlane)
                    {
                        // C# requires a ref argument to be assigned before the call. The value
                        // after the call is compared with left.
                        Main.ePosType eDragPosType= Main.ePosType.left;
                        if (StartBelt.GetInstance().CheckIfPlaneOn(Main.GetInstance().m_CurDraggingPlane.GetAbsolutePos(), ref eDragPosType))
                        {
                            // Only a drop on the left side of the start belt is released and
                            // advances the step. Releases anywhere else are not forwarded to Main.
                            if( eDragPosType == Main.ePosType.left)
                            {
                                Main.GetInstance().DoMouseUp(true);

                                // stepin
                                StepToNext();
                                _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                                _uiFreshGuideMain.ClearSpotLightCircle();
                                Controllers.stats.Event(StatsEvent.KeyEvent_205, StatsActionType.Click);
                            }
                        }
                    }
                }
                break;

            case eFirstInGuideStepId.wait_for_run:

                //注意这里的时候不会监听点击事件，外面开关了。
                _uiFreshGuideMain.SetBgMaskEnable(true);                           
                // The mask is enabled and then hidden, so the guide stays active with no overlay
                // while the plane runs.
                _uiFreshGuideMain.HideBgMask();

                // Advances when lot 0's plane reaches the top position. The guide ends with an
                // error log if lot 0 is missing, empty, or its plane is not running_on_airline.
                // That status check also runs on the same frame that advanced.
                pLot = Main.GetInstance().GetLotById(0);
                if (pLot)
                {
                    Plane pPlane = pLot.GetPlane();
                    if (pPlane)
                    {
                        if(pPlane.GetPosType() == Main.ePosType.top)
                        {
                            StepToNext();
                            _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                            _uiFreshGuideMain.ClearSpotLightCircle();
                            Controllers.stats.Event(StatsEvent.KeyEvent_206, StatsActionType.Click);
                        }

                        if (pPlane.GetPlaneStatus() != Main.ePlaneStatus.running_on_airline)
                        {
                            EndGuide();
                            Debug.LogError("error");
                            return;
                        }

                    }
                    else
                    {
                        EndGuide();
                        Debug.LogError("error");
                        return;
                    }
                }
                else
                {
                    EndGuide();
                    Debug.LogError("error");
                    return;
                }

                break;

            case eFirstInGuideStepId.drop_box:
                if (Input.GetMouseButtonDown(0))
                {
                    // Only presses inside lot 3, where InitForStep dropped the box, reach Main.
                    if (Main.GetInstance().CheckClickPosInLot(3, Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                        Main.GetInstance().DoMouseDown(true);
                }

                Plane pAutoOnLot3 = Main.GetInstance().GetAutoByLotId(3);
                // The step is complete once an idle auto sits on lot 3.
                if (pAutoOnLot3 && pAutoOnLot3.GetPlaneStatus() == Main.ePlaneStatus.idle)
                {
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                }

                break;

            case eFirstInGuideStepId.dialog_merge_level_2_to_3:
                if (_uiDialog && !_uiDialog.IsVisible())
                {
                    StepToNext();
                    _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
                    _uiFreshGuideMain.ClearSpotLightCircle();
                }
                break;

            case eFirstInGuideStepId.click_to_recall:

                // Every release in this step is forwarded to Main.
                if (Input.GetMouseButtonUp(0))
                {
                    Main.GetInstance().DoMouseUp(true);
                }

                // Advances when the plane on lot 0 is idle again. Unlike wait_for_run, a missing
                // lot or plane here only logs an error and returns, without ending the guide.
                pLot = Main.GetInstance().GetLotById(0);
                if (pLot)
                {
                    pAutoUp = pLot.GetPlane();
                    if (pAutoUp)
                    {
                        Main.ePlaneStatus eStatus = pAutoUp.GetPlaneStatus();
                        if (eStatus == Main.ePlaneStatus.idle)
                        {
                            Controllers.stats.Event(StatsEvent.KeyEvent_209, StatsActionType.Click);
                            StepToNext();
                        }
                    }
                    else
                    {
                        Debug.LogError("error");
                        return;
                    }
                }
                else
                {
                    Debug.LogError("error");
                    return;
                }

                break;

            case eFirstInGuideStepId.drag_to_merge_2:
                // Same pattern as drag_to_merge_level1, but dragging from lot 3 to lot 0. pDrag is
                // the variable declared in that earlier case, since all switch cases share one
                // scope.
                pDrag = Main.GetInstance().GetDraggingAuto();

                if (Input.GetMouseButtonDown(0))
                {
                    if (Main.GetInstance().CheckClickPosInLot(3, Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                        Main.GetInstance().DoMouseDown(true);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (pDrag && pDrag.GetLot().GetId() == 3)
                    {
                        if (Main.GetInstance().CheckIfAutoOnLot(0, pDrag))
                        {
                            Main.GetInstance().DoMouseUp(true);
                        }
                    }
                }
                // pAutoOnLot3 is reused here for the auto on lot 0; a level-3 plane there finishes
                // the step.
                pAutoOnLot3 = Main.GetInstance().GetAutoByLotId(0);
                if (pAutoOnLot3 && pAutoOnLot3.GetLevel() == 3)
                {
                    Controllers.stats.Event(StatsEvent.KeyEvent_210, StatsActionType.Click);
                    StepToNext();
                }

                break;

            case eFirstInGuideStepId.drag_to_airline_level3:

                // Same belt drop as drag_to_airline_level2, with a different stats event and no
                // mask reset after advancing.
                if (Input.GetMouseButtonDown(0))
                {
                    Main.GetInstance().DoMouseDown(true);

                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (Main.GetInstance().m_CurDraggingPlane)
                    {
                        Main.ePosType eDragPosType = Main.ePosType.left;
                        if (StartBelt.GetInstance().CheckIfPlaneOn(Main.GetInstance().m_CurDraggingPlane.GetAbsolutePos(), ref eDragPosType))
                        {
                            if (eDragPosType == Main.ePosType.left)
                            {
                                Main.GetInstance().DoMouseUp(true);
                                Controllers.stats.Event(StatsEvent.KeyEvent_211, StatsActionType.Click);
                                // stepin
                                StepToNext();
                            }
                        }
                    }
                }
                break;

            case eFirstInGuideStepId.dialog_end:
                // Closing the last dialog ends the guide instead of advancing.
                if (_uiDialog && !_uiDialog.IsVisible())
                {
                    EndGuide();
                }
                break;

            // Step values outside the enum do nothing.
            default:
                return;
        }
    }

    /// <summary>
    /// Builds the spotlight and the legal click rectangle around the recommend button in screen
    /// space. Size is sizeDelta times localScale. The top edge uses plus half the height because
    /// screen y grows upward. Example: width 100 at scale 1.5 gives 150, so the end radius is 150 ×
    /// 0.5 × 1.2 = 90 and the start radius is 360.
    /// </summary>
    void GetRecommendBtnInfo()
    {
        _uiFreshGuideMain.m_vecThingSize.x = _uiRecommendBtn.GetComponent<RectTransform>().sizeDelta.x * _uiRecommendBtn.transform.localScale.x;
        _uiFreshGuideMain.m_vecThingSize.y = _uiRecommendBtn.GetComponent<RectTransform>().sizeDelta.y *  _uiRecommendBtn.transform.localScale.y;
        _uiFreshGuideMain.m_vecThingPos = Camera.main.WorldToScreenPoint(_uiRecommendBtn.transform.position);

        _uiFreshGuideMain.m_vecLegalUIClickAreaLeftTop.x = _uiFreshGuideMain.m_vecThingPos.x - _uiFreshGuideMain.m_vecThingSize.x * 0.5f;
        _uiFreshGuideMain.m_vecLegalUIClickAreaLeftTop.y = _uiFreshGuideMain.m_vecThingPos.y + _uiFreshGuideMain.m_vecThingSize.y * 0.5f ;

        _uiFreshGuideMain.m_vecLegalUIClickAreaRightBottom.x = _uiFreshGuideMain.m_vecThingPos.x + _uiFreshGuideMain.m_vecThingSize.x * 0.5f;
        _uiFreshGuideMain.m_vecLegalUIClickAreaRightBottom.y = _uiFreshGuideMain.m_vecThingPos.y - _uiFreshGuideMain.m_vecThingSize.y * 0.5f;

        _uiFreshGuideMain.m_fSpotLightEndRadius = _uiFreshGuideMain.m_vecThingSize.x * 0.5f * 1.2f;
        _uiFreshGuideMain.m_fSpotLightStartRadius = _uiFreshGuideMain.m_fSpotLightEndRadius * 4f;
    }

    /// <summary>
    /// One-time setup for the current step. The m_dicInited entry makes later MainLoop calls return
    /// at once for the same step.
    /// </summary>
    void InitForStep()
    {
        int nTemp = 0;
        if(m_dicInited.TryGetValue(m_nBigStep, out nTemp))
        {
            return; 
        }

        m_dicInited[m_nBigStep] = 1;

        // Spotlight and finger are reset first so nothing from the previous step stays on screen.
        _uiFreshGuideMain.ClearSpotLightCircle();
        _uiFreshGuideMain._Finger.SetType(1); 
        _uiFreshGuideMain._Finger.SetVisible(false);

        eFirstInGuideStepId uiStep = (eFirstInGuideStepId)m_nBigStep;

        //StepVariables
        int nComponentId;
        int nHintId;

        Vector3 vecStart;
        Vector3 vecEnd;

        switch (uiStep)
        {
            case eFirstInGuideStepId.dialog_begin:

                // Both ids are handed to the main dialog as one sequence.
                m_lstTempInfoId.Clear();
                m_lstTempInfoId.Add(20002);
                m_lstTempInfoId.Add(20003);

                (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstTempInfoId);

                break;

            case eFirstInGuideStepId.buy_first_auto:
                //手指要动一动

                GetRecommendBtnInfo();

                _uiFreshGuideMain.BeginSpotlightCircle();
                _uiFreshGuideMain._Finger.SetPos(_uiFreshGuideMain.m_vecThingPos);
                // Reports the player's cash to stats under the NewUser label when the first
                // purchase step begins.
                Controllers.stats.TDRewardCash(Models.GetInstance().GetUserInfo().GetCash(), "NewUser");
                break;

            case eFirstInGuideStepId.buy_second_auto:
                GetRecommendBtnInfo();
                _uiFreshGuideMain.BeginSpotlightCircle();
                _uiFreshGuideMain._Finger.SetPos(_uiFreshGuideMain.m_vecThingPos);
                break;

            case eFirstInGuideStepId.dialog_merge_level_1_to_2:

                m_lstTempInfoId.Clear();
                m_lstTempInfoId.Add(20004);

                (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstTempInfoId);
                break;

            case eFirstInGuideStepId.drag_to_merge_level1:
                {
                    // Lot 0 is the merge target and lot 1 the source. The spotlight centre is
                    // their world midpoint, projected to the screen.
                    Lot pLot1 = Main.GetInstance().GetLotById(0);
                    Lot pLot2 = Main.GetInstance().GetLotById(1);
                    Vector3 vecBot = pLot1.GetBoundCenter();
                    Vector3 vecTop = pLot2.GetBoundCenter();

                    Vector3 vecScreenTop = Camera.main.WorldToScreenPoint(vecTop);
                    Vector3 vecScreenBot = Camera.main.WorldToScreenPoint(vecBot);

                    _uiFreshGuideMain.m_vecThingPos = (vecBot + vecTop) * 0.5f;
                    _uiFreshGuideMain.m_vecThingPos = Camera.main.WorldToScreenPoint(_uiFreshGuideMain.m_vecThingPos);

                    // Each centre is pushed outward by one lot width before projecting. Example:
                    // centres at x 0 and 2 with width 1 give -1 and 3, and the radius is half
                    // their screen distance.
                    vecTop.x += pLot1.GetBoundSize().x;
                    vecBot.x -= pLot1.GetBoundSize().x;

                    vecBot = Camera.main.WorldToScreenPoint(vecBot);
                    vecTop = Camera.main.WorldToScreenPoint(vecTop);

                    _uiFreshGuideMain.m_fSpotLightEndRadius = ( vecTop.x - vecBot.x )* 0.5f;
                    _uiFreshGuideMain.m_fSpotLightStartRadius = 4f * _uiFreshGuideMain.m_fSpotLightEndRadius;


                    _uiFreshGuideMain.BeginSpotlightCircle(false);
                    // The finger moves between lot 1's and lot 0's screen centres, matching the
                    // only drag this step accepts.
                    _uiFreshGuideMain._Finger.BeginMoveBetweenTwoPoints(vecScreenTop, vecScreenBot);
                }
                break;

            case eFirstInGuideStepId.dialog_drag_to_airline:

                m_lstTempInfoId.Clear();
                m_lstTempInfoId.Add(20005);

                (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstTempInfoId);
                break;

            case eFirstInGuideStepId.dialog_end:

                m_lstTempInfoId.Clear();
                m_lstTempInfoId.Add(20007);

                (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstTempInfoId);
                break;

            case eFirstInGuideStepId.drag_to_airline_level2:
                // Spotlight and finger span lot 0 and the start belt's arrow container, matching
                // the drop checked in MainLoop.
                vecStart = Main.GetInstance().GetLotById(0).GetBoundCenter();
                vecEnd = StartBelt.GetInstance().GetArrowContainerAbsolutePos();

                _uiFreshGuideMain.ShowSpotLightBetweenTwoThings(vecStart, vecEnd, 0.7f);
                _uiFreshGuideMain._Finger.BeginMoveBetweenTwoPoints(Camera.main.WorldToScreenPoint(vecStart), Camera.main.WorldToScreenPoint(vecEnd)); 

                break;

            case eFirstInGuideStepId.drop_box:
                nComponentId = 3;
                nHintId = 2;
                Lot pLot = Main.GetInstance().GetLotById(nComponentId);
                    
                // Lot 3 is spotlighted, and the finger is given the same start and end point so it
                // stays on the lot.
                _uiFreshGuideMain.ShowSpotLightOnLot(pLot);
                _uiFreshGuideMain.ShowFinger(1, Camera.main.WorldToScreenPoint(pLot.GetBoundCenter()), Camera.main.WorldToScreenPoint(pLot.GetBoundCenter()));

                // A box is dropped into lot 3 only when that lot has no plane.
                if(Main.GetInstance().GetLotById(nComponentId).GetPlane() == null)
                { 
                    BoxManager.GetInstance().DoDrop(true, nComponentId, nHintId);
                }

                break;

            case eFirstInGuideStepId.dialog_merge_level_2_to_3:

                m_lstTempInfoId.Clear();
                m_lstTempInfoId.Add(20006);

                (UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain).BeginDialog(m_lstTempInfoId);
                break;

            case eFirstInGuideStepId.click_to_recall:
                {
                    nComponentId = 0;
                    Lot pNextLot = Main.GetInstance().GetLotById(nComponentId);
                    // Spotlight and finger go on lot 0, whose plane click_to_recall waits on.
                    _uiFreshGuideMain.ShowSpotLightOnLot(pNextLot);
                    _uiFreshGuideMain.ShowFinger(1, Camera.main.WorldToScreenPoint(pNextLot.GetBoundCenter()), Camera.main.WorldToScreenPoint(pNextLot.GetBoundCenter()));
                }
                break;

            case eFirstInGuideStepId.drag_to_merge_2:
                {
                    // Spotlight and finger run from lot 3 to lot 0, the drag that drag_to_merge_2
                    // accepts.
                    Vector3 vecStart2 = Main.GetInstance().GetLotById(3).GetBoundCenter();
                    Vector3 vecEnd2 = Main.GetInstance().GetLotById(0).GetBoundCenter();
                    _uiFreshGuideMain.ShowSpotLightBetweenTwoThings(vecStart2, vecEnd2, 0.8f);
                    _uiFreshGuideMain._Finger.SetBaseScaleEnabled(false);
                    _uiFreshGuideMain._Finger.BeginMoveBetweenTwoPoints(Camera.main.WorldToScreenPoint(vecStart2), Camera.main.WorldToScreenPoint(vecEnd2));
                }
                break;

            case eFirstInGuideStepId.drag_to_airline_level3:
                {
                    Vector3 vecLot = Main.GetInstance().GetLotById(0).GetBoundCenter();
                    Vector3 vec2 = StartBelt.GetInstance().GetArrowContainerAbsolutePos();

                    // Same layout as drag_to_airline_level2, with a different spotlight argument.
                    _uiFreshGuideMain.ShowSpotLightBetweenTwoThings(vecLot, vec2, 0.9f);
                    _uiFreshGuideMain._Finger.BeginMoveBetweenTwoPoints(Camera.main.WorldToScreenPoint(vecLot), Camera.main.WorldToScreenPoint(vec2));
                }
                break;


            default:
                break;
        }
    }
}
