/*
 * Drives the bottom button bar. It registers itself with UIManager in Awake so other UIs can look
 * it up from their own Start. Its buttons open the task, big map, shop, item bag and ads panels
 * through UIManager lookups. A task flag is refreshed once in Start and then about once a second
 * in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomButtonsContainer : UIBase 
{
    public Button _btnOpenShoppinMall;
    public Button _btnOpenItemBag;
    public Button _btnOpenTask;
    public Button _btnOpenBigMap;
    public Button _btnOpebAdsMain;
    public Text _txtAdsLeftTime;
    public GameObject _containerPromoteTitle;
    public Text _txtPromote;

    public GameObject _flagTask;
    public Text _txtFlagTaskCotent;

    private float m_fTimeElapse = 0f;

    void Awake()
    {
        // Registering in Awake rather than Start makes the lookup available before any Start
        // method runs.
        UIManager.GetInstance().SetUI(UIManager.eUIId.bottom_buttons_container, this);
    }

    void Start()
    {
        _txtPromote.text = Configures.GetInfo(10072);
        _txtFlagTaskCotent.text = Configures.GetInfo(10108);

        TaskLoop();
    }

    void Update()
    {
        // Same one-second throttle as the big map: any overshoot is discarded when the timer
        // resets to 0.
        m_fTimeElapse += Time.deltaTime;
        if(m_fTimeElapse < 1f)
        {
            return;
        }
        m_fTimeElapse = 0f;

        TaskLoop();
    }

    /// <summary>
    /// Shows the flag if any configured task is not yet received and its count has reached the
    /// task's args value. Example: args 5, count 5, status not Received turns the flag on. The
    /// search stops at the first such task.
    /// </summary>
    private void TaskLoop()
    {
        bool bHaveSthToReceive = false;
        long systemTime = SystemTime.GetInstance().GetTimestamp();

        foreach(var kp in Configures.task)
        {
            TaskInfo task = Models.GetInstance().GetUserInfo().GetTask(kp.Key, SystemTime.GetInstance().GetTimestamp());
            if(task.GetStatus(systemTime) != TaskStatus.Received
            && task.GetCount(systemTime) >= kp.Value.args)
            {
                bHaveSthToReceive = true;
                break;
            }
        }

        this._flagTask.SetActive(bHaveSthToReceive);
    }

    #region Button 事件

    /// <summary>
    /// Logs a stats click and opens UITaskMain through UIManager.
    /// </summary>
    public void OnClickButton_OpenCheatPanel()
    {
        Controllers.stats.Event(26001, StatsActionType.Click);

        UITaskMain uiTaskMain = UIManager.s_Instance.GetUI(UIManager.eUIId.task) as UITaskMain;
        uiTaskMain.OpenTaskMain();
    }

    public void OnClickButton_OpenBigMapMain()
    {
        UIBigMapMain uiBigMapMain = UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
        uiBigMapMain.OpenBigMap();
    }

    public void OnClickButton_OpenShoppinmallMain()
    {
        Controllers.stats.Event(23002, StatsActionType.Click);
        
        UIShopMallMain shopMall = UIManager.s_Instance.GetUI(UIManager.eUIId.shoppinmall_main) as UIShopMallMain;
        shopMall.OpenMain(UIShopMainScrollID.Default);
    }

    public void OnClickButton_OpenItemBagMain()
    {
        Controllers.stats.Event(25001, StatsActionType.Click);
        
        UIItemBagMain itemBag = UIManager.s_Instance.GetUI(UIManager.eUIId.itembag_main) as UIItemBagMain;
        itemBag.OpenItemBagMain();
    }

    public void OnClickButton_OpenAdsMain()
    {
        UIAds uiAds = UIManager.GetInstance().GetUI(UIManager.eUIId.ads_main) as UIAds;
        uiAds.OpenAdsMain();

        Controllers.stats.Event(11001, StatsActionType.Click);  // 广告中心按钮
        Controllers.stats.Event(11103, StatsActionType.PV);
    }

    public void OnClickButton_OpenActivityMain()
    {
        // Only shows a configured message box; no panel is opened.
        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(11004));
    }
    #endregion

    #region GetSet
    public Text GetAdsLeftTimeText()
    {
        return this._txtAdsLeftTime;
    }

    public GameObject GetAdsPromoteTitleContainer()
    {
        return this._containerPromoteTitle;
    }

    public Button GetOpenAdsMainButton()
    {
        return _btnOpebAdsMain;
    }

    public Button GetOpenBigMapButton()
    {
        return this._btnOpenBigMap;
    }
    #endregion

}
