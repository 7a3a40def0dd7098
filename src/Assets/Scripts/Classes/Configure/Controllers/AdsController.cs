/*
 * Wraps the BELNERENIronSourceManager ad SDK behind config-driven calls for banner, interstitial
 * and rewarded video ads. Init must run first so that InitSDK can attach handlers to the SDK's
 * static events. Show then stores the caller's callback for the ad's style and starts the ad.
 * Later SDK events flow through OnAdsEvent, which updates per-style visibility, routes the state
 * to the stored callback (video through OnVideoEvent) and raises the static AdsEvent. The video
 * flow shares m_bCurVideoReward and m_curVideoCfg between Show and the reward-video handlers, and
 * a loading overlay opened in Show is closed by a GameTimer delay or by the video's Close event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdsController
{
    /// <summary>
    /// Payload for AdsEvent, which OnAdsEvent raises for every SDK event whether or not a callback
    /// is registered for the style.
    /// </summary>
    public class EventData : EventArgs
    {
        public AdsStyles Style;
        public AdsState State;
    }

    public static event EventHandler AdsEvent;

    public delegate void AdsCallback(AdsState state);

    /// <summary>
    /// Set to true or false by the loaded and failed-to-load handlers for each style; Show resets
    /// the video entry to false before each rewarded video.
    /// </summary>
    private Dictionary<AdsStyles, bool> m_mapAdsLoadState;

    /// <summary>
    /// Holds one callback per style. Each Show replaces the earlier callback for its style, and
    /// entries are never removed, so later SDK events for that style still reach the last callback
    /// given.
    /// </summary>
    private Dictionary<AdsStyles, AdsCallback> m_mapCB;

    /// <summary>
    /// Starts with all three styles set to false so that the indexer in AdsVisible finds each of
    /// them; only Open and Close events change it.
    /// </summary>
    private Dictionary<AdsStyles, bool> m_mapAdsVisible;

    /// <summary>
    /// Reset to false in Show and set to true by a Rewarded video event; OnVideoEvent reads it on
    /// Close to decide whether to report a reward.
    /// </summary>
    private bool m_bCurVideoReward;
    
    /// <summary>
    /// Set by every Show call, whatever its style; the reward-video handlers read its id for their
    /// stats events.
    /// </summary>
    private AdsPointCfg m_curVideoCfg;

    public AdsController()
    {
        m_mapAdsLoadState = new Dictionary<AdsStyles, bool>();
        m_mapCB = new Dictionary<AdsStyles, AdsCallback>();
        m_mapAdsVisible = new Dictionary<AdsStyles, bool>() { {AdsStyles.Banner,false},{AdsStyles.Interstitial,false},{AdsStyles.Video,false}};
    }

    public void Init()
    {
        this.InitSDK();
    }

    public void OnApplicationPause(bool isPaused)
    {
        BELNERENIronSourceManager.OnPause(isPaused);
    }

    /// <summary>
    /// Gates an ad point first by its rate, a percentage, and then by SDK readiness. With rate 30,
    /// a draw of 45 returns false and a draw of 12 goes on to the readiness check; a rate of 100 or
    /// more, or isRandom false, skips the draw.
    /// </summary>
    public bool CheckEnable(int cfgId, bool isRandom = true)
    {
        AdsPointCfg cfg = Configures.adsPoint[cfgId];
        if (isRandom && cfg.rate < 100)
        {
            int nRate = MTUtils.Random(1, 101);
            if (nRate > cfg.rate)
                return false;
        }
        return SDKAdsEnable(cfg.style);
    }

    /// <summary>
    /// Returns whether the ad was started; the callback later receives the state events for this
    /// ad's style.
    /// </summary>
    public bool Show(int cfgId, AdsCallback cb)
    {
        AdsPointCfg cfg = Configures.adsPoint[cfgId];
        AdsStyles style = cfg.style;
        //保存最近一次的广告配置信息
        m_curVideoCfg = cfg;

        m_mapCB[style] = cb;
        
        // Outside iOS and Android a video reward is faked at once. Rewarded and then Close pass
        // through OnAdsEvent synchronously, and because the Rewarded flag is set by then, the
        // video callback gets Rewarded and Close before Show returns.
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("======== =========== ========= OnAdsEventState: " + AdsState.Rewarded);
            OnAdsEvent(AdsStyles.Video, AdsState.Rewarded);
            OnAdsEvent(AdsStyles.Video, AdsState.Close);
            return true;
        }

        if (style == AdsStyles.Banner)
        {
            // Banner display is reported as started regardless of what the SDK does.
            BELNERENIronSourceManager.Instance.ShowBannerView(0, 0, 0, 0);
            return true;
        }
        else if (style == AdsStyles.Interstitial)
        {
            return BELNERENIronSourceManager.Instance.ShowInterstitialAd(cfg.id, 0, 0, 0);
        }
        else if (style == AdsStyles.Video)
        {
            //加菊花
            UIJuHuaMain jhUI = UIManager.GetInstance().GetUI(UIManager.eUIId.juhua_main) as UIJuHuaMain;
            // The overlay is closed by the one-second timer below or by OnVideoEvent on Close,
            // whichever comes first.
            jhUI.Open();
            //设置，菊花1秒超时
            GameTimer.GetInstance().ScheduleOnce((dt) => jhUI.Close(), 1f);
            Controllers.stats.Event(24001, StatsActionType.PV, cfg.id);
            // Both resets happen before the SDK call, so this video's Close handling only counts a
            // Rewarded event received after this point.
            m_bCurVideoReward = false;
            m_mapAdsLoadState[AdsStyles.Video] = false;
            return BELNERENIronSourceManager.Instance.ShowRewardedVideoAd(cfg.id, 0, 0, 0);
        }

        return false;
    }

    /// <summary>
    /// Central dispatch for all SDK events. Open and Close update visibility. The stored callback
    /// is reached only if Show registered one for the style, and AdsEvent is raised in every case
    /// after the callback.
    /// </summary>
    void OnAdsEvent(AdsStyles eStyle, AdsState state)
    {
        Debug.Log("OnAdsEvent ### #### Style:" + eStyle + "    State:" + state);
        if (state == AdsState.Open)
        {
            m_mapAdsVisible[eStyle] = true;
        }
        else if (state == AdsState.Close)
        {
            m_mapAdsVisible[eStyle] = false;
        }

        AdsCallback cb;
        if (m_mapCB.TryGetValue(eStyle, out cb))
        {
            if (eStyle == AdsStyles.Video)
            {
                OnVideoEvent(state);
            }
            else
            {
                if (cb != null) cb.Invoke(state);
            }
        }

        if (AdsEvent != null) AdsEvent.Invoke(this, new EventData() { Style = eStyle, State = state });
    }

    /// <summary>
    /// A Rewarded state only sets the flag and is not forwarded directly. On Close, a video that
    /// has not reported a reward yet has its callback delayed by 0.5 seconds; this gives a Rewarded
    /// event that arrives after Close time to set m_bCurVideoReward, and the lambda reads the flag
    /// again when it runs. Either way the callback sees Rewarded, if earned, before Close.
    /// </summary>
    void OnVideoEvent(AdsState state)
    {
        AdsCallback cb;
        if (m_mapCB.TryGetValue(AdsStyles.Video, out cb))
        {
            if (state == AdsState.Rewarded)
            {
                m_bCurVideoReward = true;
            }
            else if (state == AdsState.Close)
            {
                UIJuHuaMain jhUI = UIManager.GetInstance().GetUI(UIManager.eUIId.juhua_main) as UIJuHuaMain;
                jhUI.Close();
                if (!m_bCurVideoReward)
                {
                    //在关闭之后再回调。免得重新启动游戏。
                    GameTimer.GetInstance().ScheduleOnce((dt) =>
                    {
                        if (m_bCurVideoReward) cb?.Invoke(AdsState.Rewarded);
                        cb?.Invoke(AdsState.Close);

                    }, 0.5f);
                }
                else
                {
                    if (m_bCurVideoReward)
                        cb?.Invoke(AdsState.Rewarded);
                    cb?.Invoke(AdsState.Close);
                }
            }
            else
            {
                if (cb != null) cb.Invoke(state);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a style missing from the map; the constructor seeds Banner,
    /// Interstitial and Video.
    /// </summary>
    bool AdsVisible(AdsStyles eStyle)
    {
        return m_mapAdsVisible[eStyle];
    }

    /// <summary>
    /// Each SDK event is routed to a handler below that either records load state or forwards a
    /// state to OnAdsEvent. Initialize is called last, after all handlers are attached.
    /// </summary>
    private void InitSDK()
    {
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLoaded += BannerOnAdLoaded;

        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdFailedToLoad += BannerOnAdFailedToLoad;

        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdOpening += BannerOnAdOpening;

        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClosed += BannerOnAdClosed;

        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClick += BannerOnAdClick;

        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLeavingApplication += BannerOnAdLeavingApplication;

        /**   以下是插页式广告成功、失败、打开、关闭、点击事件的回调，可根据思路自行添加增减各种逻辑 */
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdLoaded += InterstitialOnAdLoaded;

        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdFailedToLoad += InterstitialOnAdFailedToLoad;

        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdOpening += InterstitialOnAdOpening;

        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClosed += InterstitialOnAdClosed;

        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClick += InterstitialOnAdClick;

        /**   以下是激励视频广告成功、打开、关闭、回调、点击事件的回调，可根据思路自行添加增减各种逻辑 */
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdLoaded += RewardVideoOnAdLoaded;

        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClosed += RewardVideoOnAdClosed;

        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdOpening += RewardVideoOnAdOpening;

        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdRewarded += RewardVideoOnAdRewarded;

        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClick += RewardVideoOnAdClick;
        
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoShowFailed += RewardViedeoOnFailed;

        BELNERENIronSourceManager.Initialize("YOUR_APP_KEY", true, "YOUR_ID_1", "YOUR_ID_2", "YOUR_ID_3");
    }

    private void BELNERENIronSourceManager_BELNERENIronSourceRewardVideoShowFailed()
    {
        
    }

    /// <summary>
    /// Requests a bottom banner or an interstitial; video has no branch here.
    /// </summary>
    void Load(AdsStyles eStyle)
    {
        if (eStyle == AdsStyles.Banner)
        {
            BELNERENIronSourceManager.Instance.RequestBanner(BELNERENIronSourceManager.BannerViewSize.BANNER, BELNERENIronSourceManager.BannerViewPostion.Bottom);
        }
        else if (eStyle == AdsStyles.Interstitial)
        {
            BELNERENIronSourceManager.Instance.RequestInterstitialAd(false);
        }
    }

    /// <summary>
    /// A banner counts as always available. The other two styles ask the SDK whether an ad is
    /// ready, and any other style is unavailable.
    /// </summary>
    private bool SDKAdsEnable(AdsStyles eStyles)
    {
        if (eStyles == AdsStyles.Banner)
        {
            return true;
        }
        else if (eStyles == AdsStyles.Interstitial)
        {
            return BELNERENIronSourceManager.Instance.IsInterstitialReady();
        }
        else if (eStyles == AdsStyles.Video)
        {
            return BELNERENIronSourceManager.Instance.IsRewardedVideoReady();
        }

        return false;
    }
    /// <summary>
    /// Load handlers only record state in m_mapAdsLoadState and raise no event.
    /// </summary>
    void InterstitialOnAdLoaded()
    {
        Debug.Log("CP:InterstitialOnAdLoaded");
        this.m_mapAdsLoadState[AdsStyles.Interstitial] = true;

    }
    void InterstitialOnAdFailedToLoad()
    {
        Debug.Log("CP:InterstitialOnAdFailedToLoad");
        this.m_mapAdsLoadState[AdsStyles.Interstitial] = false;
    }

    void InterstitialOnAdOpening()
    {
        Debug.Log("CP:InterstitialOnAdOpening");

        this.OnAdsEvent(AdsStyles.Interstitial, AdsState.Open);
    }

    void InterstitialOnAdClosed()
    {
        Debug.Log("CP:InterstitialOnAdClosed");

        this.OnAdsEvent(AdsStyles.Interstitial, AdsState.Close);
    }

    void InterstitialOnAdClick()
    {
        Debug.Log("CP:InterstitialOnAdClosed");

        this.OnAdsEvent(AdsStyles.Interstitial, AdsState.Click);
    }

    void RewardVideoOnAdLoaded()
    {
        Debug.Log("CP:RewardVideoOnAdLoaded");

        this.m_mapAdsLoadState[AdsStyles.Video] = true;
    }

    void RewardVideoOnAdOpening()
    {

        Debug.Log("CP:RewardVideoOnAdOpening");

        this.OnAdsEvent(AdsStyles.Video, AdsState.Open);
        // Each reward-video handler also sends a stats event tagged with the id of the config
        // passed to the last Show.
        Controllers.stats.Event(24005, StatsActionType.PV, m_curVideoCfg.id);
    }

    void RewardVideoOnAdClosed()
    {

        Debug.Log("CP:RewardVideoOnAdClosed");

        this.OnAdsEvent(AdsStyles.Video, AdsState.Close);
        Controllers.stats.Event(24003, StatsActionType.Close, m_curVideoCfg.id);
    }

    void RewardVideoOnAdRewarded()
    {

        Debug.Log("CP:RewardVideoOnAdRewarded");

        this.OnAdsEvent(AdsStyles.Video, AdsState.Rewarded);
        Controllers.stats.Event(24002, StatsActionType.Success, m_curVideoCfg.id);
    }

    void RewardVideoOnAdClick()
    {

        Debug.Log("CP:RewardVideoOnAdClick");

        this.OnAdsEvent(AdsStyles.Video, AdsState.Click);
        Controllers.stats.Event(24006, StatsActionType.Click, m_curVideoCfg.id);
    }
    /// <summary>
    /// Fail reaches OnVideoEvent's default branch, so the callback receives it directly, while the
    /// overlay stays up until its one-second timer closes it.
    /// </summary>
    public void RewardViedeoOnFailed()
    {

        Debug.Log("CP:RewardViedeoOnFailed");

        this.OnAdsEvent(AdsStyles.Video, AdsState.Fail);
        Controllers.stats.Event(24004, StatsActionType.Success, m_curVideoCfg.id);
    }

    void BannerOnAdLoaded()
    {

        Debug.Log("CP:BannerOnAdLoaded");

        this.m_mapAdsLoadState[AdsStyles.Banner] = true;
    }

    void BannerOnAdFailedToLoad()
    {

        Debug.Log("CP:BannerOnAdFailedToLoad");

        this.m_mapAdsLoadState[AdsStyles.Banner] = false;
    }

    void BannerOnAdOpening()
    {

        Debug.Log("CP:BannerOnAdOpening");

        this.OnAdsEvent(AdsStyles.Banner, AdsState.Open);
    }

    void BannerOnAdClosed()
    {

        Debug.Log("CP:BannerOnAdClosed");

        this.OnAdsEvent(AdsStyles.Banner, AdsState.Close);
    }

    void BannerOnAdClick()
    {
        Debug.Log("CP:BannerOnAdClick");

        this.OnAdsEvent(AdsStyles.Banner, AdsState.Click);
    }

    /// <summary>
    /// Only logged; this state is not forwarded to OnAdsEvent.
    /// </summary>
    void BannerOnAdLeavingApplication()
    {
        Debug.Log("CP:BannerOnAdLeavingApplication");
    }
}
