/*
 * Wraps the IronSource Unity agent for banner, interstitial and rewarded video ads, and sends a
 * usage report at most steps. Initialize sets consent and, on the first call with a non-empty key,
 * creates a persistent GameObject whose component becomes the singleton, subscribes to the SDK
 * callbacks, then starts the SDK. The Request and Show methods keep per-format loading flags and
 * timestamps. The SDK callbacks clear those flags, raise the static events the game subscribes to,
 * and can start new loads (interstitial retries, reload after close). Every report in this file
 * goes through ReportIronSourceAd into ReportIronSourceAdData, which adds durations and load
 * state, flattens the fields into a key=value string and hands it to an Android Java class.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Only the first component to wake becomes the singleton, so the per-format flags, timestamps and
/// report context below live on that one object.
/// </summary>
public class BELNERENIronSourceManager : MonoBehaviour
{
    /// <summary>
    /// IronSource SdK版本号
    /// </summary>
    public const string sdkVersion = "1.0.0";

    /// <summary>
    /// Awake renames the hosting object to this name, and Initialize looks it up with
    /// GameObject.Find before creating one, so the singleton's object can always be found by this
    /// name.
    /// </summary>
    private const string GameObject_Name = "IronSourceUtil";

    /// <summary>
    /// 是否同意GDPR协议
    /// </summary>
    private static bool isAgreeGDPR = true;

    /// <summary>
    ///  Retry to request
    /// </summary>
    private int ISRetryCount;
    
    /// <summary>
    /// Set only in Awake, by the first component to wake; Instance returns null until then.
    /// </summary>
    private static BELNERENIronSourceManager instance = null;
    /// <summary>
    /// Set true by the banner-loaded callback, and set false by a new RequestBanner or a failed
    /// load. ShowBannerView displays the banner only while this is true, and onNetWorkAviable
    /// re-requests while it is false.
    /// </summary>
    private bool isBannerAdLoaded = false;
    /// <summary>
    /// These loading flags stop duplicate requests for the same format. They also feed reserve2 of
    /// show-failure (10) reports, where a set flag gives 1.
    /// </summary>
    private bool isBannerAdLoading = false;
    private bool isInterstitialAdLoading = false;
    private bool isRewardedVideoAdLoading = false;
    /// <summary>
    /// Taken right after the actual SDK load call, in seconds; action 103/104 reports subtract it
    /// to get the load duration.
    /// </summary>
    private long requestBannerTime = 0;
    private long requestISTime = 0;
    /// <summary>
    /// Times of the latest request and show calls, including calls rejected by a guard. The 101 and
    /// 102 reports read these before they are overwritten, so they measure the gap since the
    /// previous call.
    /// </summary>
    private long lastCallRequestBannerTime = 0;
    private long lastCallRequestISTime = 0;
    private long lastCallShowBannerTime = 0;
    private long lastCallShowISTime = 0;
    private long lastCallShowRVTime = 0;
    /// <summary>
    /// Marks that the game wants a banner. Every RequestBanner call sets it, hide and destroy clear
    /// it, and onNetWorkAviable checks it.
    /// </summary>
    private bool isRequstBanner = false;

    private static string IronSourceAppKey = "";

    // ad source mediation
    private static int adSourceType = 0;
    // report
    private long bannerScene1 = 0;
    /// <summary>
    /// Context from the last Show call for each format. The later SDK callbacks (show, click,
    /// close) reuse these values in their reports, because the callbacks carry no such context
    /// themselves.
    /// </summary>
    private int bannerCid = 0;
    private int bannerCompletion = 0;
    private int bannerRetry_show = 0;
    private long interstitialScene1 = 0;
    private int interstitialCid = 0;
    private int interstitialCompletion = 0;
    private int interstitialRetry_show = 0;
    private long rewardVideoScene1 = 0;
    private int rewardVideoCid = 0;
    private int rewardVideoCompletion = 0;
    private int rewardVideoRetry_show = 0;

    /// <summary>
    /// RequestBanner maps these one to one onto IronSourceBannerSize; any other value falls back to
    /// BANNER.
    /// </summary>
    public enum BannerViewSize
    {
        BANNER = 0,
        LARGE = 1,
        RECTANGLE = 2,
        SMART = 3,
    };

    /// <summary>
    /// RequestBanner maps these onto IronSourceBannerPosition; values outside these two fall back
    /// to BOTTOM.
    /// </summary>
    public enum BannerViewPostion
    {
        Top = 1,
        Bottom = 2,
    };

    private static bool AdsReturnOnUnityEditor = false;

    /// <summary>
    /// The static constructor runs on first access and reads the current activity from Unity's
    /// player class, so touching instance_context needs the Android runtime.
    /// </summary>
    public static class SingletonHolder
    {
        public static AndroidJavaObject instance_context;
        static SingletonHolder()
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                instance_context = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }

    /// <summary>
    /// Static events for the game. In every handler except the rewarded availability one, the
    /// matching event fires only when it has a subscriber, and the handler's own bookkeeping runs
    /// either way.
    /// </summary>
    public static event Action BELNERENIronSourceInterstitialOnAdLoaded;
    public static event Action BELNERENIronSourceInterstitialOnAdFailedToLoad;
    public static event Action BELNERENIronSourceInterstitialOnAdOpening;
    public static event Action BELNERENIronSourceInterstitialOnAdClosed;
    public static event Action BELNERENIronSourceInterstitialOnAdClick;
    public static event Action BELNERENIronSourceInterstitialShowFailed;

    public static event Action BELNERENIronSourceRewardVideoOnAdLoaded;
    public static event Action BELNERENIronSourceRewardVideoOnAdOpening;
    public static event Action BELNERENIronSourceRewardVideoOnAdClosed;
    public static event Action BELNERENIronSourceRewardVideoOnAdRewarded;
    public static event Action BELNERENIronSourceRewardVideoOnAdClick;
    public static event Action BELNERENIronSourceRewardVideoShowFailed;

    public static event Action BELNERENIronSourceBannerOnAdLoaded;
    public static event Action BELNERENIronSourceBannerOnAdFailedToLoad;
    public static event Action BELNERENIronSourceBannerOnAdClick;
    public static event Action BELNERENIronSourceBannerOnAdOpening;
    public static event Action BELNERENIronSourceBannerOnAdClosed;
    public static event Action BELNERENIronSourceBannerOnAdLeavingApplication;

    public static BELNERENIronSourceManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Static, so it works without the singleton; it only passes the pause state on to the SDK.
    /// </summary>
    public static void OnPause(bool isPaused)
    {
        Debug.Log("OnPause = " + isPaused);
        IronSource.Agent.onApplicationPause(isPaused);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="appkey">IronSource广告平台ID，必须要通过此传入ironSource广告平台appkey，注意区分Android和IOS的设定</param>
    /// <param name="isAgreedGDPRPolicy">isAgreedGDPRPolicy是否同意GDPR协议</param>
    /// <param name="WMSDKAppid">WMSDK 广告平台ID，WMSDK广告开发者专用字段，请登录WMSDK广告平台获取appid</param>
    /// <param name="WMInterstitialSlotId">WMInterstitialSlotId和WMRewardVideoSlotId，WMSDK广告开发者专用字段，请登录WMSDK广告平台获取Interstitial和RewardVideo的slotId</param>
    /// <param name="WMRewardVideoSlotId"></param>
    public static void Initialize(string appkey, bool isAgreedGDPRPolicy, string WMSDKAppid = "", string WMInterstitialSlotId = "", string WMRewardVideoSlotId = "")
    {
        // 设置是否同意GDPR协议
        SetGDPRAgreedStaus(isAgreedGDPRPolicy);
        // 设置id
        IronSource.Agent.setUserId("");
        // Consent and the empty user id are set before this check, so they reach the SDK even when
        // the key is rejected.
        if (appkey == null || appkey == "")
        {
            Debug.Log("BELNERENIronSourceManager Initialize error: please input correct appkey");
            return;
        }
        // 初始化
        if (instance == null)
        {
            // Only the first call with a valid key creates the object and starts the SDK. Later
            // calls still update consent but skip this block, so the first key stays in effect.
            Debug.Log("Initialize IronSourceManager");
            // Reuses an existing object with the fixed name, and creates one otherwise.
            GameObject go = GameObject.Find(GameObject_Name);
            if (go == null)
                go = new GameObject(GameObject_Name);

            // AddComponent runs Awake at once on an active object, so instance is set and the SDK
            // callbacks are subscribed before init below can start any loading.
            if (go != null)
                go.AddComponent<BELNERENIronSourceManager>();

            IronSourceAppKey = appkey;
            Debug.Log("Initialize IronSourceManager " + IronSourceAppKey);
            IronSource.Agent.shouldTrackNetworkState(true);

            // 推荐传入所有业务，可以让Mediation排序控制更加灵活和精准
            IronSource.Agent.init(appkey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
        }
    }

    /// <summary>
    /// 同步GDPR协议设置
    /// </summary>
    /// <param name="isAgreed">isAgreed=true代表用户同意GDPR协议；isAgreed=false代表用户不同意GDPR协议</param>
    public static void SetGDPRAgreedStaus(bool isAgreed)
    {
        Debug.Log("BELNERENIronSourceManager SetGDPRAgreedStaus: " + isAgreed);
        // A local copy is kept because GetGDPRAgreedStaus returns this field rather than asking
        // the SDK; the field starts as true before any call.
        isAgreeGDPR = isAgreed;
        IronSource.Agent.setConsent(isAgreed);
    }

    /// <summary>
    /// 获取GDPR协议设置状态
    /// </summary>
    /// <returns></returns>
    public static bool GetGDPRAgreedStaus()
    {
        Debug.Log("BELNERENIronSourceManager GetGDPRAgreedStaus: " + isAgreeGDPR);
        return isAgreeGDPR;
    }

    private void Awake()
    {
        // A second component never replaces the first: it neither subscribes to callbacks nor
        // marks its object persistent.
        if (instance == null)
        {
            instance = this;
            if (!gameObject.name.Equals(GameObject_Name))
                gameObject.name = GameObject_Name;
            DontDestroyOnLoad(gameObject);
            // Subscribing only here binds each SDK callback once, to the singleton; a second
            // subscription would make every handler run twice.
            setupCallBacks();
            // This only marks the rewarded video as loading and reports it; no SDK load call is
            // made here.
            initRewardedVideoAd();
        }
    }

    void Start()
    {
        RegisteredNetWorkChangeReceiver();
    }

    /// <summary>
    /// The last requested size and position are kept so that onNetWorkAviable can repeat the same
    /// request.
    /// </summary>
    private BannerViewSize m_size;
    private BannerViewPostion m_position = BannerViewPostion.Bottom;

    /// <summary>
    /// 调用广告
    /// </summary>
    /// <param name="size">广告位尺寸BaNNER/LARGE/RECTANGLE/SMART等，注意：也不同的广告平台有不适配的尺寸，开发者可参考说明测试性获取</param>
    public void RequestBanner(BannerViewSize size, BannerViewPostion position)
    {
        // Set before the loading guard, so even a rejected call records that a banner is wanted,
        // and a later network recovery can retry it.
        isRequstBanner = true;
        m_size = size;
        m_position = position;
        // The 101 report runs before lastCallRequestBannerTime is updated, so its duration is the
        // seconds since the previous RequestBanner call, or 0 on the first call. Example: calls at
        // 1000 and 1030 give 30.
        ReportIronSourceAd("", 6, 101, true, 0, false);   //banner上报，101
        lastCallRequestBannerTime = GetTimeStamp();
        // not the same as google admob logic.
        if (isBannerAdLoading)
        {
            // While a load is in flight, the new size and position are still stored above, but no
            // second load starts.
            Debug.Log("BELNERENIronSourceManager RequestBanner warning:banner is loading");
            ReportIronSourceAd("", 6, 106, true, 0, false);   //banner上报，106
            return;
        }
        // These defaults cover enum values outside the named ones.
        IronSourceBannerSize mSize = IronSourceBannerSize.BANNER;
        if (size == BannerViewSize.BANNER)
        {
            mSize = IronSourceBannerSize.BANNER;
        }
        else if (size == BannerViewSize.LARGE)
        {
            mSize = IronSourceBannerSize.LARGE;
        }
        else if (size == BannerViewSize.RECTANGLE)
        {
            mSize = IronSourceBannerSize.RECTANGLE;
        }
        else if (size == BannerViewSize.SMART)
        {
            mSize = IronSourceBannerSize.SMART;
        }
        IronSourceBannerPosition mPosition = IronSourceBannerPosition.BOTTOM;
        if (position == BannerViewPostion.Bottom)
        {
            mPosition = IronSourceBannerPosition.BOTTOM;
        }
        else if (position == BannerViewPostion.Top)
        {
            mPosition = IronSourceBannerPosition.TOP;
        }
        IronSource.Agent.loadBanner(mSize, mPosition);
        // The request time is taken after the load call. The loaded flag is cleared so that
        // ShowBannerView reports failure until the loaded callback arrives.
        requestBannerTime = GetTimeStamp();
        isBannerAdLoaded = false;
        isBannerAdLoading = true;
        ReportIronSourceAd("", 6, 8, true, 0, false);   //banner上报，8
    }

    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="scene1"></param>
    /// <param name="cid"></param>
    /// <param name="completion"></param>
    /// <param name="retry_show"></param>
    public void ShowBannerView(long scene1 = 0, int cid = 0, int completion = 0, int retry_show = 0)
    {
        // Stored before anything else, so the later banner callback reports carry this context.
        bannerScene1 = scene1;
        bannerCid = cid;
        bannerCompletion = completion;
        bannerRetry_show = retry_show;
        // 广告展示Chance上报
        ReportAdShowChance(6, scene1, cid, completion, retry_show);
        // Set after the chance report, so that report measures the gap since the previous show
        // call.
        lastCallShowBannerTime = GetTimeStamp();
        // A banner is displayed only after its loaded callback has arrived. Otherwise a
        // show-failure (10) report goes out, and its reserve2 tells whether a load is in flight.
        if (isBannerAdLoaded)
        {
            ReportIronSourceAd("", 6, 1, true, 0, false, bannerScene1, bannerCid, bannerCompletion, bannerRetry_show);   //banner上报，1 show
            IronSource.Agent.displayBanner();
        }
        else
        {
            ReportIronSourceAd("", 6, 10, true, 0, false, scene1, cid, completion, retry_show);  //banner上报，10 show_failure
        }
    }

    public void HiddenBannerView()
    {
        // Clearing the wanted flag stops onNetWorkAviable from reloading. isBannerAdLoaded is left
        // as it is, so a later ShowBannerView still calls displayBanner.
        this.isRequstBanner = false;
        IronSource.Agent.hideBanner();
    }

    public void DestroyBannerView()
    {
        this.isRequstBanner = false;
        IronSource.Agent.destroyBanner();
        // The close report (7) reuses the context of the last ShowBannerView call.
        ReportIronSourceAd("", 6, 7, true, 0, false, bannerScene1, bannerCid, bannerCompletion, bannerRetry_show);   //banner上报，7 close
    }

    /// <summary>
    /// Subscribes to all three ad formats. Each handler below updates state, raises a game event or
    /// sends a report.
    /// </summary>
    private void setupCallBacks()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;

        // iS监听
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
    }

    private void initRewardedVideoAd()
    {
        // Reports the request (101) and the start of loading (8) without calling the SDK. The
        // availability handler is the only place that clears the flag set here.
        ReportIronSourceAd("", 5, 101, true, 0, false);
        if (isRewardedVideoAdLoading)
        {
            Debug.Log("BELNERENIronSourceManager RequestRewardedVideoAd warning: is loading");
            ReportIronSourceAd("", 5, 106, true, 0, false);
            return;
        }
        isRewardedVideoAdLoading = true;
        ReportIronSourceAd("", 5, 8, true, 0, false);
    }

    public bool IsRewardedVideoReady()
    {
        // Asks the SDK directly rather than reading isRewardedVideoAdLoading.
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// 显示激励广告（看视频送道具）
    /// </summary>
    /// <param name="scene1"></param>
    /// <param name="cid"></param>
    /// <param name="completion"></param>
    /// <param name="retry_show"></param>
    /// <returns>返回广告是否准备好, true:ok, false:not ok</returns>
    public bool ShowRewardedVideoAd(long scene1 = 0, int cid = 0, int completion = 0, int retry_show = 0)
    {
        rewardVideoScene1 = scene1;
        rewardVideoCid = cid;
        rewardVideoCompletion = completion;
        rewardVideoRetry_show = retry_show;
        // 广告展示Chance上报
        ReportAdShowChance(5, scene1, cid, completion, retry_show);
        lastCallShowRVTime = GetTimeStamp();
        // Readiness comes from the SDK. When no video is available, the method only reports
        // failure (10) and returns false; unlike interstitials, it starts no new load.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
            return true;
        }
        else
        {
            ReportIronSourceAd("", 5, 10, true, 0, false, scene1, cid, completion, retry_show);   //激励视频上报，10
            return false;
        }
    }

    /// <summary>
    /// 调用插屏(每次确保调用一次)
    /// </summary>
    /// <param name="isRetry">if true,means execute count is 1,if false,count 0</param>
    public void RequestInterstitialAd(bool isRetry = false)
    {
        ReportIronSourceAd("", 1, 101, true, 0, false);
        // Set after the 101 report above, so that report measures the seconds since the previous
        // RequestInterstitialAd call, or 0 on the first.
        lastCallRequestISTime = GetTimeStamp();
        // An ad the SDK already holds is kept; the call reports and returns without loading.
        if (IronSource.Agent.isInterstitialReady())
        {
            Debug.Log("BELNERENIronSourceManager RequestInterstitialAd warning: is loaded");
            ReportIronSourceAd("", 1, 105, true, 0, false);   //插屏上报，105
            return;
        }

        if (isInterstitialAdLoading)
        {
            Debug.Log("BELNERENIronSourceManager RequestInterstitialAd warning: is loading");
            ReportIronSourceAd("", 1, 106, true, 0, false);   //插屏上报，106
            return;
        }

        // ISRetryCount counts automatic retries from the failure handler, which passes true; any
        // other call resets it to 0. Trace: the first load fails at 0 and retries at 1, 2 and 3,
        // and a failure at 3 stops, giving four load attempts in all.
        if (isRetry)
        {
            this.ISRetryCount++;
        }
        else
        {
            this.ISRetryCount = 0;
        }

        IronSource.Agent.loadInterstitial();
        // Taken right after the load call, so 103/104 reports measure from here.
        requestISTime = GetTimeStamp();
        isInterstitialAdLoading = true;

        ReportIronSourceAd("", 1, 8, true, 0, false);   //插屏上报，8
    }

    /// <summary>
    /// 判断插屏广告是否存在
    /// </summary>
    /// <returns></returns>
    public bool IsInterstitialReady()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    /// <summary>
    /// 显示插屏
    /// </summary>
    /// <param name="scene1"></param>
    /// <param name="cid"></param>
    /// <param name="completion"></param>
    /// <param name="retry_show"></param>
    public bool ShowInterstitialAd(long scene1 = 0, int cid = 0, int completion = 0, int retry_show = 0)
    {
        interstitialScene1 = scene1;
        interstitialCid = cid;
        interstitialCompletion = completion;
        interstitialRetry_show = retry_show;
        // 广告展示Chance上报
        ReportAdShowChance(1, scene1, cid, completion, retry_show);
        lastCallShowISTime = GetTimeStamp();
        // Readiness comes from the SDK, so an ad is shown even if the local loading flag is stale.
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
            return true;
        }

        // The failure report comes before the new request, so its reserve2 shows whether a load
        // was already running at show time. RequestInterstitialAd then starts a load if none is
        // running.
        ReportIronSourceAd("", 1, 10, true, 0, false, scene1, cid, completion, retry_show);   //插屏上报，10
        RequestInterstitialAd(false);

        return false;
    }

    #region Banner callback handlers

    void BannerAdLoadedEvent()
    {
        // The game event fires before the flags are updated, so a subscriber that calls
        // ShowBannerView from it still sees isBannerAdLoaded as false and gets a failure report.
        Debug.Log("BannerAdLoadedEvent");
        //handle event for the loading of an ad
        if (BELNERENIronSourceBannerOnAdLoaded != null)
        {
            BELNERENIronSourceBannerOnAdLoaded();
        }
        isBannerAdLoading = false;
        isBannerAdLoaded = true;
        ReportIronSourceAd("", 6, 103, true, 0, false);   //banner上报，103
        // A show (1) report goes out on every successful load, with the context of the last
        // ShowBannerView call.
        ReportIronSourceAd("", 6, 1, true, 0, false, bannerScene1, bannerCid, bannerCompletion, bannerRetry_show);   //banner上报，1 show
    }

    void BannerAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("BannerAdLoadFailedEvent");
        //handle event for the failing of an ad to load
        if (BELNERENIronSourceBannerOnAdFailedToLoad != null)
        {
            BELNERENIronSourceBannerOnAdFailedToLoad();
        }

        // Both flags are reset so that a later RequestBanner, or onNetWorkAviable while the banner
        // is still wanted, can load again.
        isBannerAdLoading = false;
        isBannerAdLoaded = false;
        ReportIronSourceAd("", 6, 104, true, 1, false);   //banner上报，104
    }

    void BannerAdClickedEvent()
    {
        Debug.Log("BannerAdClickedEvent");
        //handle event for when an ad has been clicked (pressed)
        if (BELNERENIronSourceBannerOnAdClick != null)
        {
            BELNERENIronSourceBannerOnAdClick();
        }
    }

    void BannerAdScreenPresentedEvent()
    {
        Debug.Log("BannerAdScreenPresentedEvent");
        if (BELNERENIronSourceBannerOnAdOpening != null)
        {
            BELNERENIronSourceBannerOnAdOpening();
        }
    }

    void BannerAdScreenDismissedEvent()
    {
        Debug.Log("BannerAdScreenDismissedEvent");
        if (BELNERENIronSourceBannerOnAdClosed != null)
        {
            BELNERENIronSourceBannerOnAdClosed();
        }
    }

    void BannerAdLeftApplicationEvent()
    {
        Debug.Log("BannerAdLeftApplicationEvent");
        if (BELNERENIronSourceBannerOnAdLeavingApplication != null)
        {
            BELNERENIronSourceBannerOnAdLeavingApplication();
        }

        // Banner clicks are reported here as action 2, not in BannerAdClickedEvent.
        ReportIronSourceAd("", 6, 2, true, 0, false, bannerScene1, bannerCid, bannerCompletion, bannerRetry_show);   //banner上报，2
    }

    #endregion

    #region Interstitial callback handlers

    void InterstitialAdReadyEvent()
    {
        // Cleared before the 103 report, whose duration is measured from requestISTime.
        this.isInterstitialAdLoading = false;
        ReportIronSourceAd("", 1, 103, true, 0, false);   //插屏上报，103

        Debug.Log("InterstitialAdReadyEvent");
        //handle event for the loading of an ad
        if (BELNERENIronSourceInterstitialOnAdLoaded != null)
        {
            BELNERENIronSourceInterstitialOnAdLoaded();
        }
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("InterstitialAdLoadFailedEvent");
        //handle event for the failing of an ad to load
        if (BELNERENIronSourceInterstitialOnAdFailedToLoad != null)
        {
            BELNERENIronSourceInterstitialOnAdFailedToLoad();
        }
        // Cleared before the retry, because otherwise RequestInterstitialAd would stop at its
        // loading guard.
        isInterstitialAdLoading = false;
        if (this.ISRetryCount < 3)
        {
            this.RequestInterstitialAd(true);
        }
        ReportIronSourceAd("", 1, 104, true, 0, false);   //插屏上报，104
    }

    void InterstitialAdShowSucceededEvent()
    {
        Debug.Log("InterstitialAdShowSucceededEvent");
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("InterstitialAdShowFailedEvent");
        //handle event for when an ad fails to show
        if (BELNERENIronSourceInterstitialShowFailed != null)
        {
            BELNERENIronSourceInterstitialShowFailed();
        }
    }

    void InterstitialAdClickedEvent()
    {
        Debug.Log("InterstitialAdClickedEvent");
        //handle event for when an ad has been clicked (pressed)
        if (BELNERENIronSourceInterstitialOnAdClick != null)
        {
            BELNERENIronSourceInterstitialOnAdClick();
        }
        // Reported with the context stored by the last ShowInterstitialAd call.
        ReportIronSourceAd("", 1, 2, true, 0, false, interstitialScene1, interstitialCid, interstitialCompletion, interstitialRetry_show);   //插屏上报，2
    }

    void InterstitialAdOpenedEvent()
    {
        Debug.Log("InterstitialAdOpenedEvent");
        if (BELNERENIronSourceInterstitialOnAdOpening != null)
        {
            BELNERENIronSourceInterstitialOnAdOpening();
        }
        // The show (1) report for interstitials is sent when the ad opens, not when
        // showInterstitial is called.
        ReportIronSourceAd("", 1, 1, true, 0, false, interstitialScene1, interstitialCid, interstitialCompletion, interstitialRetry_show);   //插屏上报，1
    }

    void InterstitialAdClosedEvent()
    {
        Debug.Log("InterstitialAdClosedEvent");
        if (BELNERENIronSourceInterstitialOnAdClosed != null)
        {
            BELNERENIronSourceInterstitialOnAdClosed();
        }
        // The next interstitial starts loading as soon as one closes, with the retry count reset
        // to 0.
        RequestInterstitialAd(false);
        ReportIronSourceAd("", 1, 7, true, 0, false, interstitialScene1, interstitialCid, interstitialCompletion, interstitialRetry_show);   //插屏上报，7
    }

    #endregion

    #region RewardedVideo listeners

    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("RewardedVideoAdOpenedEvent");
        if (BELNERENIronSourceRewardVideoOnAdOpening != null)
        {
            BELNERENIronSourceRewardVideoOnAdOpening();
        }
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("RewardedVideoAdClosedEvent");
        if (BELNERENIronSourceRewardVideoOnAdClosed != null)
        {
            BELNERENIronSourceRewardVideoOnAdClosed();
        }
        // Rewarded video reports from here on reuse the context stored by the last
        // ShowRewardedVideoAd call.
        ReportIronSourceAd("", 5, 7, true, 0, false, rewardVideoScene1, rewardVideoCid, rewardVideoCompletion, rewardVideoRetry_show);   //激励视频上报，7
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {

        // The loading flag is cleared and 103 is reported only when the video became available and
        // the loaded event has a subscriber. A change to unavailable only logs.
        if (available && BELNERENIronSourceRewardVideoOnAdLoaded != null)
        {
            BELNERENIronSourceRewardVideoOnAdLoaded();
            isRewardedVideoAdLoading = false;
            ReportIronSourceAd("", 5, 103, true, 0, false);   //激励视频上报，103
        }
        Debug.Log("RewardedVideoAvailabilityChangedEvent" + available);
        
    }

    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("RewardedVideoAdStartedEvent");
        ReportIronSourceAd("", 5, 3, true, 0, false, rewardVideoScene1, rewardVideoCid, rewardVideoCompletion, rewardVideoRetry_show);   //激励视频上报，3
    }

    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("RewardedVideoAdEndedEvent");
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("RewardedVideoAdRewardedEvent");
        if (BELNERENIronSourceRewardVideoOnAdRewarded != null)
        {
            BELNERENIronSourceRewardVideoOnAdRewarded();
        }
        // The game event fires before the report, so the reward handler runs even if reporting
        // fails.
        ReportIronSourceAd("", 5, 4, true, 0, false, rewardVideoScene1, rewardVideoCid, rewardVideoCompletion, rewardVideoRetry_show);   //激励视频上报，4
    }

    void RewardedVideoAdClickedEvent(IronSourcePlacement placement)
    {
        // Unlike the other handlers, this one reports before it raises the game event.
        ReportIronSourceAd("", 5, 2, true, 0, false, rewardVideoScene1, rewardVideoCid, rewardVideoCompletion, rewardVideoRetry_show);   //激励视频上报，2
        if (BELNERENIronSourceRewardVideoOnAdClick != null)
        {
            BELNERENIronSourceRewardVideoOnAdClick();
        }
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("RewardedVideoAdShowFailedEvent");
        if (BELNERENIronSourceRewardVideoShowFailed != null)
        {
            BELNERENIronSourceRewardVideoShowFailed();
        }
    }

    #endregion

    #region Report

    /// <summary>
    /// 广告展示Chance信息上报
    /// </summary>
    /// <param name="scene">场景：插屏传1, 激励视频传5, Banner传6</param>
    /// <param name="scene1"></param>
    /// <param name="cid"></param>
    /// <param name="completion"></param>
    /// <param name="retry_show"></param>
    public void ReportAdShowChance(int scene, long scene1, int cid, int completion, int retry_show)
    {
        // Sends action 102 with the caller's scene code and context; each Show method calls it
        // first.
        ReportIronSourceAd("", scene, 102, true, 0, false, scene1, cid, completion, retry_show);   // 广告展示Chance上报
    }

    /// <summary>
    /// 激励视频按钮显示时Chance上报
    /// </summary>
    /// <param name="available">按钮是否可用</param>
    public void ReportRewardVideoBtnAvailable(bool available)
    {
        int action = 6; // 按钮隐藏上报action为6，按钮显示上报action为11
        if (available)
        {
            action = 11; // 按钮显示上报action为11
        }
        // Uses the short overload, so scene1, cid, completion and retry_show are all sent as 0.
        ReportIronSourceAd("", 5, action, true, 0, false);
    }
    /// <summary>
    /// 上报IronSource运营数据
    /// </summary>
    /// <param name="adapterName">广告平台名</param>
    /// <param name="scene">插屏传1, 激励视频传5, Banner传6</param>
    /// <param name="action">101广告请求执行; 102 广告展示Chance; 103 广告请求成功 ;104 广告请求失败; 1 展示;2 点击;7 关闭 </param>
    /// <param name="commercial">商业化标记(true:代表商业化接口;false:内部接口)</param>
    /// <param name="failure">type:非必传,String类型;--> 0：无网络，1：广告被关，2：视频看一半退游戏，3：当前已经有广告了，4：广告平台错误返回，5：广告平台没有填充，6：超时，7：其他错误;</param>
    /// <param name="remove_ads">是否已关闭广告权益(rue or false)</param>
    /// <param name="scene1">广告在同一个位置展示次数</param>
    /// <param name="cid">运营位id</param>
    /// <param name="completion">事件的完成度（开发者提供发送的事件到完成这个事件的进度:成功还是失败）0:完成;1:失败</param>
    /// <param name="retry_show">重试的次数0:完成;1:失败次数</param>
    public void ReportIronSourceAd(string adapterName, int scene, int action, bool commercial, int failure, bool remove_ads, long scene1 = 0, int cid = 0, int completion = 0, int retry_show = 0)
    {
        // ad_source stays 0 unless adapterName equals the one literal checked below; the calls in
        // this file pass an empty name.
        int ad_source = 0; // 广告来源
        if (adapterName == "WMSDK")
        {
            ad_source = 10;
        }

        ReportIronSourceAdData(adapterName, scene, action, ad_source, commercial, failure, remove_ads, scene1, cid, completion, retry_show);
    }

    public void ReportIronSourceAdData(string adapterName, int scene, int action, int ad_source, bool commercial, int failure, bool remove_ads, long scene1 = 0, int cid = 0, int completion = 0, int retry_show = 0)
    {
        // reserve1 holds a duration in seconds that depends on action and scene. It stays 0 for
        // combinations not handled below, for example a rewarded video 103 or 101.
        long load_duration = 0;
        // 展示失败时：1 广告加载中，2 广告未在加载；其他情况为0
        int meta = 0;
        long current_time2 = GetTimeStamp();
        // For show failures, meta is 2 by default and 1 if that format's loading flag is set.
        // Example: ShowInterstitialAd while a load runs gives 1, and with no load running it gives
        // 2.
        if (action == 10)
        {
            meta = 2;
            if (scene == 1)
            {
                if (this.isInterstitialAdLoading)
                {
                    meta = 1;
                }
            }
            else if (scene == 5)
            {
                if (this.isRewardedVideoAdLoading)
                {
                    meta = 1;
                }
            }
            else if (scene == 6)
            {
                if (this.isBannerAdLoading)
                {
                    meta = 1;
                }
            }
        }
        else if (action == 103 || action == 104)
        {
            if (scene == 1)
            {
                load_duration = current_time2 - requestISTime;
            }
            else if (scene == 6)
            {
                load_duration = current_time2 - requestBannerTime;
            }
        }
        else if (action == 101)
        {
            // A zero last-call time means no earlier call, so the duration stays 0.
            if (scene == 1 && lastCallRequestISTime > 0)
            {
                load_duration = current_time2 - lastCallRequestISTime;
            }
            else if (scene == 6 && lastCallRequestBannerTime > 0)
            {
                load_duration = current_time2 - lastCallRequestBannerTime;
            }
        }
        else if (action == 102)
        {
            if (scene == 1 && lastCallShowISTime > 0)
            {
                load_duration = current_time2 - lastCallShowISTime;
            }
            else if (scene == 5 && lastCallShowRVTime > 0)
            {
                load_duration = current_time2 - lastCallShowRVTime;
            }
            else if (scene == 6 && lastCallShowBannerTime > 0)
            {
                load_duration = current_time2 - lastCallShowBannerTime;
            }
        }
        // Read again separately from current_time2; both are whole seconds from GetTimeStamp.
        long current_time1 = (int)GetTimeStamp();
        // Dictionary.Add throws on a duplicate key, so each field name appears exactly once in the
        // report.
        Dictionary<string, object> dr = new Dictionary<string, object>();
        dr.Add("uptime2", current_time1); // unix时间(时间戳，秒)
        dr.Add("player_time", current_time1.ToString()); // 玩家系统时间(字符串;与游戏私有数据中UPTIME一致)
        dr.Add("scene", scene); // 插屏广告场景
        dr.Add("action", action); // 广告动作
        dr.Add("ad_source", ad_source); // 广告来源
        dr.Add("commercial", commercial ? 1 : 0); // 商业化标记(1:代表商业化接口;0:内部接口)
        dr.Add("failure", failure); // 请求失败原因
        dr.Add("remove_ads", remove_ads ? 1 : 0); // 是否已关闭广告权益(1:已关闭广告;0:未关闭广告)
        dr.Add("reserve1", (int)load_duration); // 备用字段1    Int类型(请求或展示到当前的时长; 值=当前时间-开始时间)
        dr.Add("reserve2", meta); // 展示失败时的加载状态
        dr.Add("reserve3", adapterName != null ? adapterName : ""); // 调广告时使用广告平台标识符
        dr.Add("reserve4", ""); // 备用字段4
        dr.Add("scene1", scene1); // 广告在同一个位置被展示的次数
        dr.Add("cid", cid); // 客户端开关点shealth上报的客户端开关点位置字段值
        dr.Add("completion", completion); // 事件的完成度（开发者提供发送的事件到完成这个事件的进度:成功还是失败）0:完成;1:失败
        dr.Add("retry_show", retry_show); // 重试的次数0:完成;1:失败次数
        dr.Add("mediation_type", 2);
        string tableName = "cmplaysdk_ads";
        ReportInfocDictionaryData(tableName, dr);
    }

    public void ReportInfocDictionaryData(string tableName, Dictionary<string, object> reportDict)
    {
        // Joins the entries as key=value pairs separated by &. Values go through string
        // concatenation, so a null becomes empty text. Example: scene 1 and action 101 give
        // scene=1&action=101.
        StringBuilder buf = new StringBuilder();
        int loop = 0;
        foreach (var item in reportDict)
        {
            // The counter puts & only between entries, never before the first one.
            if (loop > 0)
            {
                buf.Append("&");
            }
            buf.Append(item.Key + "");
            buf.Append("=");
            buf.Append(item.Value + "");
            loop++;
        }
        ReportData(tableName, buf.ToString());
    }

    public long GetTimeStamp(bool bSecondsflag = true)
    {
        // Seconds by default, or milliseconds, since the Unix epoch in UTC. Convert.ToInt64 rounds
        // the fractional value to the nearest whole number instead of truncating it. All
        // timestamps in this file use the seconds form.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret = 0;
        if (bSecondsflag)
        {
            ret = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        }
        return ret;
    }

    /// <summary>
    /// Created on the first ReportData call and then reused. It holds an AndroidJavaClass, so only
    /// static Java methods are called through it.
    /// </summary>
    AndroidJavaObject reportUtils;

    public void ReportData(string tableName, string data)
    {
        if (reportUtils == null)
        {
            reportUtils = new AndroidJavaClass("com.privifen.internalpush.BELNERENReportUtils");
        }

        if (reportUtils != null)
        {
            // Each report becomes one static Java call with the table name and the flattened
            // string.
            reportUtils.CallStatic("reportData", new object[] { tableName, data });
        }
    }

    #endregion

    /// <summary>
    /// 设置证实集成而添加的测试组
    /// </summary>
    public static void ValidateIntegration()
    {
        // Turns on adapter debug output first, then asks the SDK to validate the integration.
        IronSource.Agent.setAdaptersDebug(true);
        IronSource.Agent.validateIntegration();
    }

    /// <summary>
    ///  Set this method in order the enable the display of your adapters debug message also in the native log.
    /// </summary>
    public static void SetAdaptersDebug()
	{
		IronSource.Agent.setAdaptersDebug(true);
	}

    public void RegisteredNetWorkChangeReceiver()
    {
    }

    public void onNetWorkAviable(string networkType)
    {
        Debug.Log("BELNERENIronSourceManager onNetWorkAviable networkType:" + networkType);
        // If a load is already running, RequestInterstitialAd's own guard stops a duplicate.
        if (!IsInterstitialReady())
        {
            RequestInterstitialAd(false);
        }
        // Repeats the last banner request only when a banner is still wanted and not yet loaded;
        // hide and destroy clear the wanted flag.
        if (this.isRequstBanner && !this.isBannerAdLoaded)
        {
            RequestBanner(m_size, m_position);
        }
    }
}
