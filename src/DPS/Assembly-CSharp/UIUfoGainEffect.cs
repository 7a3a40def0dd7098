/*
 * Plays the UFO reward animation as a timeline of coroutines that BeginAnimaton starts together.
 * The background, the UFO-and-gain group and the bling move in from m_vecStartPos to
 * m_vecMiddlePos, the gain drops and then pulses, and all three move on to m_vecEndPos. From
 * m_fComeTime on, Update launches motion streaks one at a time from a pool of BaseMove children,
 * each flying left at m_fAngle. This goes on until the pool is used up or the streaks are hidden.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;

public class UIUfoGainEffect : MonoBehaviour
{
    int m_nSprIndex = 0;
    public Sprite[] m_aryGainAvatar;
    public Vector2 m_vecStartPos;
    public Vector2 m_vecMiddlePos;
    public Vector2 m_vecEndPos;
    public float m_fComeTime = 0.5f;
    public float m_fStayTime = 1.0f;
    public float m_fGoTime = 0.5f;
    public float m_fAngle = 20.0f;
    public float m_fMotionEffectMoveTime = 0.3f;
    public float m_fBoxDropTime = 0.3f;
    public UnityEngine.UI.Image _imgGainAvatar;
    public GameObject _groupBg;
    public GameObject _groupUfoAndGain;
    public GameObject _groupBling;
    public GameObject _anchorMotionStartTop;
    public GameObject _anchorMotionStartBottom;
    public GameObject _anchorMotionEndLeft;
    public GameObject _anchorBoxDropStartPos;
    public GameObject _anchorBoxDropEndPos;
    public BaseScale _basescaleTheGain;
    public BaseMove _basemoveTheGain;
    public BaseMove _basemoveBg;
    public BaseMove _basemoveUfoAndGain;
    public BaseMove _basemoveBling;
    float m_fTotalTime = 0.0f;

    public GameObject _groupMotionEffects;
    /// <summary>
    /// Filled in Start from _groupMotionEffects; the parameterless GetComponentsInChildren skips
    /// inactive objects, so only children active at that moment join the pool.
    /// </summary>
    public BaseMove[] m_aryMotionEffect;
    bool m_bGeneratingMotionEffects = false;
    /// <summary>
    /// Next pool slot to launch; each slot is launched at most once per animation.
    /// </summary>
    int m_nMotionEffectIndex = 0;
    /// <summary>
    /// Time since the last streak launch, compared against 0.1 s.
    /// </summary>
    float m_fTimeElapse = 0.0f;
    // Use this for initialization
    void Start ()
    {
        m_aryMotionEffect = _groupMotionEffects.GetComponentsInChildren<BaseMove>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        GeneratingMotionEffect();
    }

    public void BeginAnimaton(Sprite sprGain)
    {
        _imgGainAvatar.sprite       = sprGain;
        _imgGainAvatar.SetNativeSize();

        // Hides each group that a coroutine later shows, so a replay starts with them invisible;
        // coroutines from an earlier call are not stopped and keep running.
        _groupBg.gameObject.SetActive(false);
        _groupUfoAndGain.SetActive(false);
        for (int i = 0; i < m_aryMotionEffect.Length; i++)
        {
            m_aryMotionEffect[i].gameObject.SetActive(false);
        }

        m_bGeneratingMotionEffects      = false;
        m_nMotionEffectIndex            = 0;

        _basemoveTheGain.gameObject.SetActive(false);

        StartCoroutine(BgCome(0.0f));

        // With the field defaults (come 0.5, stay 1.0, go 0.5, drop 0.3), times in seconds are:
        // background 0, UFO group 0.425, streaks begin 0.5, bling 0.65, gain drop 1.0, gain pulse
        // 1.3. The UFO group and bling leave at 1.5, and the background leaves and the streaks
        // hide at 1.925.
        float fDelayTime = 0.0f;
        fDelayTime       = m_fComeTime * 0.85f;
        StartCoroutine(UfoAndGainCome(fDelayTime));

        fDelayTime  = m_fComeTime * 1.3f;
        StartCoroutine(BlingCome(fDelayTime));


        fDelayTime  = m_fComeTime * 2.0f;
        StartCoroutine(GainDrop(fDelayTime));

        fDelayTime += m_fBoxDropTime;
        StartCoroutine(GainScale(fDelayTime));

        // m_fGoTime only delays the background's exit; every move, coming or going, lasts
        // m_fComeTime.
        fDelayTime  = m_fComeTime + m_fStayTime;
        float fDelayTime2 = fDelayTime + m_fGoTime * 0.85f;
        StartCoroutine(BgGo(fDelayTime2));
        StartCoroutine(EndMotionEffect(fDelayTime2));

        StartCoroutine(UfoAndGainGo(fDelayTime));


        StartCoroutine(BlingGo(fDelayTime));

        StartCoroutine(BeginGenerateMotoinEffect(m_fComeTime));
    }

    void AnimationLoop()
    {

    }

    public void EndAnimaton()
    {
    }

    IEnumerator GainDrop(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        _basemoveTheGain.gameObject.SetActive(true);
        Debug.Log(_anchorBoxDropEndPos.transform.localPosition);
        _basemoveTheGain.BeginMove(_anchorBoxDropStartPos.transform.localPosition, _anchorBoxDropEndPos.transform.localPosition, m_fBoxDropTime);
    }

    IEnumerator GainScale(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        _basescaleTheGain.BeginScale(false, 0.0f);
    }

    IEnumerator BgCome(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _groupBg.gameObject.SetActive(true);
        _basemoveBg.BeginMove((Vector3)m_vecStartPos, (Vector3)m_vecMiddlePos, m_fComeTime);
    }

    IEnumerator BgGo(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _basemoveBg.BeginMove((Vector3)m_vecMiddlePos, (Vector3)m_vecEndPos, m_fComeTime);
    }

    IEnumerator UfoAndGainCome(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _basemoveUfoAndGain.BeginMove((Vector3)m_vecStartPos, (Vector3)m_vecMiddlePos, m_fComeTime);
        _groupUfoAndGain.SetActive(true);
    }

    IEnumerator BlingCome(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _basemoveBling.BeginMove((Vector3)m_vecStartPos, (Vector3)m_vecMiddlePos, m_fComeTime);
        _groupBling.SetActive(true);
    }

    IEnumerator UfoAndGainGo(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _basemoveUfoAndGain.BeginMove((Vector3)m_vecMiddlePos, (Vector3)m_vecEndPos, m_fComeTime);
    }

    IEnumerator BlingGo(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        _basemoveBling.BeginMove((Vector3)m_vecMiddlePos, (Vector3)m_vecEndPos, m_fComeTime);
    }

    IEnumerator BeginGenerateMotoinEffect(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        m_bGeneratingMotionEffects  = true;
        m_nMotionEffectIndex        = 0;
        m_fTimeElapse = 0.0f;
    }

    IEnumerator EndMotionEffect(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);

        for (int i = 0; i < m_aryMotionEffect.Length; i++)
        {
            m_aryMotionEffect[i].gameObject.SetActive(false);
        }
    }

    void GeneratingMotionEffect()
    {
        if (m_bGeneratingMotionEffects == false)
            return;

        // Stops once every pooled streak has been launched; an empty pool stops on the first
        // frame.
        if (m_nMotionEffectIndex >= m_aryMotionEffect.Length)
        {
            m_bGeneratingMotionEffects = false;
            return;
        }

        m_fTimeElapse += Time.deltaTime;
        // The accumulator is reset to zero, not reduced, so streaks are at least 0.1 s apart and a
        // slower frame rate spreads them further.
        if (m_fTimeElapse < 0.1f)
        {
            return;
        }
        m_fTimeElapse = 0.0f;

        BaseMove move = m_aryMotionEffect[m_nMotionEffectIndex++];
        move.gameObject.SetActive(true);


        Vector3     vecBeginPos = Vector3.zero;
        vecBeginPos.x = _anchorMotionStartTop.transform.localPosition.x;
        vecBeginPos.y = GalsaRelMath.GetRandomValue(_anchorMotionStartBottom.transform.localPosition.y,
                                                     _anchorMotionStartTop.transform.localPosition.y);

        Vector3     vecEndPos   = Vector3.zero;
        vecEndPos.x             = _anchorMotionEndLeft.transform.localPosition.x;
        
        // The end drops by Tan(m_fAngle) times the horizontal distance, so every streak has the
        // same slope. With the top anchor at x 300 and the left anchor at x -300, fDisX is 600 and
        // the end lies 600 times Tan(m_fAngle) below the start.
        float       fDisX       = vecBeginPos.x - vecEndPos.x;
        float       fDisY       = GalsaRelMath.Tan(m_fAngle) * fDisX;
        vecEndPos.y             = vecBeginPos.y - fDisY;

        move.BeginMove(vecBeginPos, vecEndPos, m_fMotionEffectMoveTime);
    }
}
