/*
 * Drives the coin and DPS header. Start registers the panel with UIManager and subscribes to
 * planet, coin, flying-coin, DPS and money-trigger events. The handlers refresh the coin icon, the
 * coin total or the DPS text, or start a BaseScale pulse. BeginCoinSpecialScale turns off the
 * coin-text pulse and hides the icon while _basescaleTotal scales. When that scale ends with the
 * special type, MoneyTrigger is notified.
 */
using UnityEngine;
using Spine.Unity;

public class UIDpsMain : UIBase
{
    public UnityEngine.UI.Image _imgCoinIcon;
    public BaseScale _basescaleCoinIcon;
    public UnityEngine.UI.Text _txtCurTotalCoin;
    public BaseScale _basescaleCoinText;
    public BaseScale _basescaleTotal;
    public UnityEngine.UI.Text _txtDPS;
    public SkeletonGraphic _skeleCollectCoinEffect1;
    public SkeletonGraphic _skeleCollectCoinEffect2;

    bool m_bSpecialScale = false;
    int m_nPlanetId = -1;

    void Start()
    {
        UIManager.GetInstance().SetUI(UIManager.eUIId.dps_panel, this);
        MapManager.s_Instance.eventOnEnterPlanet += new MapManager.delegateOnEnterPlanet(HandleEvent_OnEnterPlanets);
        AccountSystem.s_Instance.eventOnCoinChanged += new AccountSystem.delegateOnCoinChanged(Event_OnCoinChanged);
        UIManager.s_Instance.eventOnFlyingCoinEnd += new UIManager.delegateOnFlyingCoinEnd(Event_OnFlyingCoinEnd);
        MapManager.GetInstance().eventOnDpsChanged += new MapManager.delegateOnDpsChanged(Event_OnDpsChanged);
        MoneyTrigger.GetInstance().eventOnTriggerMoney += new MoneyTrigger.delegateOnTriggerMoney(Handle_EventOnTriggerMoney);
        // The handler is attached to _basescaleTotal and filters that component's end events.
        _basescaleTotal.eventScaleEnd += new BaseScale.delegateScaleEnd(_basescaleCoinText_EventScaleEnd);
    }

    void _basescaleCoinText_EventScaleEnd(Def.eScaleEndType eType)
    {
        if (eType != Def.eScaleEndType.special_scale)
        {
            return;
        }
        MoneyTrigger.GetInstance().TriggerSpecailScale();
    }

    void Handle_EventOnTriggerMoney()
    {
        // Money triggers start no text pulse while the special scale mode is on.
        if (m_bSpecialScale)
        {
            return;
        }
        _basescaleCoinText.BeginScale(false, 0.0f);
    }

    void Update()
    {
    }

    public void BeginCoinSpecialScale()
    {
        _basescaleCoinText.enabled = false;
        m_bSpecialScale = true;
        _basescaleTotal.BeginScale(false, 0.0f);
        _imgCoinIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// The text scale is set back to 1 whichever way the mode switches; unlike
    /// BeginCoinSpecialScale, this neither starts the total scale nor touches the icon.
    /// </summary>
    public void SetCoinSpecialScale(bool bSpecial)
    {
        m_bSpecialScale = bSpecial;
        _basescaleCoinText.enabled = !bSpecial;
        _basescaleCoinText.SetScale(1.0f);
    }

    public void EndCoinSpecialScale()
    {
        _basescaleCoinText.enabled = true;
        m_bSpecialScale = false;
        _imgCoinIcon.gameObject.SetActive(true);
    }

    public void MainLoop()
    {
        int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
        if (m_nPlanetId != nPlanetId)
        {
            _imgCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nPlanetId, true);
        }
        m_nPlanetId = nPlanetId;
        // The coin total text is rewritten on every call, apart from the coin-changed event.
        _txtCurTotalCoin.text = GalsaRelMath.GetFormatMoney(AccountSystem.s_Instance.GetCoin(MapManager.GetInstance().GetCurPlanet().GetId()), true);
    }

    public UnityEngine.UI.Image GetCoinIcon()
    {
        return _imgCoinIcon;
    }

    public void Event_OnCoinChanged(int nPlanetId, double dCoin)
    {
        // Coin changes for planets other than the current one, or while no planet is current,
        // leave the text untouched.
        if (MapManager.s_Instance.GetCurPlanet() == null)
        {
            return;
        }
        if (nPlanetId != MapManager.s_Instance.GetCurPlanet().GetId())
        {
            return;
        }
        _txtCurTotalCoin.text = GalsaRelMath.GetFormatMoney(dCoin, true);
    }

    public void HandleEvent_OnEnterPlanets(int nPlanetId)
    {
        _imgCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nPlanetId, true);
        _txtCurTotalCoin.text = GalsaRelMath.GetFormatMoney(AccountSystem.s_Instance.GetCoin(MapManager.GetInstance().GetCurPlanet().GetId()), true);
    }

    public void Event_MoneyTrigger()
    {
        _basescaleCoinText.BeginScale(false, 0.0f);
    }

    public void Event_OnFlyingCoinEnd()
    {
        // Each landed flying coin pulses the whole coin group, passing true where the
        // money-trigger pulses pass false.
        _basescaleTotal.BeginScale(true, 0.0f);
    }

    public void Event_OnDpsChanged(double dDps)
    {
        _txtDPS.text = GalsaRelMath.GetFormatMoney(dDps, true) + " /s";
    }

    public UnityEngine.UI.Image GetCentralCoin()
    {
        return _imgCoinIcon;
    }

    public void PlayCollectCoinEffect()
    {
        _skeleCollectCoinEffect1.AnimationState.SetAnimation(0, "animation", false);
        _skeleCollectCoinEffect2.AnimationState.SetAnimation(0, "animation", false);
    }
}
