/*
 * Shows the recommended automobile's price, avatar and coin icon on a buy button. Start subscribes
 * to the enter-planet and recommend-info events and registers this button in UIManager. MainLoop,
 * also run on click, enables or greys the button by affordability, swaps the coin icon when the
 * planet changes, and asks TanGeChe for a recommendation until one has arrived. m_info holds the
 * last automobile info written by either the event handler or CheckIfCanBuy, and GetInfo copies it
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRecommendButton : UIBase
{
    public Text _txtPrice;
    public Image _imgAutoAvatar;
    public Image _imgCoinIcon;
    /// <summary>
    /// Last preferred width of the price text; the layout refresh runs only when this changes.
    /// </summary>
    int _txtPriceWidth = 100;
    public Text _txtRecommnend;
    public Button _btnRecommendBuyAuto;
    public GameObject _objGroupPrice;

    public Image _imgButtonBg;
    /// <summary>
    /// Written by HandleEvent_OnRecommendInfo for the recommended level and overwritten by
    /// CheckIfCanBuy for the selected level, so it holds whichever ran last.
    /// </summary>
    TanGeChe.sTanGeCheAutomobileInfo m_info;


    /// <summary>
    /// -1 means no planet or level seen yet; in particular, m_nLevel staying -1 keeps MainLoop
    /// requesting SmartRecommend.
    /// </summary>
    private int m_nPlanetId = -1;
    private int m_nLevel = -1;

    // Use this for initialization
    void Start()
    {
        MapManager.s_Instance.eventOnEnterPlanet += HandleEvent_OnEnterPlanets;
        TanGeChe.s_Instance.eventOnRecommendInfo += HandleEvent_OnRecommendInfo;

        UIManager.GetInstance().SetUI(UIManager.eUIId.recommend_buy_button, this);

        this._txtRecommnend.text = Configures.GetInfo(10076);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Forces a canvas update, then toggles the price group off and on so its components are
    /// re-enabled and its layout is rebuilt around the new text.
    /// </summary>
    private void RefreshContentSize()
    {
        Canvas.ForceUpdateCanvases();

        this._objGroupPrice.SetActive(false);
        this._objGroupPrice.SetActive(true);
    }

    public void SetPrice(string szPrice)
    {
        this._txtPrice.text = szPrice;

        this.RefreshContentSize();
    }

    public void SetAutoAvatar(Sprite sprAvatar)
    {
        this._imgAutoAvatar.sprite = sprAvatar;
    }

    public void SetCoinIcon(Sprite sprCoinIcon)
    {
        this._imgCoinIcon.sprite = sprCoinIcon;
    }

    public Button GetButtonRecommendBuy()
    {
        return this._btnRecommendBuyAuto;
    }

    public void HandleEvent_OnRecommendInfo(int nLevel)
    {
        TanGeChe.s_Instance.GetAutomobileInfoByLevel(nLevel, ref m_info);
        this._txtPrice.text = GalsaRelMath.GetFormatMoney(m_info.dPrice, true);

        this._imgAutoAvatar.sprite = ResourceManager.s_Instance.GetAutomobileSprite(
            m_info.nTrackId, m_info.nAutomobileId, 0);

        // Refreshes only on a width change; for example, going from 100 to 132 pixels triggers it,
        // while a new price of the same width does not.
        if (this._txtPriceWidth != (int)this._txtPrice.preferredWidth)
        {
            this._txtPriceWidth = (int)this._txtPrice.preferredWidth;
            this.RefreshContentSize();
        }

        m_nLevel = nLevel;
    }

    public void HandleEvent_OnEnterPlanets(int nPlanetId)
    {
        // The sprite is reloaded only when the planet actually changes.
        if (m_nPlanetId != nPlanetId)
        {
            this._imgCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nPlanetId);
        }

        m_nPlanetId = nPlanetId;
    }

    /// <summary>
    /// Clicking only runs the same refresh as MainLoop.
    /// </summary>
    public void OnClickButton_DoRecommend()
    {
        this.MainLoop();
    }

    public void GetInfo(ref TanGeChe.sTanGeCheAutomobileInfo info)
    {
        info = m_info;
    }

    public void MainLoop()
    {
        // Affordability is checked first, using the currently selected level, before the icon and
        // recommendation updates.
        this.CheckIfCanBuy();

        // update coin
        int nCurPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
        if (m_nPlanetId != nCurPlanetId)
        {
            this._imgCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nCurPlanetId);
        }
        m_nPlanetId = nCurPlanetId;

        // update smart level
        if (m_nLevel == -1)
        {
            // Repeated on every MainLoop until HandleEvent_OnRecommendInfo sets m_nLevel.
            TanGeChe.GetInstance().SmartRecommend();
        }
    }

    void CheckIfCanBuy()
    {
        double dCoinOwn = AccountSystem.GetInstance().GetCoin(MapManager.GetInstance().GetCurPlanet().GetId());
        int nLevel = TanGeChe.GetInstance().GetCurSelecetedLevel();

        TanGeChe.s_Instance.GetAutomobileInfoByLevel(nLevel, ref m_info);

        double dNeedCoin = m_info.dPrice;

        // Strictly less, so holding exactly the price enables the button.
        if (dCoinOwn < dNeedCoin)
        {
            this._imgButtonBg.sprite = ResourceManager.GetInstance().m_sprButtonGray;
            this._btnRecommendBuyAuto.enabled = false;
        }
        else
        {
            this._imgButtonBg.sprite = ResourceManager.GetInstance().m_sprButtonCash;
            this._btnRecommendBuyAuto.enabled = true;
        }
    }

    /// <summary>
    /// Shows the state by background alpha, 1.0 when enabled and 0.55 when disabled, rather than by
    /// the sprite swap used in CheckIfCanBuy.
    /// </summary>
    private void SetButtonStatus(bool isEnable)
    {
        if (isEnable)
        {
            UIManager.GetInstance().SetImageColorAlpha(_imgButtonBg, 1.0f);
        }
        else
        {
            UIManager.GetInstance().SetImageColorAlpha(_imgButtonBg, 0.55f);
        }
        _btnRecommendBuyAuto.enabled = isEnable;
    }
}
