/*
 * Controls one track tile on the big map. UIBigMapMain pushes state into it through SetTrack,
 * SetLocked, SetCanUnlock and SetTextColorAndSize during each refresh. A tap on a locked tile that
 * can be unlocked opens the district unlock confirm. A tap on an unlocked tile shows its enter
 * button, and Update counts that down and hides it again. The enter button closes the map and
 * enters the tile's district through MapManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIBigMapTrackInfo : MonoBehaviour 
{
    public Button _btnLock;

    public GameObject _groupLock;

    public GameObject _goBlock;

    public Image _imgBlock_bg;

    public Image _imgBlock_Main;

    public GameObject _containerMainContent;

    public Image _imgBlock;

    public UIBlock _block;

    public GameObject _Content;

    public GameObject _containerUnlockPrice;

    public GameObject _containerUnLockPrice;

    public GameObject _containerProfitAndTime;

    public GameObject _txtIsCurDistrict;

    public GameObject _subcontainerProfitAndTime;

    public UIStars _starsPrestige;

    public Text _txtTrackName;

    public Text _txtCurOfflineGain;

    public Text _txtAdsProfitLeftTime;

    public Text _txtIsCurTrack;

    /// <summary>
    /// Read by OnClickMe to choose between the unlock path and the enter-button path; set only
    /// through SetLocked.
    /// </summary>
    public bool m_bLocked = true;
    private District m_District;

    public Button _imgLock;
    public Text _txtUnlockPrice;
    public Text _txtUnlockPriceTitle;
    public Image _imgUnlockCoinType;
    public Image _imgProfitCoinType;
    public Image _imgDataBg;

    public Text _txtAdsPromote;
    public Text _txtOfflineGain;
    public Button _btnEnter;

    private bool m_bCanUnlock;

    /// <summary>
    /// Seconds left before the enter button hides. It stays at 0 until a tap, and a repeat tap
    /// resets it to the full 1.5.
    /// </summary>
    private float m_fBtnEnterShowTime;

    private UIBigMapMain _uiBigMapMain;

    private Vector3 vecTempScale = new Vector3();

    public GameObject _containerEffect;

    private bool m_bClickMe = false;

	void Start () 
    {
        _txtUnlockPriceTitle.text = Configures.GetInfo(10010);
        _txtAdsPromote.text = Configures.GetInfo(10066);
        _txtOfflineGain.text = Configures.GetInfo(10067);
        _txtIsCurTrack.text = Configures.GetInfo(10003);
        _btnEnter.transform.GetComponentInChildren<Text>().text = Configures.GetInfo(10068);

        // Cached here for CloseAllEnterButton calls. The big map UI must be registered with
        // UIManager before this Start runs.
        _uiBigMapMain = UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
        SetEnterButtonVisible(false); // shown only for 1.5 s after a tap on an unlocked track
	}
	
    void LoadResources()
    {
        // Requires m_District to be set, which is why it runs only from SetTrack.
        _imgBlock_Main.sprite = ResourceManager.GetInstance().GetBigMapTrackSpr(m_District.GetId());
    }

    void Update()
    {
        // Idle while the timer is 0 or less. After a tap it starts at 1.5 and, at 60 fps, reaches
        // zero after about 90 frames, when the button is hidden.
        if(this.m_fBtnEnterShowTime <= 0)
        {
            return;
        }

        this.m_fBtnEnterShowTime -= Time.deltaTime;

        if(this.m_fBtnEnterShowTime <= 0)
        {
            SetEnterButtonVisible(false);
        }
    }

    #region 设置和获取UITrackInfo
    public void SetTrack(District district)
    {
        this.m_District = district;

        LoadResources();
    }

    public District GetTrack()
    {
        return this.m_District;
    }
    #endregion

    #region Common Set Functions

    public void SetUnlockPrice(double nPrice)
    {
        _txtUnlockPrice.text = GalsaRelMath.GetFormatMoney(nPrice);
    }

    public void UpdateStarLevel()
    {
        // Needs SetTrack to have been called first, since it reads m_District.
        _starsPrestige.SetStarLevel(m_District.GetPrestigeTimes());
    }

    public void SetLocked(bool bLocked)
    {
        // Toggles between the price container and the profit container. SetCanUnlock writes the
        // same price container, so whichever of the two runs last decides its visibility.
        _containerUnLockPrice.SetActive(bLocked);
        _containerProfitAndTime.SetActive(!bLocked);

        m_bLocked = bLocked;
    }

    public bool GetCanUnlock()
    {
        return this.m_bCanUnlock;
    }

    public void SetCanUnlock(bool bCan)
    {
        m_bCanUnlock = bCan;

        _containerUnLockPrice.SetActive(m_bCanUnlock);
    }
    #endregion

    #region button事件

    public void OnClickMe()
    {
        // Other tiles' enter buttons are hidden first, so at most this tile's button stays open.
        _uiBigMapMain.CloseAllEnterButton(this);

        if(m_bLocked)
        {
            if(m_bCanUnlock)
            {
                UIBigMapMain uiBigMapMain = UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
                uiBigMapMain.PreUnLockDistrict(m_District);
            }
        }
        else
        {
            SetEnterButtonVisible(true);
            m_fBtnEnterShowTime = 1.5f;
        }
    }

    public void OnClick_Enter()
    {
        _uiBigMapMain.CloseAllEnterButton(null);

        // A loading progress of 1.5 runs only when the tile's district differs from MapManager's
        // current one. The map is closed before EnterDistrict is called.
        if(!(this.m_District == MapManager.s_Instance.GetCurDistrict()))
        {
            UILoading.s_Instance.BeginProgress(1.5f);
        }
        UIBigMapMain uiBigMapMain = UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
        uiBigMapMain.CloseBigMap();

        MapManager.GetInstance().EnterDistrict(this.m_District.GetBoundPlanet().GetId(), m_District.GetId(), false);
    }

    #endregion

    #region 星球解锁相关方法
    // 设置是否星球解锁
    public void SetPlanetUnlock(bool bUnlock)
    {
        // Unlocked shows the main content and resets both block images to white. Locked only hides
        // the content and leaves the colors unchanged.
        if(bUnlock)
        {
            _containerMainContent.SetActive(true);
           _imgBlock_Main.color = Color.white;
           _imgBlock_bg.color = Color.white;
        }
        else
        {
            _containerMainContent.SetActive(false);
        }
    }
    #endregion

    public void SetTextColorAndSize(bool bCurTrack)
    {
        if(bCurTrack)
        {
            // The components are assigned afterwards, so the final color is r 0, g 0.915, b 0.155,
            // a 1. The current track also gets its content scaled to 1.1 in x and y, while others
            // go back to 1.
            Color clr = new Color(0, 233, 39);
            clr.r = 0f;
            clr.g = 0.9150943f;
            clr.b = 0.1545239f;
            clr.a = 1;

            _txtTrackName.color = clr;
            _txtCurOfflineGain.color = clr;
            _txtAdsProfitLeftTime.color = clr;
            _txtIsCurTrack.color = clr;
            _txtUnlockPrice.color = clr;
            _txtAdsPromote.color = clr;

            vecTempScale.x = 1.1f;
            vecTempScale.y = 1.1f;
            vecTempScale.z = 1f;

            _containerMainContent.transform.localScale = vecTempScale;
        }
        else
        {
            _txtTrackName.color = Color.white;
            _txtCurOfflineGain.color = Color.white;
            _txtAdsProfitLeftTime.color = Color.white;
            _txtIsCurTrack.color = Color.white;
            _txtUnlockPrice.color = Color.white;
            _txtAdsPromote.color = Color.white;

            vecTempScale.x = 1f;
            vecTempScale.y = 1f;
            vecTempScale.z = 1f;

            _containerMainContent.transform.localScale = vecTempScale;
        }
    }

    #region GetSet
    public Button GetButtonLock()
    {
        return this._btnLock;
    }

    #endregion

    public void SetEnterButtonVisible(bool bVisible)
    {
        this._btnEnter.gameObject.SetActive(bVisible);
    }
}
