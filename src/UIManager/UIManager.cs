/*
 * Builds and owns the game's resident UI panels: in Awake it instantiates each panel prefab from
 * Resources, places it, registers it by eUIId and mostly sets its starting visibility. The main
 * page is created first with root 1, which supplies the container that later root-0 panels are
 * parented under, so creation order matters. Ids above POP_WINDOW_THRESHOLD count as pop windows,
 * which CloseAllPopupWindows hides and which callers report through a separate visible list
 * queried by IsPopWindowShowing. Once per second Update drives MainLoop on the cached panels,
 * looking some of them up lazily by id. It also relays money-change and flying-coin events and
 * offers small layout helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Ids strictly above this count as pop windows: offline_profit (101) qualifies, while
    /// scene_main (10) and the value 100 itself do not.
    /// </summary>
    public const int POP_WINDOW_THRESHOLD = 100;

    public enum eUIId
    {
        none = 0,

        bottom_buttons_container = 1,
        open_ads_button = 2,
        cpos_container = 3,
        admin_button = 4,
        recommend_buy_button = 5,
        open_factory_button = 6,
        dps_panel = 7,
        top_buttons = 8,
        general_money_counters = 9,
        scene_main = 10,
        
        homepage_main = 11,
        homepage_main_low = 12,
        buff_main = 13,
        ufo = 14,
        ui_effect_main = 15,

        offline_profit = 101,
        tangeche_main = 102,
        shoppinmall_main = 103,
        itembag_main = 104,
        activity_main = 105,
        bigmap_main = 106,
        ads_main = 107,
        admin_main = 108,
        recharge_main = 109,
        shop_science_main = 110,
        tracks_manager = 111,
        prestige_panel = 112,
        science_tree_main = 113,
        science_tree_subpanel_upgrade = 114,
        adventure_main = 115,
        loading_main = 116,
        unlock_new_level = 117,

        ufo_main = 118,

        task = 119,
        common_reward = 120,
        random_level_up_main = 121,
       
        exit_game = 123,

        fresh_guide_main = 124,
        get_free_auto_main = 125,
        settings_main = 126,
        dialog_main = 127,

        shop_sub_main = 129,
        shop_confirm = 130,
        common_confirm = 135,
        unlock_main = 136,


        buff_detail_main = 137,
        juhua_main = 138,
    }

    public UIRoot _uiRoot;
    public UITopButtons _uiTop;
    public UITanGeCheMain _uiTanGeCheMain;
    public UIAdminMain _uiAdminMain;
    public UIItemBagMain _uiItemBagMain;
    public UISceneMain _uiSceneMain;
    public UIAds _uiAds;
    public UIAdventureMain _uiAdventureMain;
    public UIRecommendButton _uiRecommend;
    public UIUnlockNewLevel _uiNewLevel;
    public UIBuffMain _uiBuffMain;
    public UIDpsMain _uiDps;
    public UICPosButtonsContainer _uiCPosContainer;
    public UITaskMain _uiTaskMain;
    public UIExitGame _uiExitGame;

    /// <summary>
    /// Holds one panel per id; SetUI overwrites an existing entry, so creating the same id twice
    /// keeps only the newer panel in the lookup.
    /// </summary>
    Dictionary<eUIId, UIBase > m_dicUIs = new Dictionary<eUIId, UIBase >();
    public static UIManager s_Instance;

    public GameObject _uiContainer;
    public GameObject _goStart;
    public GameObject _goStart_Admin;
    public GameObject _goEnd;
    public GameObject _goMiddleLeft;
    public GameObject _goMiddleRight;
    /// <summary>
    /// Shared scratch vectors for CreateUI and the GameObject SetParent overload; SetParent stores
    /// the child's local position here while reparenting.
    /// </summary>
    static Vector3 vecTempPos;
    static Vector3 vecTempScale;
    public GameObject _uiTestKnob;

    public GameObject _uiTopButtons;
    public GameObject _uiBottomButtons;
    public GameObject _uiDPS;
    public GameObject _uiCPosButtons;
    public GameObject _uiGainAndCollect;
    public GameObject _uiAdventureAndScience;
    public GameObject _uiSubContainerForBigMap;
    public GameObject _uiSubContainerForBigMap_Content;
    public Canvas _canvasMain;
    public GameObject _UI;
    public CanvasScaler _canvasScaler;

    //为了兼容Xx及其Max，在刘海处加一片遮罩显示，具体UI控件都往下挪动了
    public GameObject[] m_arySomeCtrlsDueToXingKong;
    public CFrameAnimationEffect _goEffectClick;    //点击效果
    /// <summary>
    /// Used as a set: the value is always 1 and only key presence matters.
    /// </summary>
    Dictionary<eUIId, int> m_dicCurVisiblePopWindow = new Dictionary<eUIId, int>();


    //根据分辨率自动调整一些控件的Pos
    public Vector2[] m_aryUICtrlPos_1920_1080;
    public Vector2[] m_aryUICtrlPos_2436_1125;
    public GameObject[] m_aryUICtrl;
    public Vector2 [] m_aryResolution;
    // parent onFlyingCoinEnd event
    public delegate void delegateOnFlyingCoinEnd();
    // parent onFlyingCoinEnd event
    public event delegateOnFlyingCoinEnd eventOnFlyingCoinEnd;

    public delegate void delegateOnUILoadCompleted();
    /// <summary>
    /// Signature of the money-change event raised by TriggerEventMoneyChanged.
    /// </summary>
    public delegate void delegateOnMOneyChanged(double dValue, DataManager.eCostType type, int nSubType);
    public event delegateOnMOneyChanged eventOnMOneyChanged;

    /// <summary>
    /// Starts above 1 so the very first Update already passes the one-second check and refreshes
    /// all panels at once.
    /// </summary>
    float m_fTimeElapse = 100;
    /// <summary>
    /// Returns true when every registered panel reports IsLoaded, and also when nothing is
    /// registered yet.
    /// </summary>
    bool IsUILoadCompledted()
    {
        foreach (KeyValuePair<eUIId, UIBase> item in m_dicUIs)
        {
            if (!item.Value.IsLoaded())
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// The homepage must come first: its root-1 creation sets _uiContainer, which every later
    /// root-0 CreateUI call uses as parent. The low-spec main page and the loading screen use root
    /// 2, so they are not reparented.
    /// </summary>
    void InitResidentialUIs()
    {
        // 主UI.
        CreateUI(eUIId.homepage_main,1);
        _uiRoot = GetUI(eUIId.homepage_main) as UIRoot;
        _uiRoot.name = "UI(Activity)";
        // 低配主UI.
        CreateUI(eUIId.homepage_main_low, 2);
        UIRoot_Low uiLow = GetUI(eUIId.homepage_main_low) as UIRoot_Low;
        uiLow.name = "UI_LOW(Activity)";

        //离线收益
        CreateUI(eUIId.offline_profit);
        UIOfflineProfit uiOfflineProfit = GetUI(eUIId.offline_profit) as UIOfflineProfit;
        uiOfflineProfit.SetVisible( false );

        //场景展示
        CreateUI(eUIId.scene_main);
        _uiSceneMain = GetUI(eUIId.scene_main) as UISceneMain;
        _uiSceneMain.SetVisible(true);

        //糖果车
        CreateUI(eUIId.tangeche_main);
        _uiTanGeCheMain = GetUI(eUIId.tangeche_main) as UITanGeCheMain;
        _uiTanGeCheMain.SetVisible(false);

        //商城
        CreateUI(eUIId.shoppinmall_main );
        UIShopMallMain uiShoppingMall = GetUI(eUIId.shoppinmall_main)  as UIShopMallMain;
        uiShoppingMall.SetVisible( false );

        //道具背包
        CreateUI(eUIId.itembag_main);
        _uiItemBagMain = GetUI(eUIId.itembag_main) as UIItemBagMain;
        _uiItemBagMain.SetVisible(false);
        
        CreateUI(eUIId.exit_game);
        _uiExitGame = GetUI(eUIId.exit_game) as UIExitGame;
        _uiExitGame.SetVisible(false, true); // only its UI: its Update polls Escape

        //管理员面板
        CreateUI(eUIId.admin_main);
        _uiAdminMain = GetUI(eUIId.admin_main) as UIAdminMain;
        _uiAdminMain.SetVisible(false, true); // only its UI: its Start finds the admin button before the first open

        //轨道管理
        CreateUI(eUIId.tracks_manager);
        UITracksManager uiTracksMg = GetUI(eUIId.tracks_manager) as UITracksManager;
        uiTracksMg.SetVisible(false);

        //科技树
        CreateUI(eUIId.science_tree_main);
        UIScienceTreeMain uiSceTreeMain = GetUI(eUIId.science_tree_main) as UIScienceTreeMain;
        uiSceTreeMain.SetVisible(false);
       
        //阶段突破
        CreateUI(eUIId.adventure_main);
        _uiAdventureMain = GetUI(eUIId.adventure_main) as UIAdventureMain;
        _uiAdventureMain.SetVisible(false, true); // only its UI: its Start reads its model before the first open
         
        //BigMap大地图
        CreateUI(eUIId.bigmap_main);
        UIBigMapMain uiBigMap = GetUI(eUIId.bigmap_main) as UIBigMapMain;
        uiBigMap.SetVisible(false, true); // only its UI, as CloseBigMap: its Start maps the planets before the first open

        //科技转生
        CreateUI(eUIId.prestige_panel);
        UIPrestige uiPrestige = GetUI(eUIId.prestige_panel) as UIPrestige;
        uiPrestige.SetVisible(false);
         
        // 通用金钱面板
        CreateUI(eUIId.general_money_counters);
        UIGeneralMoneyCounters_Main uiGeneralMoneyCounters_Main = GetUI(eUIId.general_money_counters) as UIGeneralMoneyCounters_Main;
        uiGeneralMoneyCounters_Main.SetVisible(false);

        // 广告面板
        CreateUI(eUIId.ads_main);
        _uiAds = GetUI(eUIId.ads_main) as UIAds;
        _uiAds.SetVisible(false);

        // Loading界面
        CreateUI(eUIId.loading_main, 2);
        UILoading uiLoading = GetUI(eUIId.loading_main) as UILoading;
        uiLoading.name = "UILoading";
        uiLoading.SetAsLastSibling();
        uiLoading.SetVisible(false, false);

        // 解锁工人界面
        CreateUI(eUIId.unlock_new_level);
        _uiNewLevel = GetUI(eUIId.unlock_new_level) as UIUnlockNewLevel;
        _uiNewLevel.SetVisible(false, true);
          
        // UFO音效图标界面
        CreateUI(eUIId.ufo_main );
        UIUfoMain uiUfoMain = GetUI(eUIId.ufo_main )  as UIUfoMain;
        uiUfoMain.SetVisible( false );

        // 任务界面
        CreateUI(eUIId.task);
        _uiTaskMain = GetUI(eUIId.task) as UITaskMain;
        _uiTaskMain.SetVisible(false);

        // 奖励界面
        CreateUI(eUIId.common_reward);
        UICommonReward uiCommonReward = GetUI(eUIId.common_reward) as UICommonReward;
        uiCommonReward.SetVisible(false);

        // 奖励界面
        CreateUI(eUIId.random_level_up_main);
        UIRandomLevelUpMain uiRandomLevelUp = GetUI(eUIId.random_level_up_main) as UIRandomLevelUpMain;
        uiRandomLevelUp.SetVisible(false);

        // 动效界面
        CreateUI(eUIId.ui_effect_main);
        UIEffectMain uiEffectMain = GetUI(eUIId.ui_effect_main) as UIEffectMain;
        uiEffectMain.SetVisible(false);

        // 新手引导
        CreateUI(eUIId.fresh_guide_main);

        // 免费领取自动点击界面
        CreateUI(eUIId.get_free_auto_main);
        UIGetFreeAutoMain uiAutoFree = GetUI(eUIId.get_free_auto_main) as UIGetFreeAutoMain;
        uiAutoFree.SetVisible(false);

        {
            // 对话框
            CreateUI(eUIId.dialog_main);
            UIDialogMain uiDialogMain = GetUI(eUIId.dialog_main) as UIDialogMain;
            uiDialogMain.SetVisible(false);
        }

        {
            CreateUI(eUIId.settings_main);
            UISettingsMain uiMain = GetUI(eUIId.settings_main) as UISettingsMain;
            uiMain.SetVisible(false);
        }


        {
            CreateUI(eUIId.common_confirm);
            UICommonConfirm uiMain = GetUI(eUIId.common_confirm) as UICommonConfirm;
            uiMain.SetVisible(false, true); // only its UI: its Start lists the groups before the first open
        }

        {
            CreateUI(eUIId.shop_confirm);
            UIShopConfirm uiMain = GetUI(eUIId.shop_confirm) as UIShopConfirm;
            uiMain.SetVisible(false);
        }
        {
            CreateUI(eUIId.shop_sub_main);
            UIShopMallSubMain uiMain = GetUI(eUIId.shop_sub_main) as UIShopMallSubMain;
            uiMain.SetVisible(false);
        }
        {
            CreateUI(eUIId.unlock_main);
            UIUnlockMain uiMain = GetUI( eUIId.unlock_main ) as UIUnlockMain;
            uiMain.SetVisible( false );

        }

        {
            CreateUI(eUIId.juhua_main);
            UIJuHuaMain uiMain = GetUI(eUIId.juhua_main) as UIJuHuaMain;
            // This panel is hidden through its own Close method rather than SetVisible.
            uiMain.Close();

        }
    }

    /// <summary>
    /// Builds a Resources path under Prefabs/UIPrefab/. Ids without a case, such as none, buff_main
    /// or recharge_main, return only the folder prefix, so they must not be passed to CreateUI.
    /// </summary>
    public string GetUiPrefabNameById(eUIId id)
    {
        string szPath = "Prefabs/UIPrefab/";
        switch (id)
        {
            case eUIId.offline_profit:
                szPath = szPath + "UI_OfflineProfit_Main";
                break;
            case eUIId.bottom_buttons_container:
                szPath = szPath + "UI_Bottom";
                break;
            case eUIId.cpos_container:
                szPath = szPath + "UI_CPos_Buttons_Container";
                break;
            case eUIId.dps_panel:
                szPath = szPath + "UI_DPS_Panel";
                break;
            case eUIId.tangeche_main:
                szPath = szPath + "UI_TanGeChe_Main";
                break;
            case eUIId.shoppinmall_main:
                szPath = szPath + "UI_ShoppinMall_Main";
                break;
            case eUIId.itembag_main:
                szPath = szPath + "UI_ItemBag_Main";
                break;
            case eUIId.ads_main:
                szPath = szPath + "UI_Ads_Main";
                break;
            case eUIId.admin_main:
                szPath = szPath + "UI_Admin_Main";
                break;
            case eUIId.bigmap_main:
                szPath = szPath + "UI_BigMap_Main";
                break;
            case eUIId.tracks_manager:
                szPath = szPath + "UI_TrackManage_Main";
                break;
            case eUIId.top_buttons:
                szPath = szPath + "UI_Top";
                break;
            case eUIId.prestige_panel:
                szPath = szPath + "UI_Prestige";
                break;
            case eUIId.science_tree_main:
                szPath = szPath + "UI_ScienceTree_Main";
                break;
            case eUIId.science_tree_subpanel_upgrade:
                szPath = szPath + "UI_ScientTreeSubPanel_Upgrade";
                break;
            case eUIId.adventure_main:
                szPath = szPath + "UI_Adventure_Main";
                break;
            case eUIId.general_money_counters:
                szPath = szPath + "UI_GeneralMoney";
                break;
            case eUIId.homepage_main:
                szPath = szPath + "UI_Main";
                break;
            case eUIId.homepage_main_low:
                szPath = szPath + "UI_Main_Low";
                break;
            case eUIId.scene_main:
                szPath = szPath + "UI_Scene_Main";
                break;
            case eUIId.loading_main:
                szPath = szPath + "UI_Loading";
                break;
            case eUIId.unlock_new_level:
                szPath = szPath + "UI_NewLevel";
                break;
            case eUIId.ufo_main:
                szPath = szPath + "UI_UFO_Main";
                break;
            case eUIId.task:
                szPath = szPath + "UI_Task_Main";
                break;
            case eUIId.common_reward:
                szPath = szPath + "UI_CommonReward_Main";
                break;
            case eUIId.random_level_up_main:
                szPath = szPath + "UI_RandomLevelUp_Main";
                break;
            case eUIId.ui_effect_main:
                szPath = szPath + "UI_Effect_Main";
                break;
            case eUIId.exit_game:
                szPath = szPath + "UI_ExitGame";
                break;

            case eUIId.fresh_guide_main:
                szPath = szPath + "UI_FreshGuide_Main";
                break;
            case eUIId.settings_main:
                szPath = szPath + "UI_Setting_Main";
                break;
            case eUIId.get_free_auto_main:
                szPath = szPath + "UI_GetFreeAuto_Main";
                break;
            case eUIId.dialog_main:
                szPath = szPath + "UI_Dialog_Main";
                break;
            case eUIId.shop_confirm:
                szPath = szPath + "UI_Shop_Confirm";
                break;
            case eUIId.shop_sub_main:
                szPath = szPath + "UI_ShoppinMall_SubMain";
                break;
            case eUIId.common_confirm:
                szPath = szPath + "UI_Common_Confirm";
                break;
            case eUIId.unlock_main:
                szPath = szPath + "UI_Unlock_Main";
                break;

            case eUIId.buff_detail_main:
                szPath = szPath + "UI_BuffDetails_Main";
                break;

            case eUIId.juhua_main:
                szPath = szPath + "UI_JuHua_Main";
                break;
        }

        return szPath;
    }

    /// <summary>
    /// nRoot 1 marks the main page, 0 a panel placed under the current _uiContainer, and any other
    /// value (2 here) leaves the new object where Instantiate put it. Every panel then gets unit
    /// local scale and zero local position and is registered under id.
    /// </summary>
    public UIBase CreateUI(eUIId id, int nRoot = 0)
    {
        UIBase bBack = null;
        string szPath = GetUiPrefabNameById(id);

        // Resources.Load returns null for a path with no prefab, and Instantiate throws on null,
        // so the id must map to an existing prefab.
        GameObject goObject = GameObject.Instantiate( Resources.Load( szPath, typeof( GameObject )) ) as GameObject ;
        
        if(nRoot == 1)  //主界面
        {
            UIRoot uiRoot = goObject.GetComponent<UIRoot>();
            // Later root-0 panels attach to this container, so creating another main page
            // redirects every panel created after it.
            _uiContainer = uiRoot.GetContainerUI();
        }
        else if (nRoot == 0)
        {
            UIManager.GetInstance().SetParent(goObject, _uiContainer);
        }

        vecTempScale.x = 1;
        vecTempScale.y = 1;
        vecTempScale.z = 1;
        // Unit scale and zero local position are applied for every root value, so the main page
        // also ends at its local origin.
        goObject.transform.localScale = vecTempScale;
        vecTempPos.x = 0;
        vecTempPos.y = 0;
        vecTempPos.z = 0;
        goObject.transform.localPosition = vecTempPos;

        // This component is what SetUI registers and calls SetId on, so the prefab root needs a
        // UIBase.
        bBack = goObject.GetComponent<UIBase>();
       
        UIManager.GetInstance().SetUI(id, bBack);
        return bBack;
    }

    public UIBase GetUI(eUIId id)
    {
        UIBase uiBack = null;
        // A missing id leaves uiBack null, so callers get null rather than an exception.
        m_dicUIs.TryGetValue(id, out uiBack);

        return uiBack;
    }

    public void SetUI(eUIId id, UIBase ui)
    {
        // Indexer assignment adds a new id or replaces the existing panel.
        m_dicUIs[id] = ui;
        ui.SetId(id);
    }

    public void AddToCurVisiblePopWindowList(eUIId eId )
    {
        // Adding an id that is already present just rewrites the same entry.
        m_dicCurVisiblePopWindow[eId] = 1;
    }

    public void RemoveFromCurVisiblePopWindowList(eUIId eId)
    {
        // Removing an id that isn't listed is a no-op.
        if( false == m_dicCurVisiblePopWindow.ContainsKey( eId ))
        {
            return;
        }
        m_dicCurVisiblePopWindow.Remove( eId );
    }

    public bool IsInExclusiveList(List<eUIId>  lstPopWindowExclude, eUIId eId )
    {
        // A null or empty list excludes nothing.
        if(null == lstPopWindowExclude || lstPopWindowExclude.Count == 0 )
        {
            return false;
        }
        for(int i = 0; i < lstPopWindowExclude.Count; ++i)
        {
            if(eId == lstPopWindowExclude[i])
            {
                return true;
            }
        }
        return false;
    }

    public bool IsPopWindowShowing(List<eUIId>  lstPopWindowExclude = null)
    {
        // Returns true at the first listed window that isn't excluded. For example, with task and
        // shop_confirm listed and only task excluded, shop_confirm makes the result true;
        // excluding both gives false.
        foreach(KeyValuePair<eUIId, int> kvp in m_dicCurVisiblePopWindow)
        {
            if(true == IsInExclusiveList(lstPopWindowExclude, kvp.Key ))
            {
                continue;
            }
            return true;
        }
        return false;
    }

    public bool IsPopWindow(eUIId eId )
    {
        return (int)eId > POP_WINDOW_THRESHOLD;
    }

    public void SetParent(GameObject the_child, GameObject the_parent)
    {
        // Transform.SetParent keeps world position by default, which changes the child's local
        // position under the new parent; saving and reapplying it, together with unit scale, keeps
        // the prefab's local layout.
        vecTempPos = the_child.transform.localPosition;
        the_child.transform.SetParent(the_parent.transform);
        vecTempScale.x = 1;
        vecTempScale.y = 1;
        vecTempScale.z = 1;
        the_child.transform.localScale = vecTempScale;
        the_child.transform.localPosition = vecTempPos;
    }

    private void Awake()
    {
        // Assigned before building panels because CreateUI reaches this object through
        // GetInstance.
        s_Instance = this;
        InitResidentialUIs();
    }

    public static UIManager GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    void Start()
    {
        CheckIPhoneX();
    }
    
    // Update is called once per frame
    void Update()
    {
        One_Sec_Loop();
    }

    void One_Sec_Loop()
    {
        // Accumulates frame time and runs the refresh once a second has passed. The reset to zero
        // drops any excess, so 1.02 s becomes 0 rather than 0.02, and ticks run slightly longer
        // than a second.
        m_fTimeElapse += Time.deltaTime;
        if (m_fTimeElapse < 1 )
        {
            return;
        }
        m_fTimeElapse = 0;
        
        //UI刷新在这里统一监控着,是不是更方便？
        if (_uiRoot)
        {
            // Unity's object truth test is false for both null and destroyed panels, so a
            // destroyed panel is skipped instead of called.
            _uiRoot.MainLoop();
        }

        // Panels not created in InitResidentialUIs are fetched from the registry on a tick where
        // the field is null, and are only refreshed from the next tick on; GetUI keeps returning
        // null until that id is registered.
        if (null == _uiTop )
        {
            _uiTop = GetUI(eUIId.top_buttons) as UITopButtons;
        }
        else
        {
            _uiTop.MainLoop();
        }

        if (_uiTanGeCheMain)
        {
            _uiTanGeCheMain.MainLoop();
        }
        if (_uiAdminMain)
        {
            _uiAdminMain.MainLoop();
        }
        if (_uiItemBagMain)
        {
            _uiItemBagMain.MainLoop();
        }

        if (_uiAds)
        {
            _uiAds.MainLoop();
        }
        if (_uiAdventureMain)
        {
            _uiAdventureMain.MainLoop();
        }
        // Same lazy lookup as the top buttons, with the branches in the other order.
        if (_uiRecommend)
        {
            _uiRecommend.MainLoop();
        }
        else
        {
            _uiRecommend = GetUI(eUIId.recommend_buy_button) as UIRecommendButton;
        }

        if (_uiNewLevel)
        {
            _uiNewLevel.MainLoop();
        }

        if (_uiBuffMain)
        {
            _uiBuffMain.MainLoop();
        }
        else
        {
            _uiBuffMain = GetUI(eUIId.buff_main) as UIBuffMain;
        }

        if (_uiDps)
        {
            _uiDps.MainLoop();
        }
        else
        {
            _uiDps = GetUI(eUIId.dps_panel) as UIDpsMain;
        }
        if (_uiCPosContainer)
        {
            _uiCPosContainer.MainLoop();
        }
        else
        {
             _uiCPosContainer = GetUI(eUIId.cpos_container) as UICPosButtonsContainer;
        }
    }

    // 检测是否是刘海屏
    public bool CheckIPhoneX()
    {
        bool result = false;
        string deviceModel = SystemInfo.deviceModel;

        return result;
    }

    public static void UpdateDropdownView(Dropdown dropdownItem,  List<string> showNames )
    {
    }

    public static bool IsPointerOverUI()
    {
        //创建一个点击事件
        //以点击位置为基准，向点击位置发射一条射线，获取该射线上的所有UI元素，并保存在一个列表中
        //判断列表是否为空，如果不为空，说明我们点击的位置有UI元素
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        // Press and current positions are both set to the mouse, so RaycastAll hits whatever UI
        // lies under the cursor through every raycaster the EventSystem knows; any hit counts as
        // being over UI.
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;
    }

    //设置的都是一些后添加的挡板.具体规则具体对待
    public void SetSomeUiVisibleDueToStarSky(bool bVisible)
    {
        // Null slots in the array are skipped.
        for (int i = 0; i < m_arySomeCtrlsDueToXingKong.Length;++i)
        {
            if(m_arySomeCtrlsDueToXingKong[i]!=null)
            {
                m_arySomeCtrlsDueToXingKong[i].SetActive(bVisible);
            }
        }
    }

    public void OnTapTap()
    {
        if(Input.GetMouseButtonDown( 0 ))
        {

        }
        if(Input.GetMouseButtonUp( 0 ))
        {

        }
    }

    public void ShowClickEffect()
    {
        Vector2 pos= Vector2.one;
        // Converts the mouse's screen point into the canvas rect's local space using the canvas
        // camera, then places the click effect there and plays it.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasMain.transform as RectTransform, Input.mousePosition, _canvasMain.worldCamera, out pos);
        _goEffectClick.transform.localPosition = pos;
        _goEffectClick.gameObject.SetActive(true);
        _goEffectClick.BeginPlay(false);
    }

    public void SetUiVisible(bool bVisible)
    {
        _UI.SetActive(bVisible);
    }

    public void OnOpenUI()
    {
        // Opening a UI clears TanGeChe's recommend count.
        TanGeChe.s_Instance.s_nRecommendCount = 0;
    }

    //fly coin end triggered
    public void OnFlyingCoinEnd()
    {
        // An event with no subscribers is null, hence the check before invoking.
        if(eventOnFlyingCoinEnd!=null)
        {
            eventOnFlyingCoinEnd();
        }
    }
    public void SetImagePreferSize(Image img)
    {
        // Only x and y are used, since the Vector3 converts to Vector2 when assigned. sizeDelta
        // equals the rect size only when the anchors coincide.
        Vector3 vec = Vector3.zero;
        vec.x = img.preferredWidth;
        vec.y = img.preferredHeight;
        
        img.gameObject.GetComponent<RectTransform>().sizeDelta = vec;

    }

    public void SetParent(Transform child, Transform parent)
    {
        child.SetParent(parent);
        // Unlike the GameObject overload, this resets local position to zero instead of keeping
        // it.
        Vector3 vec = Vector3.zero;
        child.transform.localPosition = vec;
        vec.x = vec.y = vec.z = 1;
        child.transform.localScale = vec;
    }
    public void TriggerEventMoneyChanged(double dValue,DataManager.eCostType eType ,int nSubType = 0 )
    {
        if(eventOnMOneyChanged !=null)
        {
            eventOnMOneyChanged(dValue, eType , nSubType);
        }
    }
    
    public bool IsTouched()
    {
        // True only in the frame the primary button goes down, not while it is held.
        return Input.GetMouseButtonDown(0);
    }

    //关闭所有界面窗口,只有UIRoot是没有被关闭的
    public void CloseAllPopupWindows(Dictionary<eUIId, int> dicExcept = null)
    {
        // With no exceptions given, only fresh_guide_main is spared. A caller passing its own
        // non-empty dictionary replaces that default, so fresh_guide_main closes unless it is
        // listed too.
        if ( null == dicExcept || dicExcept.Count == 0)
        {
            dicExcept = new Dictionary<eUIId, int>();
            dicExcept[eUIId.fresh_guide_main] = 1;    //为了不关闭这个窗口，防止下面关闭等级随机转盘等级后，就屏蔽了新手引导按钮点击
        }

        //主界面popwindow， 比如场景科技糖果车这种是不关闭的.
        //我们现在一点击UIRoot界面中的按钮， 就会关闭所有popwindow
        foreach (KeyValuePair<eUIId, UIBase> kvp in m_dicUIs)
        {
            // Resident panels, with ids up to 100, are never closed here.
            if(false == IsPopWindow(kvp.Key))
            {
                continue;
            }

            int nTemp = 0;
            // Only presence of the key matters; the stored value is ignored.
            if( true == dicExcept.TryGetValue(kvp.Key, out nTemp) )
            {
                continue;
            }
            // Hides every registered pop window outside the exceptions, whether or not it is in
            // the visible list; that list itself isn't edited here.
            kvp.Value.SetVisible( false );
        }

    }

      

    public void SetImageColorAlpha(Image image,float a = .6f)
    {
        Color c = image.color;
        // Only the alpha changes; the default is 0.6.
        c.a = a;
        image.color = c;
    }
    public void SetTextColorAlpha(Text  text, float outlineAlpha = .3f, float shadowAlpha = .3f)
    {
        // GetComponents<Shadow> also returns Outline components because Outline derives from
        // Shadow. The exact type name then picks which alpha applies, and any other Shadow
        // subclass keeps its alpha.
        Shadow [] arys =  text.transform.GetComponents<Shadow>();

        for (int i = 0; i < arys.Length; ++i)
        {
            Color c = arys[i].effectColor;
            switch ( arys[i].GetType().Name)
            {
                case "Shadow":
                    c.a = shadowAlpha;
                    break;
                case "Outline":
                    c.a = outlineAlpha;
                    break;
            }
            arys[i].effectColor = c;
        }
        
    }
}
