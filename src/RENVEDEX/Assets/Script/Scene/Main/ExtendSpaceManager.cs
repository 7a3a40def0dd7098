/*
 * Lays out the scene's parking lots in centred rows and tracks how many are in use. ReArrangeLots
 * picks a row count from the lot count, splits lots into rows of two or three, and places them by
 * id from the top row down, hiding any lot not placed. It also records whether the count grew,
 * which ShowNewLotAnimation needs in order to animate the highest-id lot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParkingLotManager : MonoBehaviour
{
  public static ParkingLotManager s_Instance;

  public float m_fLotXGap = 1.0f;
  public float m_fLotYGap_Max = 4.0f;
  public float m_fLotYGap_Min = 2.0f;

  public const int MAX_LOT_NUM = 14;
  public const int MAX_ROW_NUM = 5;
  public const int MIN_ROW_NUM = 2;

  public LotFlag _LotFlag;

  public float[] m_aryXGapByOneRowLotNum;

  private int m_nCurLotNum = 0;

  private bool m_bHasNewLot = false;

  private List<int> m_lstRowId = new List<int>();

  private void Awake()
  {
    s_Instance = this;
  }

  public static ParkingLotManager GetInstance()
  {
    return s_Instance;
  }

  void Start()
  {

  }

  void Update()
  {

  }

  /// <summary>
  /// 4 lots give 2 rows, 5–6 give 3, 7–8 give 4, and any other count gives 5.
  /// </summary>
  public int GetRowNumByLotNum(int nLotNum)
  {
    int nRowNum = MAX_ROW_NUM;
    switch (nLotNum)
    {
      case 4:
        nRowNum = 2;
        break;
      case 5:
      case 6:
        nRowNum = 3;
        break;
      case 7:
      case 8:
        nRowNum = 4;
        break;
      default:
        nRowNum = 5;
        break;
    }

    return nRowNum;
  }

  /// <summary>
  /// Rows hold two lots until the count exceeds 10; after that, the first count − 10 rows hold
  /// three. For example, 13 lots over 5 rows give 3,3,3,2,2.
  /// </summary>
  public int GetLotNumOfOneRowByRowIndex(int nRowIndex, int nLotNum)
  {
    int nRowNum = 2;

    if (nLotNum <= 10)
    {
      return nRowNum;
    }

    int nSurplus = nLotNum - 10;
    if (nRowIndex < nSurplus)
    {
      nRowNum = 3;
    }

    return nRowNum;
  }

  /// <summary>
  /// Keeps m_lstRowId in descending order by inserting before the first smaller entry.
  /// </summary>
  public void InsertSortRowId(int nRowId)
  {
    for (int i = 0; i < m_lstRowId.Count; i++)
    {
      if (nRowId > m_lstRowId[i])
      {
        m_lstRowId.Insert(i, nRowId);
        return;
      }
    }

    m_lstRowId.Add(nRowId);
  }

  public float GetXGapByOneRowLotNum(int nNum)
  {
    // Indexed by lots per row, so the array needs entries up to index 3.
    return m_aryXGapByOneRowLotNum[nNum];
  }

  /// <summary>
  /// Linear between the max gap at 2 rows and the min gap at 5 rows. With a max of 4 and a min of
  /// 2, three rows give 4 − 1/3 × 2 ≈ 3.33.
  /// </summary>
  public float GetYGapByRowNum(int nRowNum)
  {
    return m_fLotYGap_Max - (nRowNum - MIN_ROW_NUM) / (float)(MAX_ROW_NUM - MIN_ROW_NUM) * (m_fLotYGap_Max - m_fLotYGap_Min);
  }

  public int GetCurLotNum()
  {
    return m_nCurLotNum;
  }
  public void Reset()
  {
    m_nCurLotNum = 0;
  }
  
  public void ReArrangeLots(int nLotNum = 0)
  {
    District district = MapManager.GetInstance().GetCurDistrict();
    // A count of 0 lets the maxPlace of the district level's automobile config decide.
    if (nLotNum == 0)
    {
      int nAutoId2 = DataManager.GetInstance().GetAutoId(district.GetId(), district.GetLevel());
      nLotNum = Configures.automobile[nAutoId2].maxPlace;
    }
    m_bHasNewLot = m_nCurLotNum < nLotNum;

    this.m_nCurLotNum = nLotNum;

    foreach (Lot it in Main.GetInstance().GetLots())
    {
      it.SetVisible(false);
    }

    int row_num = this.GetRowNumByLotNum(nLotNum);

    m_lstRowId.Clear();

    int nHalfRowNum = row_num / 2;

    int idx = 0;
    int real_lot_idx = 0;
    int first_line_lot_num = 0;
    bool is_special = false;
    // With an even row count, row 0 is skipped and the other rows shift half a step toward the
    // centre, so 4 rows give y multipliers 1.5, 0.5, −0.5, −1.5.
    for (int i = nHalfRowNum; i >= -nHalfRowNum; i--)
    {
      is_special = false;
      if (GalsaRelMath.IsEvenNumber(row_num))
      {
        is_special = true;

        if (i == 0)
        {
          continue;
        }
      }

      int local_num = GetLotNumOfOneRowByRowIndex(idx++, nLotNum);
      int local_half = local_num / 2;
      for (int k = -local_half; k <= local_half; k++)
      {
        // An even count in a row skips k = 0, so 2 lots sit at ±gap and 3 lots at −gap, 0, +gap.
        if (GalsaRelMath.IsEvenNumber(local_num) && k == 0)
        {
          continue;
        }
        Lot lot1 = Main.GetInstance().GetLotById(real_lot_idx);
        ++real_lot_idx;

        lot1.SetVisible(true);
        if (i == -nHalfRowNum)
        {
          ++first_line_lot_num;
        }

        Vector3 vecTempPos = Vector3.zero;
        vecTempPos.x = GetXGapByOneRowLotNum(local_num) * k;

        if (is_special)
        {
          float temp = i;
          if (i > 0)
          {
            temp -= 0.5f;
          } else
          {
            temp += 0.5f;
          }
          vecTempPos.y = GetYGapByRowNum(row_num) * temp;
        } else
        {
          vecTempPos.y = GetYGapByRowNum(row_num) * i;
        }

        vecTempPos.z = 0;
        lot1.Reset();
        lot1.SetLocalPos(vecTempPos);

        lot1.SetScale(1);

        lot1.CalculateBounds();

        // Stops once all lots are placed. If the bottom row got a single lot, as with 5 lots over
        // three rows of two, that lot is centred at x = 0.
        if (real_lot_idx >= nLotNum)
        {
          if (first_line_lot_num == 1)
          {
            vecTempPos = lot1.GetLocalPos();
            vecTempPos.x = 0;
            lot1.SetLocalPos(vecTempPos);

            lot1.CalculateBounds();
          }
          
          return;
        }
      }
    }
  }
  
  public void ShowNewLotAnimation()
  {
    if (!m_bHasNewLot)
    {
      return;
    }
    // The lot with the highest id in the current count is treated as the new one.
    int nId = m_nCurLotNum - 1;

    Main.GetInstance().GetLotById(nId).ShowNewLotAnimation(_LotFlag);
  }
  public bool CheckIfHasNewLot()
  {
    return m_bHasNewLot;
  }
}
