/*
 * Turns reward boxes into automobiles on parking lots in the current district. An Update timer
 * queues a drop box once the district's drop interval passes and a lot is free. DoDrop queues a
 * drop or places one directly, and ReallyDropBoxLoop, reached through MainLoop, converts queued
 * boxes on free lots.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxManager : MonoBehaviour
{
  public static BoxManager s_Instance;

  public enum eBoxType
  {
    drop_box,
    buy_box,
    diamond_box
  };
  
  public Sprite[] m_aryBoxSpr;

  public float m_fGenerateBoxInterval = 15.0f;
  /// <summary>
  /// Starting at 10 seconds makes the first drop early: with a 15-second interval it fires after
  /// about 5 seconds.
  /// </summary>
  private float m_fTimeElapse = 0.0f + 10f;
  public float m_fDropStartPosY = 10;
  public float m_fDropTime = 1.0f;

  private bool m_bDropEnabled = true;

  private void Awake()
  {
    s_Instance = this;
  }

  public static BoxManager GetInstance()
  {
    return s_Instance;
  }

  void Start()
  {
    this.m_aryBoxSpr = new Sprite[5];

    for (int i = 0; i < 5; i ++)
    {
      m_aryBoxSpr[i] = ResourceManager.GetInstance().GetBoxSpr(i);
    }
  }

  public void MainLoop()
  {
    ReallyDropBoxLoop();
  }

  void Update()
  {
    GenerateLoop();
  }

  public void SetDropEnabled(bool bDropEnabled)
  {
    this.m_bDropEnabled = bDropEnabled;
  }

  private void GenerateLoop()
  {
    if (!m_bDropEnabled)
    {
      return;
    }
    
    if (MapManager.GetInstance().GetCurDistrict() == null)
    {
      return;
    }

    // Time accumulates even while the interval is zero or less, so the first frame with a positive
    // interval may fire at once.
    m_fTimeElapse += Time.deltaTime;

    int nDropInterval = MapManager.s_Instance.GetCurDistrict().GetDropInterval();
    if (nDropInterval <= 0)
    {
      return;
    }

    if (m_fTimeElapse < nDropInterval)
    {
      return;
    }
    this.m_fTimeElapse = 0f;

    // If no lot is free, the timer still resets and this drop is skipped.
    if (Main.GetInstance().GetAvailableLot(false) != null)
    {
      MapManager.GetInstance().GetCurDistrict().AddBox(AddAutomobileSrcType.Drop, MapManager.s_Instance.GetCurDistrict().GetDropLevel());
    }
  }

  /// <summary>
  /// A value of -1 means the first free lot or the district's drop level. A missing lot, a level of
  /// zero or less, or an occupied lot logs an error and returns. The lot is used only when placing
  /// immediately; otherwise the box is just queued.
  /// </summary>
  public void DoDrop(bool bImmediately, int nLotId = -1, int nLevel = -1)
  {
    Lot lot = null;

    if (nLotId == -1)
    {
      lot = Main.GetInstance().GetAvailableLot(false);
    } else
    {
      lot = Main.GetInstance().GetLotById(nLotId);
    }

    if (lot == null)
    {
      Debug.LogError("lot == null");
      return;
    }

    int nDropLevel = nLevel;

    if (nDropLevel == -1)
    {
      nDropLevel = MapManager.s_Instance.GetCurDistrict().GetDropLevel();
    }

    if (nDropLevel <= 0)
    {
      Debug.LogError("nDropLevel <= 0");
      return;
    }

    if (MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo().CheckIfAutoExistAtPos(lot.GetId()))
    {
      Debug.LogError("red alert !!! DoDrop: automobile exists at the lot!");
      return;
    }

    int nAutoId = DataManager.GetInstance().GetAutoId(MapManager.GetInstance().GetCurDistrict().GetId(), nDropLevel);

    if (bImmediately)
    {
      TanGeChe.GetInstance().AddNewAutomobile(nAutoId, AddAutomobileSrcType.Drop, lot);
    } else
    {
      MapManager.GetInstance().GetCurDistrict().AddBox(AddAutomobileSrcType.Drop, nDropLevel);
    }
  }

  public Sprite GetBoxSpr(AddAutomobileSrcType add_type)
  {
    // Indexed by the source type's ordinal into the five sprites loaded at Start.
    return m_aryBoxSpr[(int)add_type];
  }

  public void ReallyDropBoxLoop()
  {
    District district = MapManager.GetInstance().GetCurDistrict();
    List<RewardBoxInfo> box_list = district.GetBoxesToDrop();
    
    int cnt = box_list.Count;

    // Boxes run from last to first, with the box Id used as the level for GetAutoId. A box is
    // removed only after its automobile is placed, and processing stops at the first box with no
    // free lot.
    for (int i = cnt - 1; i >= 0; i--)
    {
      Lot lot = Main.GetInstance().GetAvailableLot(false);
      if (lot == null)
      {
        return;
      }

      RewardBoxInfo box_info = box_list[i];

      int id = box_info.Id;

      int nAutoId = DataManager.GetInstance().GetAutoId(district.GetId(), id);
      if (TanGeChe.GetInstance().AddNewAutomobile(nAutoId, box_info.Type, lot) == null)
      {
        Debug.LogError("Oops! Fatal error!!  ");
        return;
      }
      
      district.RemoveBox(box_info);
    }
  }
}
