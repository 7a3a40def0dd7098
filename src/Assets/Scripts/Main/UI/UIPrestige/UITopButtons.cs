/*
 * Top bar of the main screen. In Start it registers itself with the UI manager under the
 * top-buttons id and caches the prestige panel. Its buttons open the prestige, recharge, settings
 * and cheat screens. MainLoop writes the current FPS into the debug text and refreshes the
 * prestige stars when the current planet changes.
 */
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class UITopButtons : UIBase
{
    //
    // 挂接的游戏物体
    //

    public GameObject _goUfoLocation;       // UFO出现的位置
    public Button _btnPrestige;             // 转世按钮，用于临时响应UI的停靠
    private UIPrestige m_uiPrestigePanel;

    public GameObject _fpsPanel;
    public Text _txtDebugInfo;

    public UIStars _starsPrestige;

    public bool _isShowDebugInfo;
    /// <summary>
    /// -1 matches no planet, so the first MainLoop call always sets the stars.
    /// </summary>
    private int m_nPlanetId = -1;
    void Start()
    {
        m_uiPrestigePanel = UIManager.s_Instance.GetUI(UIManager.eUIId.prestige_panel) as UIPrestige;

        UIManager.GetInstance().SetUI(UIManager.eUIId.top_buttons, this);

        HiddenDebugInfo();
    }


    void Update()
    {

    }

    #region 使用方法
    void HiddenDebugInfo()
    {
        // On Android and iOS the FPS panel follows _isShowDebugInfo; on every other platform, the
        // editor included, it is always shown.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (_isShowDebugInfo)
            {
                _fpsPanel.SetActive(true);
            }
            else
            {
                _fpsPanel.SetActive(false);
            }
        }
        else
        {
            _fpsPanel.SetActive(true);
        }
    }

    public void ShowDebugInfo()
    {
        _fpsPanel.SetActive(true);
    }
    public void MainLoop()
    {
        SetDebugInfo("FPS: " + MainController.GetInstance().GetFps().ToString("f1"));

        int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
        // The stars show the current district's prestige count, but they refresh only when the
        // planet id changes.
        if (m_nPlanetId != nPlanetId)
        {
            _starsPrestige.SetStarLevel(MapManager.GetInstance().GetCurDistrict().GetPrestigeTimes());
        }
        m_nPlanetId = nPlanetId;

    }

    #endregion

    #region 按钮点击的调用
    public void OnClickButton_OpenPrestigePanel()
    {
        m_uiPrestigePanel.OpenPrestigeMainUI(0);

        Controllers.stats.Event(18003, StatsActionType.Click);
    }

    public void OnClickButton_OpenRechargeMain()
    {
        UIShopMallMain.GetInstance().OpenMain(UIShopMainScrollID.Cash, false);
    }

    public void OnClickButton_OpenSettingsMain()
    {
        (UIManager.s_Instance.GetUI(UIManager.eUIId.settings_main) as UISettingsMain).OpenMain();
    }

    public void SetDebugInfo(string szInfo)
    {
        _txtDebugInfo.text = szInfo;
    }

    public void ShowCheatPanel()
    {
        Cheat.s_Instance.OnClick_Open();
    }
    #endregion
    #region GetMethod
    public Button GetButtonPrestige()
    {
        return _btnPrestige;
    }

    public GameObject GetUfoLocation()
    {
        return _goUfoLocation;
    }
    #endregion
}
