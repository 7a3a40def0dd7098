/*
 * Card for one owned administrator in the admin list. SetInfo binds a worker, fills the name,
 * quality, description, duration and sprites from its WorkerCfg, and sets which buttons show. The
 * card then follows cast, skill-end and cooldown-end events for its own worker to show or hide the
 * progress bar, and MainLoop calls Counting to refresh the bar's text and fill. Button clicks hand
 * the worker to AdministratorManager or to the admin main panel and log stats events. SetDestroyed
 * removes the event subscriptions made in Start, and DestroySelf calls it before destroying the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIAdministratorCounter : MonoBehaviour {
    public GameObject _containerAll;
    public Text _txtName;
    public Text _txtQuality;
    public Text _txtDuration;
    public Text _txtDesc;
    public Text _txtTriangleTag;               //"管理员"
    public Button _btnAssign;
    public Button _btnSell;
    public Button _btnCancel;

    public Image _imgAvatar;
    public Image _imgBg;

    public Image _imgSkillIcon;
    public GameObject goNewFlag;
    public BaseScale _basescaleNew;
    public Text _txtOperateTitle;
    public UIProgressBar _progressbarColdDown;
    AdministratorManager.sAdminConfig m_Config;
    bool m_bUsing = false;  //是否已经被选中使用
    Sprite m_sprSmallAvatar;
    bool m_bDestroyed = false;
    /// <summary>
    /// Worker this card shows; Counting and the click handlers expect it to have been set through
    /// SetInfo first.
    /// </summary>
    WorkerInfo m_modelWorkerInfo;
    WorkerCfg m_Cfg; 
    string szColorQuality;

    private void Awake()
    {
        Reset();
    }

    void Start()
    {
        AdministratorManager.s_Instance.eventOnCastSkill += HandleEvent_OnCastSkill;
        AdministratorManager.s_Instance.eventOnSkillEnd += HandleEvent_OnEndSkill;
        AdministratorManager.s_Instance.eventOnColdDownEnd += HandleEvent_OnColdDownEnd;

        // Button captions and the tag are localized once, in Start.
        _btnAssign.transform.GetComponentInChildren<Text>().text = Configures.GetInfo((int)ErrorDefine.use_lang);
        _btnSell.transform.GetComponentInChildren<Text>().text = Configures.GetInfo((int)ErrorDefine.sell_lang);
        _btnCancel.transform.GetComponentInChildren<Text>().text = Configures.GetInfo((int)ErrorDefine.stopUsing_lang);

        _txtTriangleTag.text = Configures.GetInfo((int)ErrorDefine.TheAdmin_1_lang);
    }

    void Update()
    {

    }

    public void MainLoop()
    {
        Counting();
    }

    public void DestroySelf()
    {
        SetDestroyed(true);
        // Object.Destroy takes effect at the end of the frame, so the flag lets callers treat the
        // card as gone before then.
        Object.Destroy(this.gameObject);
    }

    public void SetDestroyed(bool bDestroyed)
    {
        m_bDestroyed = bDestroyed;
        // Unsubscribing stops the manager's events from calling into a destroyed card.
        if (bDestroyed)
        {
            AdministratorManager.s_Instance.eventOnCastSkill -= HandleEvent_OnCastSkill;
            AdministratorManager.s_Instance.eventOnSkillEnd -= HandleEvent_OnEndSkill;
            AdministratorManager.s_Instance.eventOnColdDownEnd -= HandleEvent_OnColdDownEnd;
        }
    }

    public void HandleEvent_OnCastSkill(WorkerInfo worker)
    {
        // Events for other workers are ignored; the check compares references.
        if (this.m_modelWorkerInfo != worker)
        {
            return;
        }
        UpdateStatus();
    }

    public void HandleEvent_OnColdDownEnd(WorkerInfo worker)
    {
        if (this.m_modelWorkerInfo != worker)
        {
            return;
        }
        UpdateStatus();
    }

    public void HandleEvent_OnEndSkill(WorkerInfo worker)
    {
        if (this.m_modelWorkerInfo != worker)
        {
            return;
        }
        UpdateStatus();
    }

    private void UpdateStatus()
    {
        if (m_modelWorkerInfo == null)
        {
            return;
        }

        // The bar is visible while casting or cooling down, and hidden for Idle or any other
        // status.
        _progressbarColdDown.gameObject.SetActive(false);
        switch(m_modelWorkerInfo.GetStatus())
        {
            case WorkStatus.Casting:                
                {
                    _progressbarColdDown.gameObject.SetActive(true);
                }
                break;
            case WorkStatus.Colddown:                
                {
                    _progressbarColdDown.gameObject.SetActive(true);
                }
                break;
            case WorkStatus.Idle:                
                {
                    _progressbarColdDown.gameObject.SetActive(false);
                }
                break;
        }
    }

    public void Counting()
    {
        if (m_modelWorkerInfo == null)
        {
            Debug.LogError("m_modelWorkerInfo == null");
            return;
        }
        // Seconds left in the current status, which become negative once the end time has passed.
        System.TimeSpan ts = m_modelWorkerInfo.GetStatusEndTime() - Main.GetSystemTime();
        double dSeconds = ts.TotalSeconds;

        string szTips = "";
        szTips = m_modelWorkerInfo.GetStatus() == WorkStatus.Casting ? Configures.GetInfo((int)ErrorDefine.AdmDura_lang) : Configures.GetInfo((int)ErrorDefine.AdmColdDura_lang);

        szTips = szTips + ": " + GalsaRelMath.FormatTime((int)dSeconds);
        // At zero or below, the label is cleared rather than showing a negative time.
        if (dSeconds <= 0)
        {
            szTips = "";
        }

        _progressbarColdDown.SetTextContent(szTips);

        float fPercent = 0;
        if (m_modelWorkerInfo.GetStatus() == WorkStatus.Casting)
        {

            // While casting, the bar drains: 45 seconds left of a 90-second duration gives 0.5.
            fPercent = (float)dSeconds / (float)AdministratorManager.GetInstance().GetRealTimeDuration(m_Cfg);
            if (fPercent < 0)
            {
                fPercent = 0;
            }
            _progressbarColdDown.SetPercent(fPercent);
            return;
        }
        if (m_modelWorkerInfo.GetStatus() == WorkStatus.Colddown)
        {
            fPercent = (float)dSeconds / (float)AdministratorManager.GetInstance().GetRealTimeColddown(m_Cfg);
            if (fPercent < 0)
            {
                fPercent = 0;
            }            
            // During cooldown, the bar fills instead: 30 seconds left of a 120-second cooldown
            // gives 0.25, shown as 0.75.
            _progressbarColdDown.SetPercent(1-fPercent);
        }
       
    }

    public bool IsDestroyed()
    {
        return m_bDestroyed;
    }

    public WorkerInfo GetInfo()
    {
        return m_modelWorkerInfo;
    }

    public void SetInfo(WorkerInfo info)
    {
        m_modelWorkerInfo = info;
        int id = info.GetId();
        m_Cfg = Configures.worker[id];
        // The promote string fills the placeholder in the config description.
        string promte = AdministratorManager.GetInstance().GetRealtimePromote(id);

        
        _txtDesc.text = string.Format(m_Cfg.desc, promte);

        string szColor = "";
        // Colors 1 to 3 pick a tinted rare, epic or legendary label; any other color leaves the
        // quality text empty.
        switch (m_Cfg.color)
        {
            case 1:
                szColor = "<Color=#2681DC>" + Configures.GetInfo((int)ErrorDefine.RareItemOnTV_lang) + "</Color>";
                break;
            case 2:
                szColor = "<Color=#BA50D6>" + Configures.GetInfo((int)ErrorDefine.EpicItemOnTV_lang) + "</Color>";
                break;
            case 3:
                szColor = "<Color=#FD9537>" + Configures.GetInfo((int)ErrorDefine.LegendItemOnTV_lang) + " </Color>";
                break;
            default:
                szColor = "";
                break;
        }
        _txtQuality.text = szColor;

        _txtName.text = m_Cfg.name;

        // Bonus over the base duration: a real duration of 360 against an effectDuration of 300
        // appends a green plus-sign suffix formatted from 60 seconds. No suffix is shown when
        // there is no bonus.
        float addDuration = AdministratorManager.GetInstance().GetRealTimeDuration(m_Cfg) - m_Cfg.effectDuration;
        string szAdd = "";
        if (addDuration>0)
        {            
            szAdd = "<Color=#00FF7F>(+" + GalsaRelMath.FormatTime((int)addDuration) + ")</Color>";
        }

        _txtDuration.text = Configures.GetInfo((int)ErrorDefine.period_lang) + ": " + GalsaRelMath.FormatTime((int)m_Cfg.effectDuration) +szAdd;

        //技能图标
        _imgSkillIcon.sprite = ResourceManager.s_Instance.GetAminSkillIcon(m_Cfg.effectType);

        //管理者图片
        _imgAvatar.sprite = ResourceManager.s_Instance.GetAdminAvatar(m_Cfg.effectType, m_Cfg.color, false);

        // Button visibility here comes from the worker's own using flag, which does not update
        // m_bUsing.
        UpdateUsingStatus();
        UpdateStatus();
    }

    private void UpdateUsingStatus()
    {
        // A worker in use shows only Cancel; otherwise Sell and Assign show and Cancel is hidden.
        bool bUsing = m_modelWorkerInfo.GetUsing();

        _btnSell.gameObject.SetActive(!bUsing);

        if (bUsing)
        {
            _btnSell.gameObject.SetActive(false);
            _btnAssign.gameObject.SetActive(false);
            _btnCancel.gameObject.SetActive(true);
        }
        else
        {

            _btnSell.gameObject.SetActive(true);
            _btnAssign.gameObject.SetActive(true);
            _btnCancel.gameObject.SetActive(false);
        }
    }

    public void Reset()
    {

    }


    public void SetOperateTitle(string szTitle)
    {
        _txtOperateTitle.text = szTitle;
    }

    /// <summary>
    /// Sets the flag that OnClickButton_UseOrCancel reads and applies the same button layout as
    /// UpdateUsingStatus.
    /// </summary>
    public void SetUsing(bool bUsing)
    {
        m_bUsing = bUsing;

        _btnSell.gameObject.SetActive(!m_bUsing);

        if (m_bUsing)
        {
            _btnSell.gameObject.SetActive(false);
            _btnAssign.gameObject.SetActive(false);
            _btnCancel.gameObject.SetActive(true);
        }else
        {

            _btnSell.gameObject.SetActive(true);
            _btnAssign.gameObject.SetActive(true);
            _btnCancel.gameObject.SetActive(false);
        }
    }

    //! 任命或取消任命
    public void OnClickButton_UseOrCancel()
    {
        // The local m_bUsing, set only by SetUsing, decides between cancelling and using.
        if (m_bUsing)
        {
            DoCancel();
            return;
        }
        DoUse();
    }

    public void OnClickButton_Cancel()
    {
        AdministratorManager.s_Instance.Quit(m_modelWorkerInfo);
        Controllers.stats.Event(14004, StatsActionType.Click, AdministratorManager.GetInstance().GenerateteStatsInfo(m_modelWorkerInfo.GetId()), 0, 0);
    }

    /// <summary>
    /// Selling only opens the confirmation panel; a click event and a page-view event are logged.
    /// </summary>
    public void OnClickButton_Sell()
    {
        ((UIAdminMain)UIManager.s_Instance.GetUI(UIManager.eUIId.admin_main)).ConfirmSellAdminPanel(m_modelWorkerInfo);
        Controllers.stats.Event(14006, StatsActionType.Click, AdministratorManager.GetInstance().GenerateteStatsInfo(m_modelWorkerInfo.GetId()), 0, 0);
        Controllers.stats.Event(14101, StatsActionType.PV, 0, 0, 0);
    }

    void DoUse()
    {
        // Logs the click, starts the use animation with this card, then tells the manager to use
        // the worker.
        Controllers.stats.Event(14003, StatsActionType.Click, AdministratorManager.GetInstance().GenerateteStatsInfo(m_modelWorkerInfo.GetId()), 0, 0);
        ((UIAdminMain)(UIManager.GetInstance().GetUI(UIManager.eUIId.admin_main))).BeginUseAdminAnimation(this);
        AdministratorManager.s_Instance.Use(m_modelWorkerInfo);
    }

    void DoCancel()
    {
        // Cancelling passes the card itself to the manager.
        AdministratorManager.s_Instance.DoCancel(this);
        Controllers.stats.Event(14004, StatsActionType.Click, m_modelWorkerInfo.GetId(), 0, 0);
    }

    public Sprite GetSmallAvatar()
    {
        return m_sprSmallAvatar;
    }

    public Sprite GetAvatar()
    {
        return _imgAvatar.sprite;
    }

    public Button GetButtonAssign()
    {
        return _btnAssign;
    }

    public void SetNewFlagVisible(bool bVisible)
    {
        goNewFlag.SetActive(bVisible);
        if (bVisible)
        {
            // Showing the new flag also starts its scale animation.
            _basescaleNew.BeginScale(false);
        }

    }
}
