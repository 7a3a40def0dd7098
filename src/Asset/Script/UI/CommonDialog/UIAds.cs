/*
 * Drives the ad-boost panel and the ad timer shown on the bottom buttons bar. Start fetches the
 * bottom bar's text and title objects, so RefreshInfo needs Start to have run. MainLoop refreshes
 * every tick once a district exists; the panel details are filled only while it is visible, while
 * the bottom bar is updated every time.
 */
using Spine.Unity;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class UIAds : UIBase {
	public Button _btnWatchAds;
	public Text _txtTotalLeftTime;
	public Text _txtTitle;
	public Text _txtDesc;
	public Image _imgProgressBar;
	
	public Text _txtAdsLeftTime_Bottom;
	public GameObject _containerPromoteTitle_Bottom;

	void Start () {
		UIBottomButtonsContainer ui =
			(UIBottomButtonsContainer) UIManager.GetInstance().GetUI(UIManager.eUIId.bottom_buttons_container);
		this._txtAdsLeftTime_Bottom = ui.GetAdsLeftTimeText();
		this._containerPromoteTitle_Bottom = ui.GetAdsPromoteTitleContainer();

		_txtTitle.text =  Configures.GetInfo(10052);
		_btnWatchAds.transform.GetComponentInChildren<Text>().text =  Configures.GetInfo(10053);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void MainLoop()
	{
		// Skips refreshing until the map manager and a current district exist, since RefreshInfo
		// reads the district without a check.
		if (MapManager.GetInstance() == null || MapManager.GetInstance().GetCurDistrict() == null)
		{
			return;
		}

		this.RefreshInfo();
	}
	
	public void OpenAdsMain()
	{
		SetVisible(true);
		RefreshInfo();
		ShowOpenAnimaiton(_containerUI);
	}

	public void CloseAdsMain()
	{
		SetVisible(false);
		
		Controllers.stats.Event(11103, StatsActionType.Close);
	}

	public void OnClickButton_WatchAds()
	{
		Controllers.stats.Event(11002, StatsActionType.Click);

		Controllers.stats.Event(11103, StatsActionType.Click);
		// On Rewarded the current planet's tracks are promoted, the district's ad loop runs and
		// the panel refreshes; Ready is recorded as a failure.
		Controllers.ads.Show(102, state =>
		{
			if (state == AdsState.Rewarded)
			{
				MapManager.GetInstance().PromoteTracksOfThisPlanet(MapManager.GetInstance().GetCurPlanet().GetId());
				MapManager.GetInstance().GetCurDistrict().AdsLoop();
				this.RefreshInfo();
				
				Controllers.stats.Event(11103, StatsActionType.Success);
			}else if(state == AdsState.Ready)
			{
				Controllers.stats.Event(11103, StatsActionType.Fail);
			}
		});
	}

	public void RefreshInfo()
	{
		District districtCur = MapManager.GetInstance().GetCurDistrict();

		string strLeftTime = "";
		
		string strTotalTime = GalsaRelMath.FormatTime(AdsManager.GetInstance().GetAdsTimeMax());
        
		double dLeftTime = 0;
		
		// A positive start timestamp means a boost is running: the bottom bar shows its remaining
		// time instead of the promote title.
		if (districtCur.GetAdsStartTimeStamp() > 0)
		{
			dLeftTime = districtCur.GetAdsLeftTime();
			strLeftTime = GalsaRelMath.FormatTime((int)dLeftTime);
			_txtAdsLeftTime_Bottom.text = strLeftTime;
			_containerPromoteTitle_Bottom.SetActive(false);
			_txtAdsLeftTime_Bottom.gameObject.SetActive(true);
		}
		else
		{
			_txtAdsLeftTime_Bottom.gameObject.SetActive(false);
			_containerPromoteTitle_Bottom.SetActive(true);
		}

		if (IsVisible())
		{
			int nEffectTime = AdsManager.GetInstance().GetAdsEffectTime();

			float fAdsPromote = AdsManager.GetInstance().GetAdsPromote();
			_txtDesc.text = Configures.GetInfo(12002, GalsaRelMath.FormatTime(nEffectTime), fAdsPromote);

			if (districtCur.GetAdsStartTimeStamp() > 0)
		    {
			    _txtTotalLeftTime.text = strLeftTime + " / " + strTotalTime;
			    // Fill is remaining over maximum time, e.g. 900 of 3600 seconds gives 0.25.
			    _imgProgressBar.fillAmount = (float)(dLeftTime/AdsManager.GetInstance().GetAdsTimeMax());
			    
		    }
		    else
		    {
			    _txtTotalLeftTime.text = "0" + " / " + strTotalTime;
			    _imgProgressBar.fillAmount = 0;
		    }	
		}
	}

	public Button GetButtonWatchAds()
	{
		return _btnWatchAds;
	}
}
