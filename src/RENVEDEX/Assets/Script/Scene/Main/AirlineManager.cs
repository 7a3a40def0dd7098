/*
 * Models a closed track built from eight key-frame points, kept in the order left, left-top, top,
 * right-top, right, right-bottom, bottom, left-bottom, and places planes on it. On Awake it lets
 * JTDHSceneManager adjust each point, then writes the turn radius, turn length and perimeter into
 * Main and caches the positions plus four turn centres. CheckPosTypeByRealtimePos maps a position
 * to a segment, and CalculateAndSetStartMoveStatus uses that segment to snap a plane onto a
 * straight or set its angle on a turn.
 */
using UnityEngine;

public class AirlineManager : MonoBehaviour
{
  public static AirlineManager s_Instance;

  public Vector3 m_vecLeft;
  public Vector3 m_vecLeftTop;
  public Vector3 m_vecTop;
  public Vector3 m_vecRightTop;
  public Vector3 m_vecRight;
  public Vector3 m_vecRightBottom;

  public Vector3 m_vecBottom;
  public Vector3 m_vecLeftBottom;

  public Vector3 m_vecCenterLeftTop;
  public Vector3 m_vecCenterRightTop;
  public Vector3 m_vecCenterRightBottom;
  public Vector3 m_vecCenterLeftBottom;

  public GameObject[] m_aryKeyFramePoints;

  /// <summary>
  /// Shared scratch vector for CalculateAndSetStartMoveStatus; each case overwrites it before use.
  /// </summary>
  private static Vector3 vecTempPos = new Vector3();

  private void Awake()
  {
    // CalculateParams needs Main.s_Instance and JTDHSceneManager.s_Instance already assigned and
    // at least eight key-frame points.
    s_Instance = this;

    CalculateParams();
  }

  public static AirlineManager GetInstance()
  {
    return s_Instance;
  }

  void Start()
  {

  }
  /// <summary>
  /// Gives the start of one of the four straight segments; any turn type yields Vector3.zero.
  /// </summary>
  public Vector3 GetStartPosOfSeg(Main.ePosType ePosType)
  {
    switch (ePosType)
    {
      case Main.ePosType.right:
        return this.m_vecRight;
      case Main.ePosType.left:
        return this.m_vecLeft;
      case Main.ePosType.top:
        return this.m_vecTop;
      case Main.ePosType.bottom:
        return this.m_vecBottom;
      default:
        return Vector3.zero;
    }
  }

  public void CalculateParams()
  {
    // Points are adjusted first, so every distance below is measured on the adjusted positions.
    for (int i = 0; i < m_aryKeyFramePoints.Length; i++)
    {
      JTDHSceneManager.s_Instance.DoAdjust(m_aryKeyFramePoints[i]);
    }

    // The radius is the x distance from the left-top point to the top point, and a turn is a
    // quarter circle, radius × π/2. For example, x values of -3 and -1 give radius 2 and a turn of
    // about 3.14.
    Main.s_Instance.TURN_RADIUS = m_aryKeyFramePoints[2].transform.position.x - m_aryKeyFramePoints[1].transform.position.x;
    Main.s_Instance.LENGTH_OF_TURN = Main.s_Instance.TURN_RADIUS * 0.5f * Mathf.PI;

    // The perimeter counts four turns and four straights, all as long as the top straight. With
    // radius 2 and straight 2 it is 4 × 3.14 + 8 ≈ 20.57.
    float lenth_of_straight = m_aryKeyFramePoints[3].transform.position.x - m_aryKeyFramePoints[2].transform.position.x;
    Main.s_Instance.PERIMETER = 4 * Main.s_Instance.LENGTH_OF_TURN + 4 * lenth_of_straight;

    m_vecLeft = m_aryKeyFramePoints[0].transform.position;
    m_vecLeftTop = m_aryKeyFramePoints[1].transform.position;

    m_vecTop = m_aryKeyFramePoints[2].transform.position;
    m_vecRightTop = m_aryKeyFramePoints[3].transform.position;

    
    m_vecRight = m_aryKeyFramePoints[4].transform.position;
    m_vecRightBottom = m_aryKeyFramePoints[5].transform.position;

    m_vecBottom = m_aryKeyFramePoints[6].transform.position;
    m_vecLeftBottom = m_aryKeyFramePoints[7].transform.position;


    // Each turn centre combines x and y from neighbouring points; only x and y are written, so z
    // keeps its prior value.
    m_vecCenterLeftTop.x = m_vecTop.x;
    m_vecCenterLeftTop.y = m_vecLeftTop.y;

    m_vecCenterRightTop.x = m_vecRightTop.x;
    m_vecCenterRightTop.y = m_vecRight.y;

    m_vecCenterRightBottom.x = m_vecBottom.x;
    m_vecCenterRightBottom.y = m_vecRightBottom.y;

    m_vecCenterLeftBottom.x = m_vecLeftBottom.x;
    m_vecCenterLeftBottom.y = m_vecLeft.y;
  }
  
