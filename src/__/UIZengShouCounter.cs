/*
 * Prestige card for one track. SetPlanetIdAndTrackId stores the planet and track and fills in the
 * coin icons and the prestige cost. SetButtonStatus dims the button and switches its layout, and a
 * click opens the prestige panel for the stored track.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZengShouCounter : MonoBehaviour
{
    public Text _txtPlanetAndDistrict;
    public Text _txtPrestigeRaise;
    public Text _txtDistrictRaise;
    public UIStars _preStart;

    public Image _imgCoinIcon;
    public Text _txtOfflineDps;
    public Text _txtCurPrestigeTimes;
    public Text _txtPrestigeRaiseTitle;
    public Text _txtOfflineTitle;
    public Text _txtBtnTitle;
    public Button _btnRebuild;
    public Image _btnRebuildImage;

    /// <summary>
    /// Inspector-tunable font size and vertical offset for the button title: one pair for the
    /// normal state and one for nCode 1.
    /// </summary>
    public float m_fBtnTextPosY_NotMaxTimes = 3.0f;
    public int m_nBtnTextFontSize_NotMaxTimes = 34;
    public float m_fBtnTextPosY_MaxTimes = 19f;
    public int m_nBtnTextFontSize_MaxTimes = 42;

    private UIPrestige m_uiPrestigePanel;
    public Text _txtPestigeCost;
    public Image _imgPrestigeCoinIcon;
    public GameObject _groupPrestigeCost;

    /// <summary>
    /// Both stay 0 until SetPlanetIdAndTrackId runs; the guide code treats 0 and 0 as unassigned.
    /// </summary>
    protected int m_nTrackId = 0;
    protected int m_nPlanetId = 0;

    private void Start()
    {
        // Caches the prestige panel and fills the three title texts from configured strings.
        m_uiPrestigePanel = (UIManager.s_Instance.GetUI(UIManager.eUIId.prestige_panel) as UIPrestige);
        _txtPrestigeRaiseTitle.text = Configures.GetInfo(10098);
        _txtOfflineTitle.text = Configures.GetInfo(10067);
        _txtBtnTitle.text = Configures.GetInfo(10088);
    }

    private void Update()
    {

    }


    private void OnDestroy()
    {
        // Zeroing both ids makes the counter read as unassigned to anything still holding it.
        m_nTrackId = 0;
        m_nPlanetId = 0;
        m_uiPrestigePanel = null;
    }
    

    public void OnClick_ZengShou()
    {
        // Uses the panel cached in Start, for whichever track id was set last.
        m_uiPrestigePanel.OpenPrestigeMainUI(this.m_nTrackId);
        m_uiPrestigePanel.SetAsLastSibling();
        Controllers.stats.Event(StatsEvent.OpenPrestige, StatsActionType.Click);
    }

    public void SetPlanetIdAndTrackId(int nPlanetId, int nTrackId)
    {
        // The ids are stored first because the icon and cost lookups below read these fields.
        m_nPlanetId = nPlanetId;
        m_nTrackId = nTrackId;

        _imgCoinIcon.sprite = ResourceManager.GetInstance().GetCoinSpriteByPlanetId_New(m_nPlanetId);
        _imgPrestigeCoinIcon.sprite = _imgCoinIcon.sprite;
        double nextCoin = DataManager.GetInstance().GetPrestigeCost(m_nTrackId);
        _txtPestigeCost.text = GalsaRelMath.GetFormatMoney(nextCoin);
    }

    public void SetTrackLevel(int nLevel)
    {
        _preStart.SetStarLevel(nLevel);

    }

    public int GetTrackId()
    {
        return this.m_nTrackId;
    }

    public int GetPlanetId()
    {
        return this.m_nPlanetId;
    }

    /// <summary>
    /// The enabled state uses full alpha and the disabled state lowers it. nCode 1 hides the cost
    /// group and, with the default values, sets the title to size 42 at y 19 instead of 34 at y 3.
    /// </summary>
    public void SetButtonStatus(bool isEnable, int nCode)
    {
        if (isEnable)
        {
            UIManager.GetInstance().SetImageColorAlpha(_btnRebuildImage, 1f);
            UIManager.GetInstance().SetTextColorAlpha(_txtBtnTitle, 1f, 0.3f);
            UIManager.GetInstance().SetTextColorAlpha(_txtPestigeCost, 1f, 0.8f);
            UIManager.GetInstance().SetImageColorAlpha(_imgPrestigeCoinIcon, 1f);
        }
        else
        {
            UIManager.GetInstance().SetImageColorAlpha(_btnRebuildImage, 0.4f);
            UIManager.GetInstance().SetTextColorAlpha(_txtBtnTitle, 0.3f, 0.3f);
            UIManager.GetInstance().SetTextColorAlpha(_txtPestigeCost, 0.2f, 0.1f);
            UIManager.GetInstance().SetImageColorAlpha(_imgPrestigeCoinIcon, 0.4f);
        }
        _groupPrestigeCost.SetActive(nCode != 1);

        // Starting from zero resets the title's local x and z on every call.
        Vector3 pos = Vector3.zero;
        if (nCode == 1)
        {
            this._txtBtnTitle.fontSize = m_nBtnTextFontSize_MaxTimes;
            pos.y = this.m_fBtnTextPosY_MaxTimes;
        }
        else
        {
            this._txtBtnTitle.fontSize = m_nBtnTextFontSize_NotMaxTimes;
            pos.y = this.m_fBtnTextPosY_NotMaxTimes;
        }
        _txtBtnTitle.transform.localPosition = pos;
    }
}
