/*
 * Plays a scale pulse on this transform, advanced once per fixed step. Each pulse grows the scale
 * from a start value to m_fInitScale * m_fMaxScale, may hold at that peak, then returns to
 * m_fInitScale. m_nStatus drives the steps: 0 idle, 1 moving to the peak, 2 holding, 3 returning.
 * BeginScale sets up a pulse and CalculateSpeed turns each leg's duration into a change per fixed
 * step. DoEnd finishes a pulse: it can hide the object, restart for the remaining count or a loop,
 * and raise eventScaleEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseScale : MonoBehaviour
{
    /// <summary>
    /// Pulses still to play. DoEnd decrements it once per pulse and restarts while it stays above
    /// zero, so the default of 1 plays a single pulse unless m_bLoop is set.
    /// </summary>
    public int m_nCount = 1;
    public float m_fScaleTime = 0.2f;
    /// <summary>
    /// Duration in seconds of the return leg. Zero or below means reuse m_fScaleTime. DoBeginScale
    /// then copies m_fScaleTime in, so from the next begin on it counts as set and keeps that
    /// copied value.
    /// </summary>
    public float m_fScaletime_Second = -1;
    public float m_fWaitTime = 0.2f;
    public float m_fMaxScale = 1.5f;
    /// <summary>
    /// A positive value replaces m_fInitScale as the scale the first leg starts from; zero or below
    /// leaves the start at m_fInitScale.
    /// </summary>
    public float m_fForceStartScale = -1;
    private float m_fStartScale = 1;
    public float m_fStartAlpha = 1;
    public float m_fInitScale = 1;

    public SpriteRenderer _srMain;

    private Vector3 vecTempScale;

    /// <summary>
    /// m_bHalf ends the pulse at the peak with no return leg. m_bHalfHalt keeps it holding at the
    /// peak until EndHalt or LetEnd is called.
    /// </summary>
    public bool m_bHalf = false;
    public bool m_bHalfHalt = false;

    public event delegateScaleEnd eventScaleEnd;

    public Def.eScaleEndType m_eEventType;
    public bool m_bTriggerEvent = false;

    public bool m_bAutoaPlay = false;

    public bool m_bLoop = false;

    public bool _bHideWhenEnd = true;

    private float m_fAlphaSpeed;

    private int m_nStatus = 0;

    private float m_fFirstSpeed = 0;

    private float m_fSecondSpeed = 0;
    private float m_fRotateSpeed = 0;

    private float m_fWaitTimeElapse = 0;

    private float m_fDestScale = 0;

    public bool _bWithRotate = false;
    public float _fMaxRotateAngle = 0;
    private float m_fAngle = 0;
    public GameObject _goShadow;
    private bool m_bShadowBegin = false;

    public enum eScaleAxis
    {
        all,
        x,
        y,
    }
    public eScaleAxis m_eAxis = eScaleAxis.all;

    public delegate void delegateScaleEnd(Def.eScaleEndType eType);

// Use this for initialization
    void Start()
    {
        if (m_bAutoaPlay)
        {
            this.BeginScale();
        }
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        Scaling();
    }

    public void LetEnd()
    {
        m_nStatus = 0;
    }

    public bool IsEnd()
    {
        if (m_nStatus == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Skips any remaining hold and starts the return leg on the next fixed step; this is the way
    /// out of a hold kept by m_bHalfHalt.
    /// </summary>
    public void EndHalt()
    {
        m_nStatus = 3;
    }

    public void SetScale(float fScale)
    {
        vecTempScale.x = fScale;
        vecTempScale.y = fScale;
        vecTempScale.z = fScale;
        transform.localScale = vecTempScale;
    }

    public void BeginScale(bool bDoNotReBegin = false, float fDelayTime = 0)
    {
        if (fDelayTime > 0)
        {
            StartCoroutine(DelayBeginScale(bDoNotReBegin, fDelayTime));
            return;
        }
        DoBeginScale(bDoNotReBegin);
        
    }

    IEnumerator DelayBeginScale(bool bDoNotReBegin, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        DoBeginScale(bDoNotReBegin);
    }

    /// <summary>
    /// With bDoNotReBegin, a call while a pulse is running is ignored; otherwise the pulse restarts
    /// from the start scale. Example: m_fInitScale 1 and m_fMaxScale 1.5 give a destination of 1.5.
    /// </summary>
    void DoBeginScale(bool bDoNotReBegin)
    {
        if (bDoNotReBegin)
        {
            if (m_nStatus > 0)
            {
                return;
            }
        }
        
        this.gameObject.SetActive(true);
        m_bShadowBegin = false;
        m_nStatus = 1;
        m_fWaitTimeElapse = 0;
        m_fDestScale = m_fInitScale * m_fMaxScale;
        if (IsForceStartScale())
        {
            m_fStartScale = m_fForceStartScale;
        }
        else
        {
            m_fStartScale = m_fInitScale;
        }
        if (!IsForceScaleTimeSecond())
        {
            m_fScaletime_Second = m_fScaleTime;
        }
        // Must come after the start scale and the return duration are settled above, because both
        // feed the per-step speeds.
        CalculateSpeed();
        vecTempScale.x = m_fStartScale;
        vecTempScale.y = m_fStartScale;
        vecTempScale.z = m_fStartScale;
        this.transform.localScale = vecTempScale;

        if (_srMain != null)
        {
            Color curColor = _srMain.color;
            curColor.a = m_fStartAlpha;
            _srMain.color = curColor;
        }

        m_fRotateSpeed = _fMaxRotateAngle/m_fScaleTime*Time.fixedDeltaTime;
        m_fAngle = 0;
    }

    public bool IsForceStartScale()
    {
        if (m_fForceStartScale > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsForceScaleTimeSecond()
    {
        if (m_fScaletime_Second > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// DoBeginScale recomputes m_fDestScale from m_fInitScale and m_fMaxScale, so a destination set
    /// here lasts only for a pulse already under way. The speeds are recomputed from the current
    /// start scale.
    /// </summary>
    public void SetInitAndDestScale(float fInitScale, float fDestScale)
    {
        m_fDestScale = fDestScale;
        m_fInitScale = fInitScale;
        CalculateSpeed();
    }

    /// <summary>
    /// Example: start 1, destination 1.5, m_fScaleTime 0.2 and fixedDeltaTime 0.02 give 0.5 / 0.2 *
    /// 0.02 = 0.05 per step, about 10 steps up. The return leg gives -0.05. The alpha speed stays
    /// per second and is scaled per step in ChangeAlpha.
    /// </summary>
    void CalculateSpeed()
    {
        m_fFirstSpeed = (m_fDestScale - m_fStartScale)/m_fScaleTime*Time.fixedDeltaTime;
        m_fSecondSpeed = (m_fInitScale - m_fDestScale) / m_fScaletime_Second * Time.fixedDeltaTime;
        m_fAlphaSpeed = (1 - m_fStartAlpha)/m_fScaleTime;
    }

    void HalfEnd()
    {
        if (m_bHalf)
        {
            this.DoEnd();
        }
        else
        {
            m_nStatus = 2;
        }
    }

    public bool IsHalting()
    {
        if (m_nStatus == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The count is decremented and a restart begun before eventScaleEnd is raised. On a repeat,
    /// listeners therefore see the object active again and the state already at 1.
    /// </summary>
    void DoEnd()
    {
        vecTempScale.x = m_fInitScale;
        vecTempScale.y = m_fInitScale;

        m_nStatus = 0;

        if (_bHideWhenEnd)
        {
            this.gameObject.SetActive(false);
        }
        if (_goShadow)
        {
            _goShadow.SetActive(false);
        }

        --m_nCount;

        if (m_bLoop || m_nCount > 0)
        {
            BeginScale();
        }

        if (m_bTriggerEvent)
        {
            if (eventScaleEnd != null)
            {
                eventScaleEnd(m_eEventType);
            }
        }
    }

    /// <summary>
    /// Called only during the first leg, so alpha moves from m_fStartAlpha toward 1 over
    /// m_fScaleTime and then stays there.
    /// </summary>
    void ChangeAlpha()
    {
        if (m_fAlphaSpeed == 0)
        {
            return;
        }

        if (_srMain == null)
        {
            return;
        }

        Color curColor = _srMain.color;
        curColor.a += m_fAlphaSpeed*Time.fixedDeltaTime;
        _srMain.color = curColor;
    }

    void Scaling()
    {
        if (m_nStatus == 0)
        {
            return;
        }
        else if (m_nStatus == 1)
        {
            vecTempScale = this.transform.localScale;
            float fScale = 1;
            if (m_eAxis == eScaleAxis.x)
            {
                fScale = vecTempScale.x;
            }
            else if (m_eAxis == eScaleAxis.y)
            {
                fScale = vecTempScale.y;
            }
            else
            {
                fScale = vecTempScale.x;
            }
            fScale += m_fFirstSpeed;
            if (m_eAxis == eScaleAxis.x)
            {
                vecTempScale.x = fScale;
            }
            else if (m_eAxis == eScaleAxis.y)
            {
                vecTempScale.y = fScale;
            }
            else
            {
                vecTempScale.x = fScale;
                vecTempScale.y = fScale;
            }
            // z always copies x, so with the y axis z keeps the x value.
            vecTempScale.z = vecTempScale.x;
            this.transform.localScale = vecTempScale;
            m_fAngle += m_fRotateSpeed;

            ChangeAlpha();


            // The leg ends on the first step at or past the destination, so it can overshoot
            // slightly. When m_fFirstSpeed is zero neither check runs and the state stays at 1.
            if (m_fFirstSpeed > 0)
            {
                if (fScale >= m_fDestScale)
                {
                    HalfEnd();
                }
            }
            else if (m_fFirstSpeed < 0)
            {
                if (fScale <= m_fDestScale)
                {
                    HalfEnd();
                }
            }
        }
        else if (m_nStatus == 2)
        {
            if (m_bHalfHalt)
            {
                return;
            }

            m_fWaitTimeElapse += Time.fixedDeltaTime;
            if (m_fWaitTimeElapse >= m_fWaitTime)
            {
                m_nStatus = 3;
            }
        }
        else if (m_nStatus == 3)
        {
            // Unlike the first leg, this leg works from vecTempScale as left by the previous step
            // instead of reading the transform back.
            float fScale2 = 1;
            if (m_eAxis == eScaleAxis.x)
            {
                fScale2 = vecTempScale.x;
            }
            else if (m_eAxis == eScaleAxis.y)
            {
                fScale2 = vecTempScale.y;
            }
            else
            {
                fScale2 = vecTempScale.x;
            }
            fScale2 += m_fSecondSpeed;
            if (m_eAxis == eScaleAxis.x)
            {
                vecTempScale.x = fScale2;
            }
            else if (m_eAxis == eScaleAxis.y)
            {
                vecTempScale.y = fScale2;
            }
            else
            {
                vecTempScale.x = fScale2;
                vecTempScale.y = fScale2;
            }
            vecTempScale.z = vecTempScale.x;
            this.transform.localScale = vecTempScale;
            m_fAngle -= m_fRotateSpeed;

            bool bIsEnd = false;
            if (m_fSecondSpeed > 0)
            {
                if (fScale2 >= m_fInitScale)
                {
                    bIsEnd = true;
                }
            }
            else if (m_fSecondSpeed < 0)
            {
                if (fScale2 <= m_fInitScale)
                {
                    bIsEnd = true;
                }
            }

            if (bIsEnd)
            {
                DoEnd();
            }

            // Writes the vector again after DoEnd, which may have set x and y to m_fInitScale or,
            // on a restart, to the start scale.
            this.transform.localScale = vecTempScale;
        }
    }
}
