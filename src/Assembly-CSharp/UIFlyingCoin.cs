/*
 * Once BeginFly is called, moves a coin each frame in two accelerated phases. It first goes from
 * its current position toward m_vecSession0End under m_vecSession0_A, then, with velocity reset to
 * zero, toward m_vecEndPos under m_vecSession1_A. m_nStatus drives this: -1 idle, 0 first phase, 1
 * second phase. On arrival the coin snaps to m_vecEndPos, goes idle, is handed to
 * ResourceManager.DeleteFlyingCoin and reported to UIManager, and every fifth arrival plays a
 * sound.
 */
using UnityEngine;

using DigitalRuby.Tween;

public class UIFlyingCoin : MonoBehaviour
{
    int m_nStatus = -1;
    /// <summary>
    /// Scratch position shared by all coins; it is reloaded from the transform before each use, so
    /// no value carries between coins or frames.
    /// </summary>
    static Vector3 vecTempPos;
    public Vector3 m_vecStartPos;
    public Vector3 m_vecEndPos;
    public float m_fSession0_Time;
    public float m_fSession1_Time;
    public Vector2 m_vecSession0End;
    public Vector2 m_vecSession0_A;
    public Vector2 m_vecSession1_A;
    public Vector2 m_vecVelocity;

    /// <summary>
    /// Counts arrivals across all coins for the sound throttle below.
    /// </summary>
    static int s_ShitCount = 0;
    public UnityEngine.UI.Image _imgMain;
	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        Flying();
    }

    public void SetSpr(UnityEngine.Sprite spr)
    {
        _imgMain.sprite = spr;
    }

    void FixedUpdate()
    {

    }

    public void BeginFly()
    {
        // The caller sets the position, phase targets and accelerations first; the flight starts
        // from the current transform position at rest.
        m_nStatus = 0;
        m_vecVelocity.x = 0.0f;
        m_vecVelocity.y = 0.0f;
    }

    void Flying()
    {
        if(m_nStatus < 0)
        {
            return;
        }

        if(m_nStatus == 0)
        {
            // Velocity is updated before position. With an acceleration of (0, 1000) and a 0.016 s
            // frame, velocity y becomes 16 and the coin moves 0.256 up.
            m_vecVelocity.x += m_vecSession0_A.x * Time.deltaTime;
            m_vecVelocity.y += m_vecSession0_A.y * Time.deltaTime;

            vecTempPos  = GetPos();
            vecTempPos.x += m_vecVelocity.x * Time.deltaTime;
            vecTempPos.y += m_vecVelocity.y * Time.deltaTime;


            vecTempPos.z = 0.0f;
            SetPos(vecTempPos);
            
            bool bComp1 = false;
            bool bComp2 = false;

            // An axis counts as reached once the coin has passed the target in its direction of
            // travel; an axis with zero velocity counts as reached at once.
            if(m_vecVelocity.x > 0.0f)
            {
                if(vecTempPos.x >= m_vecSession0End.x)
                {
                    bComp1 = true;
                }
            }
            else if(m_vecVelocity.x < 0.0f)
            {
                if (vecTempPos.x <= m_vecSession0End.x)
                {
                    bComp1 = true;
                }
            }
            else
            {
                bComp1 = true;
            }

            if (m_vecVelocity.y > 0.0f)
            {
                if (vecTempPos.y >= m_vecSession0End.y)
                {
                    bComp2 = true;
                }
            }
            else if (m_vecVelocity.y < 0.0f)
            {
                if (vecTempPos.y <= m_vecSession0End.y)
                {
                    bComp2 = true;
                }
            }
            else
            {
                bComp2 = true;
            }

            // Both axes must be reached to leave the first phase, and the coin is not snapped, so
            // the second phase starts from wherever it overshot to.
            if(bComp1 && bComp2)
            {
                m_nStatus = 1;
                m_vecVelocity.x = 0.0f;
                m_vecVelocity.y = 0.0f;
            }
        }
        else if(m_nStatus == 1)
        {
            m_vecVelocity.x += m_vecSession1_A.x * Time.deltaTime;
            m_vecVelocity.y += m_vecSession1_A.y * Time.deltaTime;

            vecTempPos = GetPos();
            vecTempPos.x += m_vecVelocity.x * Time.deltaTime;
            vecTempPos.y += m_vecVelocity.y * Time.deltaTime;


            vecTempPos.z = 0.0f;

            bool bComp1 = false;
            bool bComp2 = false;

            if (m_vecVelocity.x > 0.0f)
            {
                if (vecTempPos.x >= m_vecEndPos.x)
                {
                    bComp1 = true;
                }
            }
            else if (m_vecVelocity.x < 0.0f)
            {
                if (vecTempPos.x <= m_vecEndPos.x)
                {
                    bComp1 = true;
                }
            }
            else
            {
                bComp1 = true;
            }

            if (m_vecVelocity.y > 0.0f)
            {
                if (vecTempPos.y >= m_vecEndPos.y)
                {
                    bComp2 = true;
                }
            }
            else if (m_vecVelocity.y < 0.0f)
            {
                if (vecTempPos.y <= m_vecEndPos.y)
                {
                    bComp2 = true;
                }
            }
            else
            {
                bComp2 = true;
            }

            // Here either axis reaching m_vecEndPos finishes the flight, so an axis whose
            // second-phase acceleration is zero ends it on the first second-phase frame.
            if (bComp1 || bComp2)
            {
                vecTempPos = m_vecEndPos;
                m_nStatus = -1;
                ResourceManager.s_Instance.DeleteFlyingCoin(this);
                UIManager.s_Instance.OnFlyingCoinEnd();
                s_ShitCount++;
                // Plays on the 5th, 10th, 15th arrival and so on, since the counter is reset once
                // it reaches 5.
                if (s_ShitCount > 4)
                {
                    //play the small coin sound effect every few coins
                    AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_small_coin);
                    s_ShitCount = 0;
                }
            }
            SetPos(vecTempPos);
        }
    }

    public Vector3 GetPos()
    {
        return transform.position;
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
    }
}
