/*
 * Guides the player to a free vehicle in the tangeche panel. It only starts once the current
 * district is the game's first track, has not been prestiged, and has reached
 * Configures.sys.guide_freeVehicleGuideLevel. Update runs MainLoop each frame, and only step 0
 * does any work. That step spotlights either the button that opens the panel or the first free
 * counter's buy button, and forwards a release inside the legal click area. Buying ends the guide.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using UnityEngine.UI;

public class UIGuideFreeAuto : UIGuideBase
{
    /// <summary>
    /// Screen position and size filled by CalculateUILegalClickArea on each frame, then used for
    /// the spotlight radii.
    /// </summary>
    Vector2 vecPos = Vector2.zero;
    Vector2 vecSize = Vector2.zero;

    UICPosButtonsContainer _uiCPos;
    UITanGeCheMain _uiTanGeChe;
    /// <summary>
    /// Last list index scrolled to. The starting value of -1 makes the first index other than -1
    /// trigger a scroll.
    /// </summary>
    private int m_nListLocateIndex = -1;

    public override void Start()
    {
        base.Start();

        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);

        // Adds the tangeche panel to the list that DoNotShowThisGuide checks.
        m_lstExclusive.Add(UIManager.eUIId.tangeche_main);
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
        if (DoNotShowThisGuide(m_lstExclusive) == true)
            return; //跳出循环，不进行处理。

        // Any gate that fails returns without ending the guide, so it is tried again next frame.
        // Example: a configured level of 5 with a district at level 4 returns here.
        District pDistrict = MapManager.GetInstance().GetCurDistrict();
        if (pDistrict == null)
            return;
        // 如果没到达条件，暂时不开始指引
        if( pDistrict.GetLevel() < Configures.sys.guide_freeVehicleGuideLevel)
        {
            return;
        }

        if( pDistrict.IsTheFirstTrackOfGame() == false)
        {
            return;
        }

        if (pDistrict.GetPrestigeTimes() > 0)
        {
            return;
        }

        SetIsDoing();
        _uiFreshGuideMain.SetBgMaskEnable(true);

        switch (m_nBigStep)
        {
            case 0:
                //引导部分
                if (UIManager.GetInstance() == null)
                {
                    return;
                }

                _uiCPos = UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer;
                _uiTanGeChe = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;

                if (_uiCPos == null || _uiTanGeChe == null)
                {
                    return;
                }
                // 扫描是否有免费车
                else
                {
                    if (_uiTanGeChe.IsVisible() == true)
                    {
                        // On every frame, the district's last free time is set to
                        // DateTime.MinValue before both free-auto loops run.
                        TanGeChe.GetInstance().SetLastFreeTime(pDistrict.GetId(), DateTime.MinValue);
                        TanGeChe.GetInstance().FreeAutoLoop();

                        _uiTanGeChe.FreeAutoLoop();

                        int nListIndex = TanGeChe.GetInstance().GetFreeAutoLevel();

                        // Scrolls only when the free level changes, so the list is not moved back
                        // on every frame while it is shown.
                        if( m_nListLocateIndex != nListIndex)
                        {
                            m_nListLocateIndex = nListIndex;
                            _uiTanGeChe.SetScrollPosition(nListIndex);
                        }

                        UIVehicleCounter firstVehicleCounter = _uiTanGeChe.GetFirstFreeCounter();
                        if (firstVehicleCounter == null)
                        {
                            return;
                        }
                        Button pBtn = firstVehicleCounter.GetButtonBuy();

                        _uiFreshGuideMain.CalculateUILegalClickArea(pBtn.gameObject, ref vecPos, ref vecSize, true);

                        // 给予提醒
                        float r1 = vecSize.x * 0.6f;
                        float r2 = r1 * 4;

                        _uiFreshGuideMain.BeginSpotlightCircle(vecPos, r2, r1, m_nBigStep, pBtn.gameObject);

                        if (Input.GetMouseButtonUp(0))
                        {
                            if (_uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                            {
                                // The purchase is made through the counter, and the guide ends on
                                // the same frame.
                                firstVehicleCounter.OnClickBuy(true);
                                EndGuide();
                                Controllers.stats.Event(StatsEvent.KeyEvent_218, StatsActionType.Click);
                            }
                        }
                    }
                    else
                    {
                        // 还没打开
                        Button pBtnOpenTCC = _uiCPos.GetOpenTanGeCheButton();
                        _uiFreshGuideMain.CalculateUILegalClickArea(pBtnOpenTCC.gameObject, ref vecPos, ref vecSize);

                        // Here the end radius equals the full button width, so width 80 gives 80
                        // and 320.
                        float r1 = vecSize.x;
                        float r2 = r1 * 4;

                        _uiFreshGuideMain.BeginSpotlightCircle(vecPos, r2, r1, m_nBigStep, pBtnOpenTCC.gameObject);

                        if (Input.GetMouseButtonUp(0) )
                        {
                            if (_uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                            {
                                // Once the panel reports visible, later frames take the buy-button
                                // branch.
                                _uiTanGeChe.OpenTanGeCheMain(-1);
                                _uiTanGeChe.MainLoop();
                                Controllers.stats.Event(StatsEvent.KeyEvent_217, StatsActionType.Click);
                            }
                        }
                    }
                }

                break;

            default:
                return;
        }
    }

    /// <summary>
    /// Advances the big step and resets the small step before InitForStep; InitForStep's switch
    /// takes no action in any case.
    /// </summary>
    void StepToNext(int nSmallStep = 0)
    {
        m_nBigStep++;
        m_nSmallStep = nSmallStep;
        InitForStep();
    }

    public void InitForStep()
    {
        int nBigStep = m_nBigStep;

        switch (nBigStep)
        {
            case 1:
                switch (m_nSmallStep)
                {
                    default: break;
                }

                break;

            default:
                break;
        }
    }
}
