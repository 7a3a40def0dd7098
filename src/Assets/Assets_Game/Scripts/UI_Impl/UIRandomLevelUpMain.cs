/*
 * Runs the free automobile upgrade popup. OpenFreeLevelUpMain reads the current free-upgrade
 * automobile from TanGeChe, parses its district and level, and adds the configured level gain to
 * get the target. It then shows both automobiles, the cash price and status 0. The player pays
 * with green cash or by watching an ad. Either success path calls DoUpgrade, which performs the
 * upgrade through TanGeChe and switches to status 1 with speed and profit bars. Closing hides the
 * popup and also closes the TanGeChe main UI. m_nUpToLevel is kept from opening so that the later
 * stats events can report it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRandomLevelUpMain : UIBase
{
    public Text _txtTitle;

    public Text _txtTapToExit;
    public Text _txtUpName;
    public Text _txtCurName;
    public Text _txtSpeedTitle;
    public Text _txtGainTitle;
    public Text _txtBtnAds;

    public Image _imgUpAvatar;
    public Image _imgCurAvatar;
    public Text _txtCashPrice;
    public Image _imgArrow;
    public UIProgressBar _pbSpeedShow;
    public UIProgressBar _pbProfitShow;
    public GameObject _groupCurAuto;
    public GameObject _groupUpAuto;
    public GameObject _groupButtons;
    public GameObject _groupBars;
    public GameObject _groupBottom;
    public GameObject _groupTop;
    /// <summary>
    /// Target level computed in OpenFreeLevelUpMain and passed to GenerateStatsInfo by the click
    /// handlers, so those handlers rely on the popup having been opened first.
    /// </summary>
    private int m_nUpToLevel;
    void Start()
    {
        this._txtTitle.text = Configures.GetInfo(10104);
        this._txtTapToExit.text = Configures.GetInfo(10105);
        this._txtSpeedTitle.text = Configures.GetInfo(10093);
        this._txtGainTitle.text = Configures.GetInfo(10026);
        this._txtBtnAds.text = Configures.GetInfo(10096);


        // Layout is fitted once, at Start, after the static texts are set.
        MatchScreen();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Hands the top and bottom groups to UIBase's screen-edge matching, each with a second
    /// argument of 0.
    /// </summary>
    public void MatchScreen()
    {
        MatchScreenTop(_groupTop, 0);
        MatchScreenBottom(_groupBottom, 0);
    }

    public void OpenFreeLevelUpMain()
    {
        this.SetVisible(true, false);
        this.SetAsLastSibling();

        FreeUpgradeCfg cfg = TanGeChe.GetInstance().GetFreeUpgradeConfig();

        District curDistrict = MapManager.GetInstance().GetCurDistrict();

        int nCurAutoId = TanGeChe.GetInstance().GetFreeUpgradeAutomobileInfo().GetId();

        int nPlanetId = 0, nDistrictId = 0, nLevel = 0;
        // Fills the planet, district and level of the current automobile through the ref
        // arguments; the planet id is not used afterwards.
        DataManager.GetInstance().ParseInfoFromAutomobileId(nCurAutoId, ref nPlanetId, ref nDistrictId, ref nLevel);

        this._imgCurAvatar.sprite = ResourceManager.GetInstance().GetAutomobileSprite(nDistrictId, nCurAutoId, 0);
        // Called after each sprite change so the image size follows the new sprite.
        UIManager.GetInstance().SetImagePreferSize(this._imgCurAvatar);

        AutomobileCfg curAutoInfo = Configures.automobile[nCurAutoId];
        this._txtCurName.text = curAutoInfo.name;

        // Target level is the current level plus cfg.addLevel; for example, level 5 with addLevel
        // 3 targets level 8.
        int nUpLevel = nLevel + cfg.addLevel;
        this.m_nUpToLevel = nUpLevel;

        // The target automobile stays in the same district and only the level changes.
        int nUpId = DataManager.GetInstance().GetAutoId(nDistrictId, nUpLevel);

        this._imgUpAvatar.sprite = ResourceManager.GetInstance().GetAutomobileSprite(nDistrictId, nUpId, 0);
        UIManager.GetInstance().SetImagePreferSize(this._imgUpAvatar);

        AutomobileCfg upAutoInfo = Configures.automobile[nUpId];
        this._txtUpName.text = upAutoInfo.name;

        // Price shown is the system-configured cash cost, the same value checked and spent in
        // OnClickButton_UseCash.
        this._txtCashPrice.text = Configures.sys.freeUpgradeCashCost.ToString();

        // Status 0 is the offer view: buttons, arrow and current automobile shown, bars hidden.
        this.SetStatus(0);

        Controllers.stats.Event(21101, StatsActionType.PV, 0, 0, 0);
    }

    public void CloseFreeLevelUpMain()
    {
        this.SetVisible(false, false);
        UITanGeCheMain uiTanGe = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
        uiTanGe.CloseTanGeCheMain();
        Controllers.stats.Event(21101, StatsActionType.Close);
    }

    /// <summary>
    /// Shared by the cash and ad success paths. It performs the upgrade first, then switches to the
    /// result view and fills the bars from the new automobile's config.
    /// </summary>
    public void DoUpgrade()
    {
        int nNewAutoId = TanGeChe.GetInstance().DoFreeUpgradeAutomobileInfo();
        this.SetStatus(1);

        AutomobileCfg curAuto = Configures.automobile[nNewAutoId];

        // The config values are treated as percentages; for example, a speedShow of 75 becomes a
        // fill of 0.75.
        float fSpeedPercent = curAuto.speedShow / 100.0f;
        float fProfitPercent = curAuto.profitShow / 100.0f;

        this._pbSpeedShow.SetPercent(fSpeedPercent);
        this._pbProfitShow.SetPercent(fProfitPercent);
    }

    public void OnClickButton_UseCash()
    {
        double dCash = AccountSystem.GetInstance().GetGreenCash();

        // Cash is truncated to int before the compare, so 49.9 against a cost of 50 is short; an
        // exact match is enough.
        if ((int)dCash < Configures.sys.freeUpgradeCashCost)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10033));
            return;
        }
        else
        {
            Controllers.stats.Event(21002, 
                StatsActionType.Click, 
                TanGeChe.GetInstance().GenerateStatsInfo(m_nUpToLevel));
            Def.UseCashData useinfo;
            useinfo.num = Configures.sys.freeUpgradeCashCost;

            // The upgrade and the purchase stat only happen when the callback reports code 0; any
            // other code leaves the popup in the offer view.
            AccountSystem.GetInstance().CosumeCash(useinfo, (int code) =>
            {
                if (code == 0)
                {
                    this.DoUpgrade();

                    Controllers.stats.TDBuyItem("Upgrade", 1, Configures.sys.freeUpgradeCashCost);
                }
            });
        }
    }

    public void OnClickButton_WatchAds()
    {
        Controllers.stats.Event(21101, StatsActionType.Click);
        Controllers.stats.Event(21001, StatsActionType.Click,
            TanGeChe.GetInstance().GenerateStatsInfo(m_nUpToLevel));
        // Rewarded upgrades and logs success, and Left logs a failure. Other states do nothing, so
        // the offer view stays open.
        Controllers.ads.Show(104, (AdsState state) =>
        {
            if (state == AdsState.Rewarded)
            {
                this.DoUpgrade();
                Controllers.stats.Event(21101, StatsActionType.Success);
            }
            else if (state == AdsState.Left)
            {
                Controllers.stats.Event(21101, StatsActionType.Fail);
            }
        });
    }

    public void OnClickButton_Close()
    {
        Controllers.stats.Event(21003, StatsActionType.Click,
            TanGeChe.GetInstance().GenerateStatsInfo(m_nUpToLevel));
        this.CloseFreeLevelUpMain();
    }

    /// <summary>
    /// 0 is the offer view and 1 is the result view; any other value leaves the popup unchanged.
    /// </summary>
    public void SetStatus(int nStatus)
    {
        if(nStatus == 0)
        {
            this._txtTitle.text = Configures.GetInfo(10104);
            this._groupBars.SetActive(false);
            this._groupCurAuto.SetActive(true);
            this._imgArrow.gameObject.SetActive(true);
            this._groupButtons.SetActive(true);
        }
        else if(nStatus == 1)
        {
            this._txtTitle.text = Configures.GetInfo(10106);
            this._groupBars.SetActive(true);
            this._groupCurAuto.SetActive(false);
            this._imgArrow.gameObject.SetActive(false);
            this._groupButtons.SetActive(false);
        }
    }
}
