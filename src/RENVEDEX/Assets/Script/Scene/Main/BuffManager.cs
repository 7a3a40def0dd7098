/*
 * Adds frame time each Update, and once a second has built up it resets the count to zero and
 * calls RefreshBuff; any time past the second is dropped.
 */
using UnityEngine;

public class BuffManager : MonoBehaviour
{
  public enum eBuffType
  {
    raise,
    accelerate,
    off
  }
  
  public static BuffManager s_Instance;

  private static Vector3 vecTempPos = new Vector3();

  public UIBuffCounter[] m_aryBuffCounter;

  private float m_fTimeElapse = 0.0f;

  public float m_fGap = 64;

  private void Awake()
  {
    s_Instance = this;
  }

  void Start()
  {
  }

  void Update()
  {
    m_fTimeElapse += Time.deltaTime;
    if (m_fTimeElapse < 1.0f)
    {
      return;
    }

    m_fTimeElapse = 0.0f;

    RefreshBuff();
  }
  
  public void RefreshBuff()
  {
    
  }
}
