/*
 * Shows an idle merge hint. After 10 seconds with no button held and no hint showing, it looks for
 * two idle planes of equal level in visible lots and spotlights that pair. A mouse press while the
 * hint shows ends it and resets the timer. InsertSort keeps candidates ordered by level, highest
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using UnityEngine.UI;

public class UIGuideMerge : UIGuideBase
{
    Vector2 vecPos = Vector2.zero;
    Vector2 vecSize = Vector2.zero;
    /// <summary>
    /// Candidate lots, rebuilt on every scan and sorted by plane level from highest to lowest.
    /// </summary>
    List<Lot> m_lstAvailableLot = new List<Lot>();
    /// <summary>
    /// Seconds counted only while no hint is active and no button is held.
    /// </summary>
    float m_fTimeElaspe = 0;

    void Start()
    {
        base.Start();
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);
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

    //timer每十秒考虑出现。
    //如果在指引时点击屏幕 > 结束指引更新时间戳
    void MainLoop()
    {
        // A press ends the hint. The same frame then returns at the held-button check, because
        // GetMouseButton is also true on the press frame.
        if (IsDoing() == true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_fTimeElaspe = 0;
                EndGuide();
            }
        }

        if (Input.GetMouseButton(0))
        {
            return;
        }

        if (DoNotShowThisGuide(m_lstExclusive) == true)
            return; //跳出循环，不进行处理。

        if (IsDoing() == false)
        {
            m_fTimeElaspe += Time.deltaTime;
        }

        if (m_fTimeElaspe < 10.0f)
        {
            return;
        }

        // Reset before scanning, so a scan that finds no pair waits another 10 seconds.
        m_fTimeElaspe = 0;

        m_lstAvailableLot.Clear();
        Lot[] pLots = Main.GetInstance().GetLots();

        for (int i = 0; i < pLots.Length; ++i)
        {
            InsertSort(pLots[i]);
        }

        for (int i = 0; i < m_lstAvailableLot.Count; ++i)
        {
            for (int j = 0; j < m_lstAvailableLot.Count; ++j)
            {
                if ( i == j )
                {
                    continue;
                }

                Lot pLot1 = m_lstAvailableLot[i];
                Lot pLot2 = m_lstAvailableLot[j];

                // After sorting, equal levels sit next to each other, so the first match found is
                // at the highest level that has a pair.
                if (pLot1.GetPlane().GetLevel() == pLot2.GetPlane().GetLevel())
                {
                    Vector3 vecCenter = (pLot1.GetBoundCenter() + pLot2.GetBoundCenter()) * 0.5f;
                    vecCenter = Camera.main.WorldToScreenPoint(vecCenter);

                    Vector2 vecScreenTop = Camera.main.WorldToScreenPoint(pLot2.GetBoundCenter());
                    Vector2 vecScreenBot = Camera.main.WorldToScreenPoint(pLot1.GetBoundCenter());

                    _uiFreshGuideMain.BeginSpotlightCircle(vecCenter, 0, 0, m_nBigStep, pLot2.gameObject, 2, vecScreenBot, vecScreenTop);
                    SetIsDoing();
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Inserts an idle plane's lot before the first lot of lower level, or at the end. Example:
    /// levels [3,2] plus a new 2 give [3,2,2], while a new 4 goes to index 0. Null, hidden, empty
    /// and non-idle lots are skipped.
    /// </summary>
    private void InsertSort(Lot lot)
    {
        if( lot == null)
        {
            return;
        }

        if(lot.IsVisible() == false)
        {
            return;
        }

        Plane pAuto = lot.GetPlane();

        if( pAuto == null)
        {
            return;
        }

        if(pAuto.GetPlaneStatus() != Main.ePlaneStatus.idle)
        {
            return;
        }

        for( int x = 0; x < m_lstAvailableLot.Count; ++x)
        {
            if( pAuto.GetLevel() > m_lstAvailableLot[x].GetPlane().GetLevel() )
            {
                m_lstAvailableLot.Insert(x, lot);
                return;
            }
        }

        m_lstAvailableLot.Add(lot);
    }
}
