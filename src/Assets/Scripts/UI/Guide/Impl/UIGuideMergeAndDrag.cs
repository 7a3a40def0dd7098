/*
 * Shows a timed hint on the board. After the player has been idle for a set interval, it points
 * out either two same-level planes that can be merged or the highest-level plane that can be
 * dragged onto the start belt. MainLoop runs every frame and counts idle time. When the interval
 * passes, it calls FindCanMergeLots, which rebuilds m_lstAvailableLot through InsertSort, and
 * FindCanDragLot. It then picks ShowMergeGuide or ShowDragGuide by comparing plane levels. Any
 * mouse press resets the idle timer and ends a hint being shown, and the current district level
 * chooses which of the two interval settings applies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideMergeAndDrag : UIGuideBase
{
    private UnityEngine.Vector2 vecPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 vecSize = UnityEngine.Vector2.zero;

    public float m_fIntervalBefore= 5;          // 每隔一段时间，检测一次，在m_nIntervalDemarcationLevel之前
    public float m_fIntervalAfter = 5;          // 每隔一段时间，检测一次，在m_nIntervalDemarcationLevel之后
    public int m_nIntervalDemarcationLevel = 7; // m_nIntervalDemarcationLevel 等级之后，m_fIntervalAfter才发挥作用
    public int m_nLevelOffsetToMergeFirst = 1;  // 在提示当前可拖拽的板子之前，先检测可合并的板子
    /// <summary>
    /// Scratch list rebuilt on each FindCanMergeLots call; it holds visible standby lots sorted by
    /// plane level, highest first.
    /// </summary>
    private List<Lot> m_lstAvailableLot = new List<Lot>();

    /// <summary>
    /// Seconds of idle time since the last press or the last check; both reset it to zero.
    /// </summary>
    private float m_fTimeElaspe = 0;

    public override void Start()
    {
        base.Start();
        // The big step is restored from the user's stored guide count for this guide id.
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

    private void MainLoop()
    {
        // 每当点击时，重置计时器，或强行结束
        if (Input.GetMouseButtonDown(0) == true)
        {
            m_fTimeElaspe = 0;
            // A press while a hint is shown dismisses it, and the return skips the check for this
            // frame.
            if (IsDoing() == true)
            {
                EndDoing();
            }            
            return;
        }

        // 当当前大步骤并非执行中，立刻结束
        if (DoNotShowThisGuide(m_lstExclusive) == true)
        {
            return;
        }

        // 当本步骤正在执行，不再检测
        if (IsDoing() == true)
        {
            return;
        }

        // 当太频繁，不再检测
        m_fTimeElaspe += Time.deltaTime;
        // The level must be strictly above the demarcation level to switch intervals: with the
        // default 7, level 7 still uses m_fIntervalBefore and level 8 uses m_fIntervalAfter.
        float fInterval = m_fIntervalBefore;
        if (MapManager.GetInstance().GetCurDistrict().GetLevel() > m_nIntervalDemarcationLevel)
        {
            fInterval = m_fIntervalAfter;
        }
        if (m_fTimeElaspe < fInterval)
        {
            return;
        }
        // The timer is reset before searching, so a search that finds nothing also waits a full
        // interval before the next try.
        m_fTimeElaspe = 0;

        // 找可合并的板子
        Lot lot11 = null;
        Lot lot21 = null;
        // FindCanMergeLots can leave the refs set to the last pair it compared even when it
        // returns false, so only the bool flags decide what is used below.
        bool bMergeAvailable = FindCanMergeLots(ref lot11, ref lot21);
        // 找可拖拽的板子
        Lot selected_lot = null;
        bool bDragAvailable = FindCanDragLot(ref selected_lot);
        // A drag hint is dropped while the start belt cannot run, even if a draggable plane
        // exists.
        if (StartBelt.GetInstance().CheckIfCanRun() == false)
        {
            bDragAvailable = false;
        }

        // -1 marks no candidate; the checks below treat any level not above 0 as unavailable.
        int nLevelFirst = -1;
        if (bDragAvailable == true)
        {
            nLevelFirst = selected_lot.GetPlane().GetLevel();
        }
        int nLevelSecond = -1;
        if (bMergeAvailable == true)
        {
            nLevelSecond = lot11.GetPlane().GetLevel();
        }
        // 提示哪个步骤
        int nStep = 0;
        bool bLevelSecondAvailable = nLevelSecond > 0;
        bool bLevelFirstAvailable = nLevelFirst > 0;
        // With both candidates, drag wins only when its level exceeds the merge level by more than
        // m_nLevelOffsetToMergeFirst. With offset 1, drag 5 against merge 3 gives 2 > 1 and shows
        // the drag hint, while drag 4 against merge 3 gives 1 and shows the merge hint.
        if (bLevelSecondAvailable == true && bLevelFirstAvailable == true)
        {
            if (nLevelFirst - nLevelSecond > m_nLevelOffsetToMergeFirst)
            {
                nStep = 2;
            }
            else
            {
                nStep = 1;
            }
        }
        else
        {
            // With a single candidate its step is used; with neither, nStep stays 0 and nothing is
            // shown.
            if (bLevelSecondAvailable == true)
            {
                nStep = 1;
            }
            if (bLevelFirstAvailable == true)
            {
                nStep = 2;
            }
        }
        // 展示新手引导
        if (nStep == 1)
        {
            // The search results are passed in swapped order, so inside ShowMergeGuide lot11 is
            // lot2, the spotlight's target object.
            ShowMergeGuide(lot21, lot11);
        }
        else if (nStep == 2)
        {
            ShowDragGuide(selected_lot);
        }
    }
    
    /// <summary>
    /// Inserts a lot into m_lstAvailableLot in descending plane-level order, skipping null, hidden,
    /// plane-less or non-standby lots. It inserts before the first entry with a lower level, so
    /// equal levels keep scan order. For example, inserting a level 5 into [5, 4, 3] passes index 0
    /// (5 is not greater than 5) and lands at index 1, giving [5, 5, 4, 3].
    /// </summary>
    private void InsertSort(Lot lot)
    {
        if (lot == null)
        {
            return;
        }
        // 找最高级的2个同级板子，优先点击等级最高的板子
        {
            if (lot.IsVisible() == false)
            {
                return;
            }
            Plane plane = lot.GetPlane();
            if (plane == null)
            {
                return;
            }
            if (plane.GetPlaneStatus() != Main.ePlaneStatus.standby)
            {
                return;
            }
                
            for (int i = 0; i < m_lstAvailableLot.Count; i++)
            {
                if (plane.GetLevel() > m_lstAvailableLot[i].GetPlane().GetLevel())
                {
                    m_lstAvailableLot.Insert(i, lot);
                    return;
                }
            }
            m_lstAvailableLot.Add(lot);
        }
    }

    /// <summary>
    /// Returns the first pair of distinct lots in the sorted list whose plane levels are equal and
    /// not at the maximum. Because the list runs highest first and equal levels sit together, the
    /// first hit is at the highest level that has two or more mergeable planes. The refs are
    /// written on every comparison, so on false they hold the last pair tried, or stay unchanged
    /// when fewer than two lots qualify.
    /// </summary>
    public bool FindCanMergeLots(ref Lot lot1, ref Lot lot2)
    {
        // 初始化容器
        m_lstAvailableLot.Clear();

        // 将满足条件的Lot，按照从大到小的顺序，排序
        Lot[] lots = Main.GetInstance().GetLots();
        for (int i = 0; i < lots.Length; i++)
        {
            InsertSort(lots[i]);
        }

        // 寻找可以合并的板子
        for (int i = 0; i < m_lstAvailableLot.Count; i++)
        {
            for (int k = 0; k < m_lstAvailableLot.Count; k++)
            {
                if (i != k)
                {
                    lot1 = m_lstAvailableLot[i];
                    lot2 = m_lstAvailableLot[k];
                    if ((lot1.GetPlane().GetLevel() == lot2.GetPlane().GetLevel()) &&
                        lot1.GetPlane().IsMaxLevel() == false)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the visible lot with the highest plane level whose plane is standby or merging; on a
    /// tie the first lot in array order is kept. Unlike the merge search, merging planes qualify
    /// here. selected_lot is cleared first, so it is null exactly when false is returned.
    /// </summary>
    public bool FindCanDragLot(ref Lot selected_lot)
    {
        Lot[] all_lot = Main.GetInstance().GetLots();
        selected_lot = null;
        for (int i = 0; i < all_lot.Length; i++)
        {
            Lot lot = all_lot[i];
            if (lot == null)
            {
                continue;
            }
            if (lot.IsVisible() == false)
            {
                continue;
            }
            if (lot.GetPlane() == null)
            {
                continue;
            }
            if (lot.GetPlane().GetPlaneStatus() != Main.ePlaneStatus.standby &&
                lot.GetPlane().GetPlaneStatus() != Main.ePlaneStatus.merging)
            {
                continue;
            }
            if (selected_lot == null)
            {
                selected_lot = lot;
            }
            else if (lot.GetPlane().GetLevel() > selected_lot.GetPlane().GetLevel())
            {
                selected_lot = lot;
            }
        }
        if (selected_lot != null)
        {
            return true;
        }
        return false;
    }

    private void ShowMergeGuide(Lot lot1, Lot lot2)
    {
        SetIsDoing();
        // The spotlight centers on the screen midpoint between the two lots. The waypoints are
        // passed as lot1's center, then lot2's center, and lot2 is the target object.
        Vector3 vecCenterScreen = (lot1.GetBoundCenter() + lot2.GetBoundCenter()) / 2;
        vecCenterScreen = Camera.main.WorldToScreenPoint(vecCenterScreen);
        Vector3 waypointFrom = Camera.main.WorldToScreenPoint(lot2.GetBoundCenter());
        Vector3 waypointTo = Camera.main.WorldToScreenPoint(lot1.GetBoundCenter());
        _uiFreshGuideMain.BeginSpotlightCircle(vecCenterScreen, 0, 0,
            m_nBigStep, lot2.gameObject, 2, waypointTo, waypointFrom);
        _uiFreshGuideMain.SetBgMaskEnable(false);
        _uiFreshGuideMain._Finger.SetType(1);
        _uiFreshGuideMain._Finger.SetVisible(true, false);
    }

    private void ShowDragGuide(Lot selected_lot)
    {
        SetIsDoing();
        // The spotlight centers midway between the plane and the belt's arrow container, and the
        // finger waypoints run from the plane to the arrow.
        Vector3 vecCenterScreen = (selected_lot.GetBoundCenter() + (Vector2)StartBelt.GetInstance().GetArrowContainerAbsolutePos()) / 2;
        vecCenterScreen = Camera.main.WorldToScreenPoint(vecCenterScreen);
        Vector3 waypointFrom = Camera.main.WorldToScreenPoint(selected_lot.GetBoundCenter());
        Vector3 waypointTo = Camera.main.WorldToScreenPoint(StartBelt.GetInstance().GetArrowContainerAbsolutePos());
        _uiFreshGuideMain.BeginSpotlightCircle(vecCenterScreen, 0, 0,
            m_nBigStep, selected_lot.gameObject, 2, waypointFrom, waypointTo);
        _uiFreshGuideMain._Finger.SetType(1);
        _uiFreshGuideMain.SetBgMaskEnable(false);
        _uiFreshGuideMain._Finger.SetVisible(true, false);
    }
}
