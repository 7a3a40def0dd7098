/*
 * Throws a coin sprite along a random arc from its local origin. Begin picks a random side and
 * random spans, then derives the start speeds and vertical acceleration, and FixedUpdate steps
 * Loop. Loop moves the coin in two phases: it rises until its vertical speed is no longer
 * positive, then falls until local y drops to zero or below, when End returns it to
 * ResourceManager.
 */
using UnityEngine;

public class TiaoZiJinBi : MonoBehaviour {
    static Vector3 vecTempPos = Vector3.zero;

    public SpriteRenderer _srMain = null;
    public float m_fT = 0.0f;
    public float m_fSX = 0.0f;
    public float m_fSY = 0.0f;
    float m_fV0X = 0.0f;
    float m_fV0Y = 0.0f;
    float m_fA = 0.0f;
    float m_fDir = 1.0f;

    int m_nStatus = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
        Loop();
	}

    void Update()
    {
    }

    public void SetSpr( Sprite spr )
    {
        _srMain.sprite = spr;
    }

    public void Begin(float SX = 6.0f, float SY = 9.0f, float T = 0.2f)
    {
        m_fT = T;

        // X
        float fRandomValue = Random.Range(0f, 10.0f);
        // Direction is +1 for draws in [0, 2.5] or (5, 7.5) and −1 otherwise, so each side gets
        // about half the draws.
        if (fRandomValue <= 2.5 || (fRandomValue > 5.0f && fRandomValue < 7.5))
        {
            m_fDir = 1.0f;
        }
        else
        {
            m_fDir = -1.0f;
        }
        fRandomValue = Random.Range(0.1f, 2.0f);
        m_fSX = SX * fRandomValue;

        // Y
        fRandomValue = Random.Range(0.8f, 1.5f);
        m_fSY = SY * fRandomValue;

        // calculate params
        m_fA = GalsaRelMath.GetA(m_fSY, m_fT);
        m_fV0Y = GalsaRelMath.GetV0(m_fSY, m_fT);
        // Constant sideways speed that covers the horizontal span in 2·T; the defaults with a
        // random factor of 1 give 6 / 0.4 = 15 units/s.
        m_fV0X = (m_fSX / (2.0f * m_fT)) * m_fDir;

        // set initial pos
        vecTempPos.x = 0;
        vecTempPos.y = 0;
        vecTempPos.z = -100f;
        SetPos(vecTempPos);

        // set animation status
        m_nStatus = 1;
    }

    void Loop()
    {
        if (m_nStatus == 1)
        {
            // set position
            vecTempPos = GetPos();
            vecTempPos.x += m_fV0X * Time.fixedDeltaTime;
            vecTempPos.y += m_fV0Y * Time.fixedDeltaTime;
            SetPos(vecTempPos);

            // increase vy speed
            m_fV0Y += m_fA * Time.fixedDeltaTime;

            // check status
            if (m_fV0Y <= 0.0f)
            {
                // Vertical speed is no longer upward: the top of the arc, so switch to the falling
                // phase.
                m_nStatus = 2;
            }
        }
        else if (m_nStatus == 2)
        {
            // set position
            vecTempPos = GetPos();
            vecTempPos.x += m_fV0X * Time.fixedDeltaTime;
            vecTempPos.y += m_fV0Y * Time.fixedDeltaTime;
            SetPos(vecTempPos);

            // increase vy speed
            m_fV0Y += m_fA * Time.fixedDeltaTime;

            // check status
            if (vecTempPos.y <= 0.0f)
            {
                End();
            }
        }
    }

    void End()
    {
        m_nStatus = 0;
        ResourceManager.s_Instance.DeleteJinBi( gameObject );
    }

    public void SetPos(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public Vector3 GetPos()
    {
        return transform.localPosition;
    }
}
