/*
 * While m_bRotating is set, accumulates an angle at m_fRotateSpeed per second over physics steps
 * and passes the total to TransformManager.RotateObj.
 */
using UnityEngine;

public class BaseRotate : MonoBehaviour
{
  public bool m_bRotating = false;

  public float m_fRotateSpeed = 0.0f;

  private float m_fCurAngle = 0.0f;

  void Start()
  {

  }

  void Update()
  {

  }

  private void FixedUpdate()
  {
    if (!m_bRotating)
    {
      return;
    }
    m_fCurAngle += this.m_fRotateSpeed * Time.fixedDeltaTime;

    TransformManager.RotateObj(this.gameObject, m_fCurAngle);
  }
}
