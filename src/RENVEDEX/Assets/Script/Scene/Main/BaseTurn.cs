/*
 * Bobs local y at a constant speed between -m_fMoveDis and +m_fMoveDis, starting in the direction
 * given by the sign of m_fStartDir.
 */
using UnityEngine;

public class BaseFloat : MonoBehaviour
{
  public float m_fMoveTime = 0;
  public float m_fMoveDis = 0;

  public float m_fStartDir = 1;

  float m_fMoveSpeed = 0;

  // Start is called before the first frame update
  void Start()
  {
    if (m_fMoveTime == 0)
    {
      m_fMoveTime = 1;
      Debug.Log("error : 0");
    }

    // For example, 2 units over 1 second gives a speed of 2 per second; a zero time has been
    // replaced by 1.
    m_fMoveSpeed = m_fMoveDis / m_fMoveTime;

    m_fMoveSpeed *= m_fStartDir;
  }

  // Update is called once per frame
  void Update()
  {
    MoveLoop();
  }

  private void MoveLoop()
  {
    Vector3 pos = GetLocalPos();
    pos.y += m_fMoveSpeed * Time.deltaTime;
    SetLocalPos(pos);

    // The bounds are around local y 0, not the starting y, and the step that crosses a bound is
    // kept before reversing.
    if (m_fMoveSpeed > 0)
    {
      if (pos.y >= m_fMoveDis)
      {
        m_fMoveSpeed = -m_fMoveSpeed;
      }
    } else if (m_fMoveSpeed < 0)
    {
      if (pos.y <= -m_fMoveDis)
      {
        m_fMoveSpeed = -m_fMoveSpeed;
      }
    }
  }
  public void SetLocalPos(Vector3 pos)
  {
    this.transform.localPosition = pos;
  }

  public Vector3 GetLocalPos()
  {
    return this.transform.localPosition;
  }
}
