/*
 * Drives the UFO's flight with chained DigitalRuby tweens between anchor objects, as a singleton
 * reached through GetInstance. Appear flies in along the appear anchors and then calls Move. Each
 * Move sweeps across the main anchors and ends in TurnRound, which reverses direction and sweeps
 * again until Leave has set a flag; DoLeave then flies out and hides the UFO. Every chain is
 * recorded in m_lstTweens so ClearTweens, PauseTween and StartTween can reach it, and m_eStatus
 * tracks the phase. Adjust places the main anchor group once, relative to the top buttons UI.
 */
using DigitalRuby.Tween;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UfoAnimaitonController : MonoBehaviour {
    public static UfoAnimaitonController s_Instance = null;
    
    // ufo obj
    public GameObject _ufo = null;

    // glow obj in ufo
    public GameObject goGlow1 = null;

    public GameObject goGlow2 = null;

    public float m_fOffsetToScreenTop = 200.0f;

    public float m_fWaitTime = 0.75f;

    // 大界面轨迹点集合
    public GameObject[] m_aryAnchors = null;

    // 界面内轨迹点集合_出场
    public GameObject[] m_aryAnchors_Appear = null;
    // 界面内轨迹点集合_右侧退场
    public GameObject[] m_aryAnchors_Leave_Right = null;
    // 界面内轨迹点集合_左侧退场
    public GameObject[] m_aryAnchors_Leave_Left = null;

    // 轨迹点组_默认
    public GameObject m_groupAnchorsMain = null;

    // 轨迹点组_出场
    public GameObject m_groupAnchors_Appear = null;

    // 轨迹点组_右侧退场
    public GameObject m_groupAnchors_Leave_Right = null;

    // 轨迹点组_左侧退场
    public GameObject m_groupAnchors_Leave_Left = null;

    /// <summary>
    /// Direction of the current sweep; Move runs forward through the anchors when true, and
    /// GetLeaveAnchorPos picks its exit set from it.
    /// </summary>
    private bool m_bIsFromRight = true;

    /// <summary>
    /// Set by Leave and checked only when a sweep finishes, in TurnRound.
    /// </summary>
    bool m_bLeave = false;

    /// <summary>
    /// Every tween created for the current flight, kept so ClearTweens and PauseTween can reach the
    /// whole chain.
    /// </summary>
    List<Tween<Vector3>> m_lstTweens = new List<Tween<Vector3>>();

    /// <summary>
    /// Tween found running at the last PauseTween; it is the only one StartTween resumes.
    /// </summary>
    Tween<Vector3> m_curRunningTween = null;

    Def.eUfoStatus m_eStatus = Def.eUfoStatus.none;
    
    /// <summary>
    /// Makes Adjust run once. It stays false, and Adjust retries on each Update, until the top
    /// buttons UI and its UFO location exist.
    /// </summary>
    bool m_bAdjusted = false;
    void Awake()
    {
        s_Instance = this;
    }

    public void SetStatus(Def.eUfoStatus eStatus)
    {
        m_eStatus = eStatus;
    }

    public Def.eUfoStatus GetStatus()
    {
        return m_eStatus;
    }

    public GameObject GetUfo()
    {
        return _ufo;
    }

    public static UfoAnimaitonController GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    void Start () {
    }

    public void Adjust()
    {
        if (m_bAdjusted == true)
        {
            return;
        }

        UITopButtons uiTop = UIManager.GetInstance().GetUI(UIManager.eUIId.top_buttons) as UITopButtons;
        if (uiTop == null)
        {
            return;
        }
        
        GameObject goUfoLocation = uiTop.GetUfoLocation();
        if (goUfoLocation == null)
        {
            Debug.LogError("error: goUfoLocation");
            return;
        }

        // Offset from the UFO location, scaled like the scene; e.g. 200 × 1.5 = 300.
        float fAdjustedOffsetToTop = m_fOffsetToScreenTop * JTDHSceneManager.GetInstance().GetAdjustScale();
        

        Vector3 vecPos = Vector3.zero;
        // Screen.width / 2 is integer division, so 1081 gives 540. The location's transform y is
        // used as a screen-space y before the conversion to world space.
        vecPos.x = Screen.width / 2;
        vecPos.y = goUfoLocation.transform.position.y - fAdjustedOffsetToTop;
        vecPos = Camera.main.ScreenToWorldPoint(vecPos);
        m_groupAnchorsMain.transform.position = vecPos;
        
        JTDHSceneManager.GetInstance().DoScaleAdjust(m_groupAnchorsMain);

        m_bAdjusted = true;
    }

    // Update is called once per frame
    void Update () {
        Adjust();
    }

    public void SetUfoVisible(bool bVisible)
    {
        if (_ufo)
        {
            _ufo.SetActive(bVisible);
        }
    }

    public bool IsFromRight()
    {
        return true;
    }

    public Vector3 GetAppearAnchorPos(int nIndex)
    {
        if (nIndex < 0 || nIndex >= m_aryAnchors_Appear.Length)
        {
            Debug.LogError(" anchor not found ");
            return Vector3.zero;
        }

        GameObject goAnchor = m_aryAnchors_Appear[nIndex];
        if (goAnchor == null)
        {
            Debug.LogError(" anchor null");
            return Vector3.zero;
        }

        return goAnchor.transform.position;
    }

    public Vector3 GetLeaveAnchorPos(int nIndex)
    {
        // When m_bIsFromRight is true the left leave set is used, otherwise the right one.
        GameObject[] aryAnchors = m_aryAnchors_Leave_Right;
        if (m_bIsFromRight == true)
        {
            aryAnchors = m_aryAnchors_Leave_Left;
        }

        // An out-of-range index or an empty slot logs an error and gives Vector3.zero, which the
        // tween then flies to.
        if (nIndex < 0 || nIndex >= aryAnchors.Length)
        {
            Debug.LogError(" anchor not found ");
            return Vector3.zero;
        }

        GameObject goAnchor = aryAnchors[nIndex];
        if (goAnchor == null)
        {
            Debug.LogError(" anchor null");
            return Vector3.zero;
        }

        return goAnchor.transform.position;
    }

    public Vector3 GetAnchorPos(int nIndex)
    {
        if (nIndex < 0 || nIndex >= m_aryAnchors.Length)
        {
            Debug.LogError(" anchor not found ");
            return Vector3.zero;
        }

        GameObject goAnchor = m_aryAnchors[nIndex];
        if (goAnchor == null)
        {
            Debug.LogError(" anchor null");
            return Vector3.zero;
        }

        return goAnchor.transform.position;
    }

    public void TurnRound()
    {
        // A pending Leave replaces the next sweep, so Leave takes effect only after the current
        // sweep completes.
        if (m_bLeave == true)
        {
            DoLeave();
            return;
        }

        m_bIsFromRight = !m_bIsFromRight;
        Move();
    }

    public void Leave()
    {
        m_bLeave = true;
    }

    public Tween<Vector3> NewTween()
    {
        // Chained segments are registered here as they are built, so clearing the list reaches
        // every segment and not just the keyed head.
        Tween<Vector3> tweenObj = new Vector3Tween();
        m_lstTweens.Add(tweenObj);
        return tweenObj;
    }

    // Appear
    public void Appear()
    {
        SetStatus(Def.eUfoStatus.appear);
        // Stops and forgets any earlier chain before starting a new one.
        ClearTweens();

        // load if not load
        if (_ufo == null)
        {
            // The prefab is instantiated only on first use; later appearances reuse the same
            // object.
            GameObject goLoad = Instantiate(Resources.Load("Prefabs/UfoPrefabs/preUfo") as GameObject);
            _ufo = goLoad;
        }
        _ufo.transform.SetParent(gameObject.transform);
        Vector3 vecScale = Vector3.zero;
        vecScale.x = 1.0f;
        vecScale.y = 1.0f;
        vecScale.z = 1.0f;
        _ufo.transform.localScale = vecScale;

        // Glow scale is set before mirroring, because AdjustGlowScale overwrites the glow sign
        // that HoriMirror then restores.
        _ufo.GetComponent<Ufo>().AdjustGlowScale( JTDHSceneManager.GetInstance().GetAdjustScale());
        JTDHSceneManager.GetInstance().DoScaleAdjust(_ufo);

        // Faces the UFO unmirrored and resets the flags below, so the first Move sweeps forward
        // from anchor 1 and no earlier Leave carries over.
        SetUfoVisible(true);

        // move first
        HoriMirror(1);

        // turn flag
        m_bIsFromRight = true;

        // leave action
        m_bLeave = false;

        // on complete and on update
        System.Action<ITween<Vector3>> onUpdate = (t) =>
        {
            // The truthiness test is false for a null or destroyed UFO, so a tween still ticking
            // after the UFO is gone doesn't touch it.
            if (_ufo)
            {
                _ufo.gameObject.transform.position = t.CurrentValue;
            }
        };
        // Attached only to the last of the five appear segments, anchors 0 to 5 taking 0.125 +
        // 0.125 + 0.1 + 0.1 + 0.75 = 1.2 s, so Move starts once the UFO has arrived.
        System.Action<ITween<Vector3>> onComplete = (t) =>
        {
            Move();
        };

        // appear
        // from screen outside appear
        Tween<Vector3> tween = _ufo.gameObject.Tween("UfoAppear", GetAppearAnchorPos(0), GetAppearAnchorPos(1), 0.125f, TweenScaleFunctions.Linear, onUpdate, null)
            .ContinueWith(NewTween().Setup(GetAppearAnchorPos(1), GetAppearAnchorPos(2), 0.125f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAppearAnchorPos(2), GetAppearAnchorPos(3), 0.100f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAppearAnchorPos(3), GetAppearAnchorPos(4), 0.100f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAppearAnchorPos(4), GetAppearAnchorPos(5), 0.75f, TweenScaleFunctions.CubicEaseOut, onUpdate, onComplete)
            );
        // Stored as well, so ClearTweens and PauseTween reach it.
        m_lstTweens.Add(tween);
    }
    public void DoLeave()
    {
        // has been destroyed?
        if (_ufo == null)
        {
            return;
        }

        SetStatus(Def.eUfoStatus.leave);

        // on complete and on update
        System.Action<ITween<Vector3>> onUpdate = (t) =>
        {
            if (_ufo)
            {
                _ufo.gameObject.transform.position = t.CurrentValue;
            }
        };
        // Attached to the last of six leave segments, anchors 0 to 6 at 0.125 s each, so the
        // reward is cancelled and the UFO hidden 0.75 s after DoLeave starts.
        System.Action<ITween<Vector3>> onComplete = (t) =>
        {
            Controllers.ufo.CancelUFOReward();

            SetUfoVisible(false);
        };

        Tween<Vector3> tween = _ufo.gameObject.Tween("UfoLeave", GetLeaveAnchorPos(0), GetLeaveAnchorPos(1), 0.125f, TweenScaleFunctions.Linear, onUpdate)
            .ContinueWith(NewTween().Setup(GetLeaveAnchorPos(1), GetLeaveAnchorPos(2), 0.125f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetLeaveAnchorPos(2), GetLeaveAnchorPos(3), 0.125f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetLeaveAnchorPos(3), GetLeaveAnchorPos(4), 0.125f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetLeaveAnchorPos(4), GetLeaveAnchorPos(5), 0.125f, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetLeaveAnchorPos(5), GetLeaveAnchorPos(6), 0.125f, TweenScaleFunctions.Linear, onUpdate, onComplete)
            );
        m_lstTweens.Add(tween);
    }

    public void Move()
    {
        // has been destroyed?
        if (_ufo == null)
        {
            return;
        }

        SetStatus(Def.eUfoStatus.move);

        // on complete and on update
        System.Action<ITween<Vector3>> onUpdate = (t) =>
        {
            if (_ufo)
            {
                _ufo.gameObject.transform.position = t.CurrentValue;
            }
        };

        // Every completed sweep ends in TurnRound, so Move and TurnRound keep calling each other
        // until Leave is set.
        System.Action<ITween<Vector3>> onComplete = (t) =>
        {
            TurnRound();
        };

        // param
        int nShowIndex = 1;
        int nStartIndex = 1;
        if (m_bIsFromRight == true)
        {
            nShowIndex = 1;
            nStartIndex = 1;
        }
        else
        {
            nShowIndex = -1;
            // Forward sweeps read anchors 1 to 8; backward sweeps start at Length − 2 and step
            // down seven times. With 10 anchors that is 8 back to 1, the same path reversed. The
            // array needs at least 9 anchors for the indexes to stay in range.
            nStartIndex = m_aryAnchors.Length - 2;
        }

        // nShowIndex also sets the facing: 1 leaves the UFO unmirrored, −1 flips it.
        HoriMirror(nShowIndex);
        // move
        float fTinyLineTime = 0.3f;
        Tween<Vector3> tween = _ufo.gameObject
            .Tween("UfoMove", GetAnchorPos(nStartIndex), GetAnchorPos(nStartIndex + (nShowIndex * 1)), 1.25f, TweenScaleFunctions.CubicEaseIn, onUpdate)
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 1)), GetAnchorPos(nStartIndex + (nShowIndex * 2)), fTinyLineTime, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 2)), GetAnchorPos(nStartIndex + (nShowIndex * 3)), fTinyLineTime, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 3)), GetAnchorPos(nStartIndex + (nShowIndex * 4)), fTinyLineTime, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 4)), GetAnchorPos(nStartIndex + (nShowIndex * 5)), fTinyLineTime, TweenScaleFunctions.Linear, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 5)), GetAnchorPos(nStartIndex + (nShowIndex * 6)), 1.25f, TweenScaleFunctions.CubicEaseOut, onUpdate, null))
            .ContinueWith(NewTween().Setup(GetAnchorPos(nStartIndex + (nShowIndex * 6)), GetAnchorPos(nStartIndex + (nShowIndex * 7)), m_fWaitTime, TweenScaleFunctions.CubicEaseOut, onUpdate, onComplete)
            );
        m_lstTweens.Add(tween);
    }
    
    public Vector3 GetUfoPos()
    {
        return _ufo.transform.position;
    }

    public void SetUfoPos(Vector3 pos)
    {
        _ufo.transform.position = pos;
    }

    public Vector3 GetUfoScale()
    {
        return _ufo.transform.localScale;
    }

    public void HoriMirror(int nOp)
    {
        // set ufo
        Vector3 vecScale = GetUfoScale();
        // Taking the absolute value first means nOp sets the facing outright instead of toggling
        // it.
        vecScale.x = Mathf.Abs(vecScale.x); // gain pos X scale
        vecScale.x *= nOp; // mirror scale
        SetUfoScale(vecScale);
    }

    public void SetUfoScale(Vector3 scale)
    {
        // The glows follow the sign of x; a zero x counts as mirrored.
        _ufo.transform.localScale = scale;

        // reset glow scale
        _ufo.GetComponent<Ufo>().ReverseGlow(scale.x > 0);
    }

    // end UFO animation
    public void EndAnimation()
    {
        // clear tweens for reusing
        SetStatus(Def.eUfoStatus.none);
        ClearTweens();

        if (_ufo)
        {
            _ufo.SetActive(false);
        }

        SetUfoVisible(false);
    }

    public void ClearTweens()
    {
        // stop
        for (int i = 0; i < m_lstTweens.Count; i++)
        {
            if (m_lstTweens[i] != null)
            {
                m_lstTweens[i].Stop(TweenStopBehavior.Complete); // complete
            }
        }
        // The keyed head tweens are also removed from the tween factory, leaving the values they
        // drive where they are.
        TweenFactory.RemoveTweenKey("UfoAppear", TweenStopBehavior.DoNotModify);
        TweenFactory.RemoveTweenKey("UfoLeave", TweenStopBehavior.DoNotModify);
        TweenFactory.RemoveTweenKey("UfoMove", TweenStopBehavior.DoNotModify);

        m_lstTweens.Clear();
        // No paused tween survives a clear, so StartTween does nothing until the next PauseTween.
        m_curRunningTween = null;
    }

    public void PauseTween()
    {
        // stop
        for (int i = 0; i < m_lstTweens.Count; i++)
        {
            if (m_lstTweens[i] != null)
            {
                // only running
                if (m_lstTweens[i].State == TweenState.Running)
                {
                    // If several tweens are running, the last one found wins; a pause with none
                    // running keeps the earlier reference.
                    m_curRunningTween = m_lstTweens[i];

                }

                m_lstTweens[i].Pause();
            }
        }
    }

    public void StartTween()
    {
        if (m_curRunningTween != null)
        {
            m_curRunningTween.Start();
        }
    }

    public float GetUfoSize()
    {
        return _ufo.GetComponent<Ufo>().GetBoundSize();
    }

    public Vector3 GetAbsoluteUfoPos()
    {
        return _ufo.transform.position;
    }

    public void OnClickUfo()
    {
        // Reports the click to the UFO controller, then stops and hides the flight at once,
        // skipping the leave path.
        Controllers.ufo.ClickUFO();
        EndAnimation();
    }

    public void ClearUfo()
    {
        // Cancels the reward instead of reporting a click; like OnClickUfo, it ends the flight
        // immediately without the leave path.
        Controllers.ufo.CancelUFOReward();
        GetInstance().EndAnimation();
    }
}
