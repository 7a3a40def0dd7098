/*
 * Bobs an object: its localPosition moves down by m_fMoveDis over 0.4 s with a quadratic ease-in,
 * then back over 0.6 s linearly, then pauses and repeats. Update starts a new bob once the
 * previous tween has stopped and a frame counter reaches a multiple of 60.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class TweenFloat : MonoBehaviour
{
    public float m_fInterval = 1.4f;
    public float m_fMoveTime;
    public float m_fMoveDis;
    public float m_fStartDir = 1.0f;

    private int _nInverval = 60;
    private string _tweenKey = "arrowFloat";
    private Vector3 _initPos;
    
    private Tween<Vector3> _uiTween;
    /// <summary>
    /// Shared across instances, so each one builds its own tween key, such as "arrowFloat1" or
    /// "arrowFloat2".
    /// </summary>
    static private int _randomIndex = 0;
    // Use this for initialization
    void Start()
    {
        if (m_fMoveTime == 0.0f)
        {
            m_fMoveTime = 0.5f;
        }

        _initPos = gameObject.transform.localPosition;
        _randomIndex++;

        // With the default 1.4 the counter starts at 84; different m_fInterval values shift when
        // each instance's pause ends.
        _nInverval = (int)(_nInverval * m_fInterval);
        _tweenKey = _tweenKey + _randomIndex;
    }

    // Update is called once per frame
    void Update()
    {
        if (_uiTween == null)
        {
            ShowAnimation();
        }
        else if (_uiTween != null && _uiTween.State == TweenState.Stopped)
        {
            // The tween is cleared only at counter multiples of 60, so a tween that stops at count
            // 145 is cleared at 180 and the next bob starts on the following frame.
            if (_nInverval % 60 == 0)
            {
                _uiTween = null;
            }
        }
        _nInverval++;
    }

    void OnDestroy()
    {
        if (_uiTween != null)
        {
            TweenFactory.RemoveTweenKey(_tweenKey, TweenStopBehavior.Complete);
            _uiTween = null;
        }
    }

    void ShowAnimation()
    {
        Vector3 startingScale = _initPos;
        Vector3 endScale = _initPos;
        endScale.y -= m_fMoveDis;

        Vector3 centerScale = _initPos;

        System.Action<ITween<Vector3>> floatingAction = (t) =>
        {
            gameObject.transform.localPosition = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> floatingUpAction = (t) =>
        {
            gameObject.transform.localPosition = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> floatingComplete = (t) =>
        {
            gameObject.transform.localPosition = _initPos;
        };

        _uiTween = gameObject.Tween(_tweenKey, startingScale, endScale, 0.4f, TweenScaleFunctions.QuadraticEaseIn, floatingAction, null)
            .ContinueWith(new Vector3Tween().Setup(endScale, centerScale, 0.6f, TweenScaleFunctions.Linear, floatingUpAction, floatingComplete));
    }
}
