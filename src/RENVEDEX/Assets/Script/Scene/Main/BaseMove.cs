/*
 * Tweens this object's local position in a straight line from a start point to an end point over a
 * set time, optionally looping.
 */
using UnityEngine;

public class BaseMove : MonoBehaviour
{
  public float m_fTime = 1.0f;
  public Vector3 m_vecStartPos;
  public Vector3 m_vecEndPos;

  private Vector3 m_vecSpeed;
  private bool m_bMoving = false;

  public bool m_bLoop = false;
  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    Moving();
  }

  public void BeginMove(Vector3 vecStartPos, Vector3 vecEndPos, float fTime)
  {
    this.m_vecStartPos = vecStartPos;
    this.m_vecEndPos = vecEndPos;
    this.m_fTime = fTime;

    m_bMoving = true;

    if (this.m_fTime <= 0)
    {
      Debug.LogError("error: m_fTime <= 0");
      m_fTime = 1;
    }
    // Velocity is per second: start (0,0,0) to end (4,2,0) over 2 seconds gives (2,1,0). A
    // non-positive time has already been replaced by 1, so the division stays finite.
    this.m_vecSpeed = (m_vecEndPos - m_vecStartPos) / this.m_fTime;

    SetLocalPos(m_vecStartPos);
  }

  void Moving()
  {
    if (!m_bMoving)
    {
      return;
    }

    bool is_x_finish = false;
    bool is_y_finish = false;

    Vector3 pos = GetLocalPos();
    pos += m_vecSpeed * Time.deltaTime;

    // An axis is done once it reaches or passes the end in its direction of travel, or at once if
    // it does not move on that axis; z is never checked.
    if (this.m_vecSpeed.x > 0)
    {
      if (pos.x >= m_vecEndPos.x)
      {
        is_x_finish = true;
      }
    }else if (this.m_vecSpeed.x < 0)
    {
      if (pos.x <= this.m_vecEndPos.x)
      {
        is_x_finish = true;
      }
    } else
    {
      is_x_finish = true;
    }

    if (m_vecSpeed.y > 0)
    {
      if (pos.y >= m_vecEndPos.y)
      {
        is_y_finish = true;
      }
    }else if (this.m_vecSpeed.y < 0)
    {
      if (pos.y <= this.m_vecEndPos.y)
      {
        is_y_finish = true;
      }
    } else
    {
      is_y_finish = true;
    }
      
    // The overshooting step is not applied: looping restarts at the start, and otherwise EndMove
    // snaps to the end.
    if (is_x_finish && is_y_finish)
    {
      if (this.m_bLoop)
      {
        BeginMove(this.m_vecStartPos, this.m_vecEndPos, m_fTime);
        return;
      }
      EndMove();
    } else
    {
      SetLocalPos(pos);
    }
  }

  public Vector3 GetLocalPos()
  {
    return this.transform.localPosition;
  }
  public void SetLocalPos(Vector3 pos)
  {
    this.transform.localPosition = pos;
  }

  public void EndMove()
  {
    this.m_bMoving = false;
    this.SetLocalPos(m_vecEndPos);
  }
}
