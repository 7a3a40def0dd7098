/*
 * Shows and drives the prestige panel for one track, a District. OpenPrestigeMainUI stores the
 * track id, using the current district when given 0. UpdateInfo then reads that id to fill the
 * panel, and OnClickButton_DoPrestige reads it again to act. UpdateInfo shows either the max-level
 * group or the cost group, and caches the next prestige cost for GetRealPrestigeCoinCost. Doing a
 * prestige calls the track's DoPrestige, hides this panel, the track manager and the big map, logs
 * a stats click and then enters the track's district. Both close paths reset the stored id to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPrestige : UIBase
{
    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static UIPrestige s_Instance;
    public GameObject _groupMaxLevel;
    public GameObject _groupNotMaxLevel;
    public Color m_colorCoinNotEnough;
    public Color m_colorGray;
    public Text _txtCurGainTimes;
    public Text _txtNextGainTimes;
    public Text _txtCost;
    public Button _btnDoPrestige;
    public Image _imgDoPrestige_Image;
    public Text _txtDoPrestige_Text;
    public Text _txtCoinKeep;
    public Image _imgCostCoinIcon;
    public Image _imgKeepCoinIcon;
    public Text _txtKeepSkillPoint;
    public Image _imgKeepSkillPointIcon;
    public Text _txtKeepDiamond;
    public UIStars _starsCur;
    public UIStars _starsNext;
    public UIPrestigeMainUIStars _prestigestarsCur;
    public UIPrestigeMainUIStars _prestigestarsNext;
    public UIPrestigeMainUIStars _prestigestarsMaxLevel;
    public Text _txtTitle;
    public Text _txtDesc;
    public Text _txtReserve;
    public Text _txtBtnPrestige;
    public Text _txtCostTitle;
    public Text _txtCostTip;
    public GameObject m_containerCostAndKeep;
    /// <summary>
    /// Looked up once in Start and used only by OnClickButton_DoPrestige to close the track manager
    /// after a prestige.
    /// </summary>
    private UITracksManager m_uiTrackManager;
    public Text _txtMaxLevelTitle1;
    public Text _txtMaxLevelTitle2;
    public Text _txtMaxLevelTitle3;
    public Text _txtMaxLevelGain;
    public Text _txtMaxLevelOkButton;
    /// <summary>
    /// Recomputed only in the not-max branch of UpdateInfo; in the max-level branch it keeps its
    /// previous value.
    /// </summary>
    public bool m_bCoinNotEnough;
    /// <summary>
    /// Track the panel is showing, written by OpenPrestigeMainUI and reset to 0 by both close
    /// methods.
    /// </summary>
    private int m_nPrestigeTrackId;
    /// <summary>
    /// Cost of the next prestige from the last UpdateInfo; it is 0 when the track is already at its
    /// max level.
    /// </summary>
    private double m_dRealPrestigeCoin;

    private void Awake()
    {
        s_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Resolved here rather than in Awake, so that UIManager has the track manager registered
        // by the time it is needed.
        m_uiTrackManager = UIManager.s_Instance.GetUI(UIManager.eUIId.tracks_manager) as UITracksManager;

        this._txtTitle.text = Configures.GetInfo(10086);
        this._txtDesc.text = Configures.GetInfo(11022);
        this._txtReserve.text = Configures.GetInfo(10087);
        this._txtBtnPrestige.text = Configures.GetInfo(10088);

        this._txtCostTitle.text = Configures.GetInfo(10007);
        this._txtCostTip.text = Configures.GetInfo(10041);

        this._txtMaxLevelTitle1.text = Configures.GetInfo(11028);
        this._txtMaxLevelTitle2.text = Configures.GetInfo(10035);
        this._txtMaxLevelTitle3.text = Configures.GetInfo(10128);
        this._txtMaxLevelOkButton.text = Configures.GetInfo(10069);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Needs m_nPrestigeTrackId set first, as OpenPrestigeMainUI does. It reads the track's
    /// prestige count, picks one of two display branches, and then sets the star widgets and the
    /// cached cost in both cases.
    /// </summary>
    public void UpdateInfo()
    {
        District district = MapManager.GetInstance().GetTrackById(m_nPrestigeTrackId);
        int nPlanetId = district.GetBoundPlanet().GetId();

        _imgCostCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nPlanetId);

        int nCurTimes = district.GetPrestigeTimes();
        // The level the next prestige would reach; for example, 2 done gives a target of 3.
        int nNextTimes = nCurTimes + 1;

        double dCost = 0;

        // Both groups are hidden first so that exactly one of them ends up active after the branch
        // below.
        this._groupMaxLevel.SetActive(false);
        this._groupNotMaxLevel.SetActive(false);

        // 判断是否已经到最大的transcend 等级
        int nMaxLevel = DataManager.GetInstance().GetMaxPrestigeTimes(m_nPrestigeTrackId);
        // At or above the configured max, for example 5 of 5, no further prestige is offered. The
        // >= also covers counts above the max.
        if (nCurTimes >= nMaxLevel)
        {
            this._prestigestarsMaxLevel.SetLevel(nMaxLevel);
            this._groupMaxLevel.SetActive(true);

            _txtCost.text = "";
            float fCurPromote = district.GetTrackPromote(nCurTimes);
            _txtCurGainTimes.text = Configures.GetInfo(10023) + " x" + fCurPromote.ToString("f1");
            _txtNextGainTimes.text = Configures.GetInfo(10035);
            SetCostAndKeepVisible(false);

            // Disabling the Button component stops clicks while leaving the button visible and
            // greyed.
            _btnDoPrestige.enabled = false;
            _imgDoPrestige_Image.color = m_colorGray;

            // Same promote value as the current gain above, shown again in the max-level group.
            float fGainTimes = district.GetTrackPromote(nCurTimes);
            this._txtMaxLevelGain.text = Configures.GetInfo(10023) + " x" + fGainTimes.ToString("f1");
        }
        else
        {
            this._groupNotMaxLevel.SetActive(true);

            _btnDoPrestige.gameObject.SetActive(true);

            // Cost of reaching nNextTimes, so with 2 prestiges done this asks for the cost of the
            // third.
            dCost = DataManager.GetInstance().GetPrestigeCost(m_nPrestigeTrackId, nNextTimes);

            // Strictly greater, so holding exactly the cost counts as enough; for example, cost
            // 1000 with 1000 coins enables the button.
            if (dCost > AccountSystem.GetInstance().GetCoin(nPlanetId))
            {
                this.m_bCoinNotEnough = true;
            }
            else
            {
                this.m_bCoinNotEnough = false;
            }

            if (m_bCoinNotEnough)
            {
                _imgDoPrestige_Image.color = m_colorGray;
                _txtDoPrestige_Text.color = m_colorGray;

                _txtCost.color = this.m_colorCoinNotEnough;

                this._btnDoPrestige.enabled = false;
            }
            else
            {
                _imgDoPrestige_Image.color = Color.white;
                _txtDoPrestige_Text.color = Color.white;

                _btnDoPrestige.enabled = true;

                _txtCost.color = Color.white;
            }

            // The cost is shown even when unaffordable; only its colour changes.
            _txtCost.text = GalsaRelMath.GetFormatMoney(dCost, true);

            float fCurPromote = district.GetTrackPromote(nCurTimes);
            float fNextPromote = district.GetTrackPromote(nNextTimes);

            _txtCurGainTimes.text = Configures.GetInfo(10023) + " x" + fCurPromote.ToString("f1");
            _txtNextGainTimes.text = Configures.GetInfo(10023) + " x" + fNextPromote.ToString("f1");



            // The "keep" section shows the green cash, this planet's coins and its skill points as
            // they stand now.
            this._txtKeepDiamond.text = GalsaRelMath.GetFormatMoney(AccountSystem.s_Instance.GetGreenCash(), true);
            this._imgKeepCoinIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(district.GetBoundPlanet().GetId());
            this._txtCoinKeep.text = GalsaRelMath.GetFormatMoney(AccountSystem.s_Instance.GetCoin(district.GetBoundPlanet().GetId()), true);

            this._txtKeepSkillPoint.text = ScienceTree.GetInstance().GetSkillPoint(district.GetBoundPlanet().GetId()).ToString();
            this._imgKeepSkillPointIcon.sprite = ResourceManager.GetInstance().GetScienceIcon(district.GetBoundPlanet().GetId());
            SetCostAndKeepVisible(true);
        }

        // Set after both branches. When at max, the next widget gets max+1, and SetLevel leaves
        // its image unchanged if that index is outside its sprite array.
        this._prestigestarsCur.SetLevel(nCurTimes);
        this._prestigestarsNext.SetLevel(nCurTimes + 1);
        // Stays 0 in the max-level branch, because dCost is only assigned in the other branch.
        this.m_dRealPrestigeCoin = dCost;
    }

    /// <summary>
    /// Returns the value cached by the last UpdateInfo; it is not recomputed here.
    /// </summary>
    public double GetRealPrestigeCoinCost()
    {
        return this.m_dRealPrestigeCoin;
    }

    public void SetCostAndKeepVisible(bool bVisible)
    {
        this.m_containerCostAndKeep.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Hides the panel and forgets the track, like ClosePrestigeMainUI.
    /// </summary>
    public void OnClickButton_Close()
    {
        SetVisible(false, true);

        m_nPrestigeTrackId = 0;
    }

    /// <summary>
    /// The panel is made visible and brought to the front before it is filled, and the open
    /// animation runs last.
    /// </summary>
    public void OpenPrestigeMainUI(int nTrackId = 0)
    {
        SetVisible(true, false);
        SetAsLastSibling();

        // A 0 argument means the district the player is currently in.
        if (nTrackId == 0)
        {
            nTrackId = MapManager.s_Instance.GetCurDistrict().GetId();
        }

        this.m_nPrestigeTrackId = nTrackId;
        UpdateInfo();

        ShowOpenAnimaiton(_containerUI);
    }

    public void ClosePrestigeMainUI()
    {
        SetVisible(false, true);

        m_nPrestigeTrackId = 0;
    }

    public void OnClickButton_DoPrestige()
    {
        // Uses the id stored at open time, so this only acts on a track after OpenPrestigeMainUI
        // has run.
        District track = MapManager.GetInstance().GetTrackById(m_nPrestigeTrackId);

        if (track == null)
        {
            Debug.LogError("track == null");
            return;
        }

        track.DoPrestige();

        // Unlike the close methods, this hides the panel without resetting m_nPrestigeTrackId.
        SetVisible(false, false);

        this.m_uiTrackManager.CloseTrackManageUI();

        UIBigMapMain uiBigMapMian = UIManager.GetInstance().GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
        uiBigMapMian.Close();

        // 统计
        Controllers.stats.Event((int)StatsUIEvent.e18004_BigMap, StatsActionType.Click, 0, 0, 0);

        // Runs after the panels are closed, using the planet bound to the prestiged track.
        MapManager.GetInstance().EnterDistrict(track.GetBoundPlanet().GetId(), track.GetId());
    }

    public int GetPrestigeTrackId()
    {
        return this.m_nPrestigeTrackId;
    }

    public Button GetButtonDoPrestige()
    {
        return this._btnDoPrestige;
    }

    /// <summary>
    /// The OK button of the max-level view closes the panel the same way as the close button.
    /// </summary>
    public void OnClickButton_OK()
    {
        this.ClosePrestigeMainUI();
    }
}
