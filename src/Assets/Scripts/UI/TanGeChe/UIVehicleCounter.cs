/*
 * Runs one vehicle row in the purchase list. SetInfo stores a TanGeChe info record in m_Info and,
 * from its status and cost type, sets the locked, level-reached or unlocked look, the price text,
 * the currency icon and the discount tag. OnClickBuy checks that TanGeChe allows buying. For an ad
 * price it runs a rewarded ad whose reward buys the vehicle and closes the main panel; otherwise
 * it buys directly, then reloads the district list and refreshes this row from the entry at index
 * level - 1. UpdateBuyButtonByPrice dims coin prices the planet can't afford. m_Info must be set
 * before SetUnlocked and SetCostType read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVehicleCounter : UITanGeCheCounter
{
    public Text _txtQuestionMarkBtn;
    public Text _txtQuestionMark;
    public Image _imgUnlockLevelAvatar;
    public Image _imgLock;
    public GameObject _containerPrice;
    public GameObject _containerUnlockLevelAvatar;
    public Text _txtTitleSpeed;
    public Text _txtTitleGain;

    public Image _imgAvatar;
    public Text _txtPrice;
    public Text _txtName;
    public Image _imgProgressBar_Gain;
    public Image _imgProgressBar_Speed;
    public Image _imgBtnBuy;

    public Image _imgCoinType;
    public GameObject _groupTriangleTagOff;
    public Text _txtTriangleTagOff;
    public Button _btnBuy;

    public int m_nVehicleLevel;
    public double m_nPrice;
    public int m_nDiamondPrice;
    public bool m_bWatchAdFree;

    /// <summary>
    /// Static, so all counters share it as scratch. SetUnlocked uses it to tint locked images
    /// black.
    /// </summary>
    static Color colorTemp;
    Sprite m_sprJianYingTemp;
    /// <summary>
    /// Set only by SetUnlocked. UpdateBuyButtonByPrice does nothing while it is false.
    /// </summary>
    bool m_bUnlocked;

    /// <summary>
    /// Only stored and returned here.
    /// </summary>
    ResearchCounter m_BoundResearchCounter;

    /// <summary>
    /// Copy of the row data. OnClickBuy passes it by ref to DoBuy and then replaces it from the
    /// reloaded list.
    /// </summary>
    public TanGeChe.sTanGeCheAutomobileInfo m_Info;

    // Use this for initialization
    void Start()
    {
        _txtTitleSpeed.text = Configures.GetInfo(10093);
        _txtTitleGain.text = Configures.GetInfo(10026);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo(TanGeChe.sTanGeCheAutomobileInfo info)
    {
        m_Info = info;
        // Cost type is applied before SetUnlocked. A locked row then hides the icon and sets the
        // gray button, replacing the cost sprites.
        SetStatus(info.eStatus);
        SetCostType(info.eCostType);

        // Any other status skips SetUnlocked, leaving the unlock look from the previous SetInfo in
        // place.
        if(info.eStatus == TanGeChe.eTanGeCheAutomobileStatus.untracked)
        {
            SetUnlocked(false);
        }
        else if(info.eStatus==TanGeChe.eTanGeCheAutomobileStatus.track_reach_level)
        {
            SetUnlocked(false,true);
        }
        else if(info.eStatus == TanGeChe.eTanGeCheAutomobileStatus.unlocked)
        {
            SetUnlocked(true);
        }

        // The avatar sprite is set for every status; the black tint of locked rows comes from
        // SetUnlocked.
        _imgAvatar.sprite = ResourceManager.s_Instance.GetAutomobileSprite(info.nTrackId, info.nAutomobileId, 0);

        //set cost
        if(info.eCostType == DataManager.eCostType.coin)
        {
            // Price text is set after SetUnlocked, so it replaces the "???" that a locked row
            // gets.
            _txtPrice.text = GalsaRelMath.GetFormatMoney(info.dPrice, true);
        }
        else if(info.eCostType == DataManager.eCostType.cash)
        {
            // Cash prices come from the config's cashCost, not from dPrice.
            _txtPrice.text = GalsaRelMath.GetFormatMoney(info.cfg.cashCost, true);
        }
        else if(info.eCostType == DataManager.eCostType.ads)
        {
            _txtPrice.text = Configures.GetInfo(10096);
        }

        //set off
        bool bTagOffVisible = !string.IsNullOrEmpty(info.szOffInfo);
        // A null or empty discount string hides the tag.
        SetOffTagVisible(bTagOffVisible, info.szOffInfo);
    }

    public void SetCostType(DataManager.eCostType eCostType)
    {
        switch (eCostType)
        {
            case DataManager.eCostType.cash:
                _imgCoinType.sprite = ResourceManager.s_Instance.m_sprGreenCash;
                _imgBtnBuy.sprite = ResourceManager.s_Instance.m_sprButtonCash;
                break;
            case DataManager.eCostType.coin:
                // The coin icon is chosen by the planet id in m_Info, so m_Info must already be
                // set; SetInfo does that first.
                _imgCoinType.sprite = ResourceManager.s_Instance.m_aryCoinIcon[m_Info.nPlanetId];
                _imgBtnBuy.sprite = ResourceManager.s_Instance.m_sprButtonCoin;
                break;
            case DataManager.eCostType.ads:
                _imgCoinType.sprite = ResourceManager.s_Instance.m_sprWatchAds;
                _imgBtnBuy.sprite = ResourceManager.s_Instance.m_sprButtonAds;
                break;
        }
    }

    #region 按钮点击事件
    void GetAutoByWatchAds()
    {
        // Buys through TanGeChe with the stored info, then closes the main purchase panel.
        TanGeChe.s_Instance.DoBuy(ref m_Info,false, false);
        //关闭tanchukuang
        UITanGeCheMain.GetInstance().CloseTanGeCheMain();
    }

    public void OnClickBuy(bool bSkipAds = false)
    {
        // When TanGeChe refuses, nothing happens, not even stats.
        if(!TanGeChe.GetInstance().CheckIfCanBuy())
        {
            return;
        }
        
        if (m_Info.eCostType == DataManager.eCostType.ads)    
        {
           Controllers.stats.Event(EventId.e20001, StatsActionType.Click, TanGeChe.GetInstance().GenerateStatsInfo(m_Info.nLevel),0,0);
            // bSkipAds grants the ad-priced vehicle without showing an ad; the click stat is still
            // sent.
            if (bSkipAds)
            {
                GetAutoByWatchAds();
                return;
            }
           Controllers.stats.Event(EventId.e20101, StatsActionType.Click, 0,0,0);
           // The purchase happens only in the Rewarded callback. Skipped sends the fail stat;
           // other states send nothing.
           Controllers.ads.Show(103,(state)=> {
                if (state == AdsState.Rewarded)
                {
                    GetAutoByWatchAds();
                    Controllers.stats.Event(EventId.e20101, StatsActionType.Success, 0,0,0);
                }
                else if(state== AdsState.Skipped)
                {
                    Controllers.stats.Event(EventId.e20101, StatsActionType.Fail, 0,0,0);
                }
            });
        }
        else
        {
            // Stats are sent only for a successful buy; the list refresh below runs either way.
            if(TanGeChe.s_Instance.DoBuy(ref m_Info,false,bSkipAds))
            {
                if(m_Info.eCostType==DataManager.eCostType.coin)
                {
                    Controllers.stats.Event(EventId.e22002, StatsActionType.Click, TanGeChe.GetInstance().GenerateStatsInfo(m_Info.nLevel), 0, 0);
                }
                else if(m_Info.eCostType==DataManager.eCostType.cash)
                {
                    Controllers.stats.Event(EventId.e22003, StatsActionType.Click, TanGeChe.GetInstance().GenerateStatsInfo(m_Info.nLevel), 0, 0);
                    //td
                    Controllers.stats.TDBuyItem("Automobile", 1, m_Info.cfg.cashCost);
                }
            }

            //update Counter
            TanGeChe.GetInstance().LoadData_New(MapManager.GetInstance().GetCurDistrict().GetId());
            // Reloads the district's data so the row reflects the purchase. The list is filled
            // through the ref argument.
            List<TanGeChe.sTanGeCheAutomobileInfo> lstTanGeCheInfo = null;
            TanGeChe.GetInstance().GetInfoList(ref lstTanGeCheInfo);
            if (lstTanGeCheInfo != null)
            {
                // The row index comes from the level: level 1 maps to entry 0, so the list must be
                // ordered by level starting at 1.
                int nIndex = m_Info.nLevel-1;
                if (nIndex < 0 || nIndex >= lstTanGeCheInfo.Count)
                {
                    Debug.LogError("error: nIndex< 0 || nIndex >= lstTanGeCheInfo.Count");
                    return;
                }
                // SetInfo redoes the status, cost and price visuals from the fresh entry.
                SetInfo(lstTanGeCheInfo[nIndex]);
            }
            else
            {
                Debug.LogError("error: lstTanGeCheInfo null");
            }
        }
    }
    #endregion

    public void UpdateBuyButtonByPrice()
    {
        // Locked rows keep their gray look; only unlocked rows react to price.
        if (!m_bUnlocked)
        {
            return;
        }

        if(m_Info.eCostType==DataManager.eCostType.coin)        //打金币
        {
            // Compares the planet's coins to dPrice. With 900 coins and price 1000, the button
            // drops to 0.5 alpha, the icon to 0.4 and the text to 0.2/0.1.
            if (MapManager.GetInstance().GetCurPlanet().GetCoin() >= m_Info.dPrice)
            {
                UIManager.GetInstance().SetImageColorAlpha(_imgBtnBuy, 1.0f);
                UIManager.GetInstance().SetImageColorAlpha(_imgCoinType, 1.0f);
                UIManager.GetInstance().SetTextColorAlpha(_txtPrice, 1.0f, 1.0f);
            }
            else
            {
                UIManager.GetInstance().SetImageColorAlpha(_imgBtnBuy, 0.5f);
                UIManager.GetInstance().SetImageColorAlpha(_imgCoinType, 0.4f);
                UIManager.GetInstance().SetTextColorAlpha(_txtPrice, 0.2f, 0.1f);
            }
        }
        else
        {
            // Cash and ad prices are not checked against a balance and always show at full alpha.
            UIManager.GetInstance().SetImageColorAlpha(_imgBtnBuy, 1.0f);
            UIManager.GetInstance().SetImageColorAlpha(_imgCoinType, 1.0f);
            UIManager.GetInstance().SetTextColorAlpha(_txtPrice, 1.0f, 1.0f);
        }
    }

    public bool GetUnlocked()
    {
        return m_bUnlocked;
    }

    public void SetStatus(TanGeChe.eTanGeCheAutomobileStatus eStatus)
    {

    }

    /// <summary>
    /// Reads m_Info's cfg and track id, so SetInfo must have stored the info first.
    /// </summary>
    public void SetUnlocked(bool bUnloceked, bool bTrackLevelReach = false)
    {
        m_bUnlocked = bUnloceked;
        if (!bUnloceked)
        {
            colorTemp = Color.black;
            _txtPrice.text = "???";
            _txtName.text = "???";
            _imgProgressBar_Gain.fillAmount = 0.0f;
            _imgProgressBar_Speed.fillAmount = 0.0f;
            _imgAvatar.color = colorTemp;
            // Shows the vehicle at cfg.needLv, tinted black, as the level to reach for unlocking.
            int nAutoId = DataManager.GetInstance().GetAutoId(m_Info.nTrackId, m_Info.cfg.needLv);
            _imgUnlockLevelAvatar.sprite = ResourceManager.s_Instance.GetAutomobileSprite(m_Info.nTrackId, nAutoId, 0);
            _imgUnlockLevelAvatar.color = colorTemp;
            _btnBuy.enabled = false;
            _imgBtnBuy.sprite = ResourceManager.s_Instance.m_sprButtonGray;
            _imgCoinType.gameObject.SetActive(false);
            _containerUnlockLevelAvatar.SetActive(true);
            // Level-reached rows stay unbuyable but show the avatar, name and bars, plus the
            // needed level on the button text.
            if (bTrackLevelReach)
            {
                _txtQuestionMarkBtn.text = m_Info.cfg.needLv.ToString();
                _imgAvatar.color = Color.white;
                _txtQuestionMark.gameObject.SetActive(false);
                _txtName.text = m_Info.cfg.name;
                _imgProgressBar_Gain.fillAmount = m_Info.cfg.profitShow / 100.0f;
                _imgProgressBar_Speed.fillAmount = m_Info.cfg.speedShow / 100.0f;
            }

        }
        else
        {
            _txtQuestionMark.gameObject.SetActive(false);
            // Config percentages become fills: profitShow 60 fills 0.6.
            _imgProgressBar_Gain.fillAmount = m_Info.cfg.profitShow / 100.0f;
            _imgProgressBar_Speed.fillAmount = m_Info.cfg.speedShow / 100.0f;
            _txtName.text = m_Info.cfg.name;
            _containerPrice.SetActive(true);
            // Turns back on the button and currency icon that the locked path turned off. The
            // button sprite comes from SetCostType.
            _btnBuy.enabled = true;
            _imgCoinType.gameObject.SetActive(true);
        }
    }

    public void SetBoundResearchCounter(ResearchCounter counter)
    {
        m_BoundResearchCounter = counter;
    }

    public ResearchCounter GetBoundResearchCounter()
    {
        return m_BoundResearchCounter;
    }

    public Button GetButtonBuy()
    {
        return _btnBuy;
    }

    public void SetOffTagVisible(bool bVisible,string szDiscount = "")
    {
        _groupTriangleTagOff.SetActive(bVisible);
        _txtTriangleTagOff.text = szDiscount;
    }
}