  /// <summary>
  /// Tests run in order with inclusive bounds, so a point on a boundary gets the first matching
  /// segment, and a point matching none falls back to left.
  /// </summary>
  public Main.ePosType CheckPosTypeByRealtimePos(Vector3 pos)
  {
    Main.ePosType pos_type = Main.ePosType.left;
    if (pos.x <= m_vecTop.x && pos.y >= m_vecLeft.y && pos.y <= m_vecLeftTop.y)
    {
      pos_type = Main.ePosType.left;
    } else if (pos.x <= m_vecTop.x && pos.y >= m_vecLeftTop.y)
    {
      pos_type = Main.ePosType.left_top;
    } else if (pos.x >= m_vecTop.x && pos.x <= m_vecRightTop.x && pos.y >= m_vecLeftTop.y)
    {
      pos_type = Main.ePosType.top;
    } else if (pos.x >= m_vecRightTop.x && pos.y >= m_vecRight.y)
    {
      pos_type = Main.ePosType.right_top;
    } else if (pos.x >= m_vecRightTop.x && pos.y <= m_vecRight.y && pos.y >= m_vecRightBottom.y)
    {
      pos_type = Main.ePosType.right;
    } else if (pos.x >= m_vecRightTop.x && pos.y <= m_vecRightBottom.y)
    {
      pos_type = Main.ePosType.right_bottom;
    } else if (pos.x >= m_vecLeftBottom.x && pos.x <= m_vecBottom.x && pos.y <= m_vecRightBottom.y)
    {
      pos_type = Main.ePosType.bottom;
    } else if (pos.x <= m_vecLeftBottom.x && pos.y <= m_vecLeft.y)
    {
      pos_type = Main.ePosType.left_bottom;
    }

    return pos_type;
  }

  public void CalculateAndSetStartMoveStatus(Plane plane, Vector3 pos, Main.ePosType pos_type)
  {
    float ratio = 0.0f;
    // Straights keep the segment's fixed coordinate and take the moving one from pos. They then
    // reset rotation and turn by 0, -90, 180 or 90 degrees about z for left, top, right and
    // bottom.
    switch (pos_type)
    {
      case Main.ePosType.left:
        vecTempPos = m_vecLeft;
        vecTempPos.y = pos.y;

        plane.SetPos(vecTempPos);
        plane.transform.localRotation = Quaternion.identity;
        break;
      case Main.ePosType.left_top:
        // Turns only set an angle: the x distance from the turn's starting x, divided by the
        // radius, times 90. An offset of 1 with radius 2 gives 45 degrees.
        ratio = (pos.x - m_vecLeftTop.x) / Main.s_Instance.TURN_RADIUS;
        plane.SetCurAngle(90.0f * ratio);
        break;
      case Main.ePosType.top:
        vecTempPos = m_vecTop;

        vecTempPos.x = pos.x;

        plane.SetPos(vecTempPos);

        plane.transform.localRotation = Quaternion.identity;

        plane.transform.Rotate(0, 0, -90);
        break;
      case Main.ePosType.right_top:
        ratio = (pos.x - m_vecCenterRightTop.x) / Main.s_Instance.TURN_RADIUS;
        plane.SetCurAngle(90.0f * ratio);
        break;
      case Main.ePosType.right:
        vecTempPos = m_vecRight;
        vecTempPos.y = pos.y;
        plane.SetPos(vecTempPos);

        plane.transform.localRotation = Quaternion.identity;
        plane.transform.Rotate(0, 0, 180);
        break;
      case Main.ePosType.right_bottom:
        ratio = (m_vecRightBottom.x - pos.x) / Main.s_Instance.TURN_RADIUS;
        plane.SetCurAngle(90.0f * ratio);
        break;
      case Main.ePosType.bottom:
        vecTempPos = m_vecBottom;
        vecTempPos.x = pos.x;
        plane.SetPos(vecTempPos);

        plane.transform.localRotation = Quaternion.identity;
        plane.transform.Rotate(0, 0, 90);
        break;
      case Main.ePosType.left_bottom:
        ratio = (m_vecCenterLeftBottom.x - pos.x) / Main.s_Instance.TURN_RADIUS;
        plane.SetCurAngle(90.0f * ratio);
        break;
      default:
        break;
    }
  }
  void Update()
  {

  }
}
