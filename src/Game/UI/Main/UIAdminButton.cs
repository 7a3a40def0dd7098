/*
 * Main-screen admin button that mirrors the administrator in use in the current district. Start
 * registers it with UIManager and subscribes to map and administrator events. Entering a track
 * rebinds the worker through SetInfo, and cast, skill-end and cooldown-end events call
 * UpdateStatus to show the cast button, time text or cooldown mask for the worker's status.
 * Counting events update the time text and mask fill on each tick, interval gains play a coin
 * flight to the central coin, and the district's unlock level gates the open button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdminButton : UIBase {
    public Button _btnOpenAminMain;

    public Button _btnCastSkill;
    public Image _imgUsingAdminAvatar;
    public Image _imgAvatarMask;
    public Text _txtLeftTime;
    public Image _imgSkillIcon;
    public Image _imgColorBg;
    public Text _txtName;               //"管理者"

    /// <summary>
    /// Worker shown on the button, or null when the district has none in use; SetInfo and
    /// UpdateStatus both handle null.
    /// </summary>
    WorkerInfo m_modelWorkerInfo;
    WorkerCfg m_Cfg;
    public GameObject _goLeft;
    public GameObject _goRight;
    public GameObject _goCastingSkillEffect;

    void Start () {
        UIManager.GetInstance().SetUI(UIManager.eUIId.admin_button, this);

        MapManager.GetInstance().eventOnEnterTrack += HandleEvent_OnEnterTrack;
        MapManager.GetInstance().eventOnTrackLevelUp += HandleEvent_OnTrackLevelUp;
        AdministratorManager.GetInstance().eventOnCastSkill += HandleEvent_OnCastSkill;
        AdministratorManager.GetInstance().eventOnSkillEnd += HandleEvent_OnEndSkill;
        AdministratorManager.GetInstance().eventOnColdDownEnd += HandleEvent_OnColdDownEnd;
        AdministratorManager.GetInstance().eventOnCounting += HandleEvent_OnCounting;
        AdministratorManager.GetInstance().eventOnIntervalGain += Handle_EventOnIntervalGain;

        _txtName.text = Configures.GetInfo((int)ErrorDefine.adminTitle_lang);

        // Fills in the button at start only when a current district is present.
        if (MapManager.GetInstance().GetCurDistrict())
        {
            HandleEvent_OnEnterTrack(MapManager.GetInstance().GetCurDistrict().GetId());
        }
    }
    private void HandledelegateOnTrackLevelUp(int nTrackId, int nOldLevel)
    {
    }
    private void Handle_EventOnIntervalGain()
    {
        UIRoot root = UIManager.GetInstance().GetUI(UIManager.eUIId.homepage_main) as UIRoot;
        // The screen positions of the cast button, the dps panel's central coin and the left and
        // right markers become the coin flight's start, end and side points.
        Vector3 from = Camera.main.WorldToScreenPoint(_btnCastSkill.transform.position);
        Vector3 to = Camera.main.WorldToScreenPoint(((UIDpsMain)UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel)).GetCentralCoin().transform.position);
        Vector3 fromLeft = Camera.main.WorldToScreenPoint(_goLeft.transform.position);
        Vector3 fromRight = Camera.main.WorldToScreenPoint(_goRight.transform.position);
        root.PlayCoinFlyAnimation(from,to, fromLeft, fromRight);
    }
    public void HandleEvent_OnEnterTrack(int nTrackId)
    {
        // nTrackId is not used; the worker comes from the current district and may be null.
        WorkerInfo modelWorker = MapManager.GetInstance().GetCurDistrict().GetCurUsingWorker();
        SetInfo(modelWorker);
        
        SetAdminButtonStatus();
    }

    public void HandleEvent_OnTrackLevelUp(int nTrackId, int nOldLevel)
    {
        SetAdminButtonStatus();
    }

    void SetAdminButtonStatus()
    {
        //按钮状态
        string szPath = "Res/BottomButtons/open_admin_button";
        // Below the unlock level, the locked sprite path ending in 3 is loaded; otherwise the
        // plain open_admin_button sprite is loaded.
        if (MapManager.GetInstance().GetCurDistrict().GetLevel() < Configures.sys.adminCommon_unlockLevel)
        {
            szPath = szPath + "3";
        }
        Sprite spr = Resources.Load<Sprite>(szPath);
        _btnOpenAminMain.image.sprite = spr;
    }

    public void HandleEvent_OnCastSkill(WorkerInfo worker)
    {
        UpdateStatus();
        SetCastingSkillEffectVisible(true);
    }

    public void HandleEvent_OnColdDownEnd(WorkerInfo worker)
    {
        UpdateStatus();
    }

    public void HandleEvent_OnEndSkill(WorkerInfo worker)
    {
        UpdateStatus();
        SetCastingSkillEffectVisible(false);
    }

    public void HandleEvent_OnCounting(WorkerInfo worker, double dLeftTime)
    {
        // Counting events carrying a worker that is not in use are ignored.
        if (worker.GetUsing()==false)
        {
            return;
        }

        // A zero or negative time left clears the text and skips the mask and effect updates.
        if (dLeftTime <= 0)
        {
            _txtLeftTime.text = "";
            return;
        }

        // A formatted value of "0" is shown as blank.
        string szTime = GalsaRelMath.FormatTime((int)dLeftTime);
        if (szTime == "0")
        {
            szTime = "";
        }
        _txtLeftTime.text = szTime;

        if (worker.GetStatus() == WorkStatus.Colddown)
        {
            float fPercent = 0;
            // Mask fill is the share of cooldown left: 30 seconds of a 120-second cooldown gives
            // 0.25, floored at zero.
            fPercent = (float)dLeftTime / (float)AdministratorManager.GetInstance().GetRealTimeColddown(m_Cfg);           
            if (fPercent < 0)
            {
                fPercent = 0;
            }
            _imgAvatarMask.fillAmount = fPercent;
        }

        // The casting effect follows the status on every tick, not only on cast and end events.
        SetCastingSkillEffectVisible(worker.GetStatus() == WorkStatus.Casting);

    }
	
	void Update () {
		
	}


    public void SetInfo(WorkerInfo info)
    {
        m_modelWorkerInfo = info;

        if (info != null)
        {
            int nId = m_modelWorkerInfo.GetId();
            // Configures.worker must hold an entry for the worker's id.
            m_Cfg = Configures.worker[nId];

            _imgSkillIcon.sprite = ResourceManager.s_Instance.GetAminSkillIcon(m_Cfg.effectType);
            // The avatar sprite also depends on status, so it reflects the status at the time
            // SetInfo runs.
            _imgUsingAdminAvatar.sprite = ResourceManager.s_Instance.GetMainSceneAdminButtonAvatar(m_Cfg.effectType, m_Cfg.color, m_modelWorkerInfo.GetStatus());
            _imgColorBg.sprite = ResourceManager.s_Instance.GetMainSceneAdminButtonColorBg(m_Cfg.color);

            _imgUsingAdminAvatar.gameObject.SetActive(true);
            _imgUsingAdminAvatar.SetNativeSize();

            _imgColorBg.gameObject.SetActive(true);

            SetCastingSkillEffectVisible(m_modelWorkerInfo.GetStatus() == WorkStatus.Casting);

        }
        else
        {
            _imgUsingAdminAvatar.gameObject.SetActive(false);
            _goCastingSkillEffect.gameObject.SetActive(false);
            _imgColorBg.gameObject.SetActive(false);
            SetCastingSkillEffectVisible(false);
        }


        // Runs in both branches, so the status widgets are hidden when there is no worker.
        UpdateStatus();
    }

    void UpdateStatus()
    {
        //默认是全部都隐藏
        _txtLeftTime.gameObject.SetActive(false);
        _btnCastSkill.gameObject.SetActive(false);
        _imgSkillIcon.gameObject.SetActive(false);
        _imgAvatarMask.gameObject.SetActive(false);

        if (m_modelWorkerInfo==null)
        {
            return;
        }
        // Statuses other than Casting, Colddown and Idle leave all four widgets hidden.
        switch (m_modelWorkerInfo.GetStatus())
        {
            case WorkStatus.Casting:
                {
                    _txtLeftTime.gameObject.SetActive(true);
                }
                break;
            case WorkStatus.Colddown:
                {
                    _txtLeftTime.gameObject.SetActive(true);
                    _imgAvatarMask.gameObject.SetActive(true);
                }
                break;
            case WorkStatus.Idle:
                {
                    _btnCastSkill.gameObject.SetActive(true);
                }
                break;
        }
    }

    public Button GetCastSkillButton()
    {
        return _btnCastSkill;
    }

    public Image GetUsingAdminAvatar()
    {
        return _imgUsingAdminAvatar;
    }

    public Image GetAvatarMask()
    {
        return _imgAvatarMask;
    }

    public Text GetLeftTime()
    {
        return _txtLeftTime;
    }

    public Image GetSkillIcon()
    {
        return _imgSkillIcon;
    }


    public void OnClickButton_CastSkill()
    {
        // Requires a bound worker, since its id is read for the stats event before the skill is
        // cast.
        Controllers.stats.Event(14005, StatsActionType.Click, AdministratorManager.GetInstance().GenerateteStatsInfo(m_modelWorkerInfo.GetId()), 0, 0);
        AdministratorManager.s_Instance.CastSkill(m_modelWorkerInfo);
    }

    public void OnClickButton_OpenAdminMain()
    {
        Controllers.stats.Event(14001, StatsActionType.Click, 0, 0, 0);
        // Below the district's unlock level, a message box naming that level is shown and the
        // admin panel stays closed.
        if (MapManager.GetInstance().GetCurDistrict().GetLevel() < Configures.sys.adminCommon_unlockLevel)
        {
            //弹出提示框
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo((int)ErrorDefine.adminOpenMessage_lang, Configures.sys.adminCommon_unlockLevel), NotificationCenter.eCallBackEventType.none);
            return;
        }
        ((UIAdminMain)UIManager.s_Instance.GetUI(UIManager.eUIId.admin_main)).OpenAdminMainPanel();
    }

    public void SetCastingSkillEffectVisible(bool bVisible)
    {
        _goCastingSkillEffect.gameObject.SetActive(bVisible);
    }

    public Button GetButtonOpenAdminMain()
    {
        return this._btnOpenAminMain;
    }

    public Button GetButtonCastSkill()
    {
        return this._btnCastSkill;
    }
}
