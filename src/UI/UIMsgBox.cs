/*
 * Shows one shared message box, opened either by calling ShowMsg directly or through
 * NotificationCenter's eventOnMsgBox. A type of none shows a floating OK-only notice: a tween
 * holds it at its recorded start position for 1 second, lifts it 40 units over 0.8 seconds, then
 * resets and hides it. Any other type shows the yes/no container and stores a countdown that Loop
 * lowers each frame. The OK button closes the box and then, for begin_energy_unlocking, starts the
 * unlock in ResearchManager.
 */
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class UIMsgBox : UIBase
{
    // Start is called before the first frame update
    NotificationCenter.eCallBackEventType m_eType;
    public static UIMsgBox s_Instance;
    //型
    public GameObject _containerOnlyOk;
    public GameObject _containerYesNo;
    public Text _txtMsgOnlyOk;
    public Text _txtMsgYesNo;
    public Text _txtBtnOK;
    public Text _txtBtnCancel;
    public Button _btnYes;
    Vector3 _containerOKPos;
    Tween<Vector3> _msgTween = null;
    public static UIMsgBox GetInstance()
    {
        return s_Instance;
    }
    void Awake()
    {
        s_Instance = this;
        Start(); // it hides itself here, so Unity would not call Start before a first direct ShowMsg
        SetVisible(false);
    }
    void Start()
    {
        NotificationCenter.s_Instance.eventOnMsgBox -= ShowMsg; // once, though Start runs twice
        NotificationCenter.s_Instance.eventOnMsgBox += ShowMsg;

        _txtBtnOK.text = Configures.GetInfo( 10069 ) ;
        _txtBtnCancel.text = Configures.GetInfo( 10020 );

        // Each notice tween starts from and returns to this recorded position, not wherever the
        // container currently sits.
        _containerOKPos = _containerOnlyOk.gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Loop();
    }
    public void ShowMsg( string szMsg, NotificationCenter.eCallBackEventType eType = NotificationCenter.eCallBackEventType.none , float fTotalTime = 1)
    {
        m_eType = eType;

        // Cleared first so a plain notice doesn't leave an earlier yes/no prompt on screen; the
        // else branch turns it back on.
        _containerYesNo.SetActive(false);

        SetVisible(true,false);

        SetAsLastSibling();

        if(m_eType == NotificationCenter.eCallBackEventType.none )
        {
            //OK
            showMsgWithAnimation(szMsg);
       }
        else
        {
            //OK and CANCEL
            _containerYesNo.SetActive(true);
            _txtMsgYesNo.text = szMsg;
            // Countdown in seconds that Loop lowers by Time.deltaTime each frame until it reaches
            // zero or below; the default 1 runs out after about 60 frames at 60 fps.
            m_fTimeElapse = fTotalTime;
        }
    }

    void showMsgWithAnimation(string msg)
    {
        // While a notice tween is running, a new plain message is dropped and its text never
        // replaces the current one.
        if(_msgTween != null)
        {
            return;
        }

        _containerOnlyOk .SetActive(true);

        _txtMsgOnlyOk.text = msg;

        Vector3 initPos = _containerOKPos;

        System.Action < ITween < Vector3>> upadateVec3 = (t) =>
        {
            _containerOnlyOk .gameObject.transform.position = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> cmpleted = (t) =>
        {
            _containerOnlyOk .gameObject.transform.position = initPos;
            _containerOnlyOk .SetActive(false);
            // If a yes/no prompt was opened while the notice was rising, the box stays visible for
            // it.
            if (!_containerYesNo.activeSelf)
            {
                SetVisible(false,false);
            }
            _msgTween = null;
            Debug.Log("Circle move completed");
        };

        var start = initPos;

        var endPos = new Vector3(start.x, start.y+40f, start.z);
        // The first 1-second tween goes from start to start with no callbacks, so it only delays;
        // the chained linear tween does the visible move.
        _msgTween = _containerOnlyOk.gameObject.Tween("MoveMsg", start, start, 1.0f, TweenScaleFunctions.CubicEaseOut, 
                                                      null,null)
                                        .ContinueWith(new Vector3Tween()
                                        .Setup( start, endPos, 0.8f, TweenScaleFunctions.Linear,upadateVec3, cmpleted));
			
    }

    public void SetTotalTime(float fTotalTime)
    {
        m_fTimeElapse = fTotalTime;
    }

    void Loop()
    {
        if( m_fTimeElapse <= 0)
        {
            return;
        }
        m_fTimeElapse -= Time.deltaTime;
    }
    //需要测时间的场合， 有定时退出功能
    
    float m_fTimeElapse;

    public void CloseMsg()
    {
        SetVisible(false,false);
    }

    public void OnClickButton_Cancel()
    {
        CloseMsg();
    }
    public void OnClickButton_Ok()
    {
        CloseMsg();
        switch (m_eType)
        {
            case NotificationCenter.eCallBackEventType.none:
                break;
            case NotificationCenter.eCallBackEventType.begin_energy_unlocking:
                ResearchManager.s_Instance.DoBeginUnlock();
                break;

        }
    }

    public Button GetButtonYes ()
    {
        return _btnYes;
    }

    public ResearchCounter _BoundResearchCounter;
}
