/*
 * Rocks the transform about z, alternating between -m_fShakeAngle and +m_fShakeAngle every
 * m_fShakeInterval seconds of fixed steps. After m_nTotalTimes swings it resets the rotation and
 * sets status 2. Status 1 means shaking.
 */
using UnityEngine;

public class BaseShake : MonoBehaviour
{
    public int m_nTotalTimes = 0;

    public float m_fShakeInterval = 0;

    public float m_fShakeAngle = 0;

    public float m_fLoopWaitTime = 3;
    
    private int m_nStatus = 0;

    private int m_nCount = 0;
    private float m_fTimeElapse = 0;

    public bool m_bAutoPlay = false;
    public bool m_bLoop = false;

// Use this for initialization
    void Start()
    {
        if (m_bAutoPlay)
        {
            this.BeginShake();   
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
       ShakingLoop();
    }

    public void BeginShake()
    {
        // m_fTimeElapse is not cleared here, so the first swing can come sooner than a full
        // interval.
        m_nStatus = 1;
        m_nCount = 0;
    }

    void ShakingLoop()
    {
        if (m_nStatus != 1)
        {
            return;
        }

        m_fTimeElapse += Time.fixedDeltaTime;
        if (m_fTimeElapse < m_fShakeInterval)
        {
            return;
        }
        m_fTimeElapse = 0;
        float fAngle = m_fShakeAngle;
        // Even counts swing to -m_fShakeAngle and odd counts to +m_fShakeAngle. The rotation is
        // reset before each swing, so angles never add up.
        if (m_nCount%2 == 0)
        {
            fAngle = -m_fShakeAngle;
        }
        ++m_nCount;
        transform.localRotation = Quaternion.identity;
        transform.Rotate(0, 0, fAngle);
        if (m_nCount >= m_nTotalTimes)
        {
            EndShake();
        }
    }

    public void EndShake()
    {
        m_nStatus = 2;
        transform.localRotation = Quaternion.identity;
        transform.Rotate(0, 0, 0);
    }

    public int GetStatus()
    {
        return m_nStatus;
    }

    public void SetStatus(int nStatus)
    {
        m_nStatus = nStatus;
    }
}
