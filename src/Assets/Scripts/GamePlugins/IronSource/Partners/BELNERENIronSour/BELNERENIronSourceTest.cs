/*
 * Test MonoBehaviour for BELNERENIronSourceManager. Start subscribes a logging handler to each
 * banner, interstitial and rewarded-video event. OnApplicationPause forwards the pause state, and
 * OnGUI draws buttons that call the manager. Nothing here enforces an order of button presses.
 * Each press calls the manager directly, and the results arrive later through the subscribed
 * events.
 */
using UnityEngine;

public class BELNERENIronSourceTest : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Init Start");
        //register for ironsource events
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLoaded             += () => BannerOnAdLoaded();
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdFailedToLoad       += () => BannerOnAdFailedToLoad();
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdOpening            += () => BannerOnAdOpening();
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClosed             += () => BannerOnAdClosed();
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClick              += () => BannerOnAdClick();
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLeavingApplication += () => BannerOnAdLeavingApplication();

        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdLoaded             += () => InterstitialOnAdLoaded();
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdFailedToLoad       += () => InterstitialOnAdFailedToLoad();
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdOpening            += () => InterstitialOnAdOpening();
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClosed             += () => InterstitialOnAdClosed();
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClick              += () => InterstitialOnAdClick();

        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdLoaded              += () => RewardVideoOnAdLoaded();
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClosed              += () => RewardVideoOnAdClosed();
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdOpening             += () => RewardVideoOnAdOpening();
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdRewarded            += () => RewardVideoOnAdRewarded();
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClick               += () => RewardVideoOnAdClick();
    }

    /// <summary>
    /// Unity passes true when the app is paused or sent to the background and false when it
    /// resumes. The flag goes straight to the manager.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        BELNERENIronSourceManager.OnPause(isPaused);
    }

    /// <summary>
    /// Unity calls OnGUI several times per frame for layout and repaint events. GUILayout.Button
    /// returns true only for the event that carries the click, so one press makes one call.
    /// </summary>
    public void OnGUI()
    {
        if (GUILayout.Button("Init IS sdk", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("Init IS sdk");
            // Initialize is called through the type, while the load and show calls below go
            // through the Instance property.
            BELNERENIronSourceManager.Initialize("YOUR_APP_KEY", true,
                                            "YOUR_APP_ID",
                                            "YOUR_INTERSTITIAL_ID",
                                            "YOUR_REWARDED_VIDEO_ID");
        }
        if (GUILayout.Button("banner load", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("banner load");
            // Only requests a standard-size banner anchored at the bottom. Showing it is a
            // separate step, done by the "banner show" button.
            BELNERENIronSourceManager.Instance.RequestBanner(BELNERENIronSourceManager.BannerViewSize.BANNER,BELNERENIronSourceManager.BannerViewPostion.Bottom);
        }
        if (GUILayout.Button("banner show", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("banner show");
            BELNERENIronSourceManager.Instance.ShowBannerView(0L, 0, 0, 0);
        }
        if (GUILayout.Button("banner hide", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("banner hide");
            BELNERENIronSourceManager.Instance.HiddenBannerView();
        }

        if (GUILayout.Button("interstitial load", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("interstitial load");
            BELNERENIronSourceManager.Instance.RequestInterstitialAd(false);
        }
        if (GUILayout.Button("interstitial isReady", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("interstitial isReady");
            // Any result of this readiness check is neither used nor logged here. Only the button
            // label appears in the log.
            BELNERENIronSourceManager.Instance.IsInterstitialReady();
        }
        if (GUILayout.Button("interstitial show", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("interstitial show");
            BELNERENIronSourceManager.Instance.ShowInterstitialAd(0L, 0, 0, 0);
        }

        if (GUILayout.Button("video isReady", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("video isReady");
            // As with the interstitial check, any result is discarded. This harness has no button
            // that loads a rewarded video.
            BELNERENIronSourceManager.Instance.IsRewardedVideoReady();
        }
        if (GUILayout.Button("video show", GUILayout.Width(500), GUILayout.Height(200)))
        {
            Debug.Log("video show");
            BELNERENIronSourceManager.Instance.ShowRewardedVideoAd(0L, 0, 0, 0);
        }
        
        // These two buttons are drawn 100 by 100, smaller than the 500 by 200 buttons above.
        if(GUILayout.Button("ValidateIntegration", GUILayout.Width(100), GUILayout.Height(100))){
            Debug.Log("ValidateIntegration");
            BELNERENIronSourceManager.ValidateIntegration();
        }
        if(GUILayout.Button("SetAdaptersDebug", GUILayout.Width(100), GUILayout.Height(100))){
            Debug.Log("SetAdaptersDebug");
            BELNERENIronSourceManager.SetAdaptersDebug();
        }
    }

    #region Interstitial callback handlers

    /// <summary>
    /// Each handler only logs its event name with a "CP:" prefix, which shows in the log the order
    /// in which the manager raises its events.
    /// </summary>
    void InterstitialOnAdLoaded()
    {
        Debug.Log("CP:InterstitialOnAdLoaded");
    }

    void InterstitialOnAdFailedToLoad()
    {
        Debug.Log("CP:InterstitialOnAdFailedToLoad");
    }

    void InterstitialOnAdOpening()
    {
        Debug.Log("CP:InterstitialOnAdOpening");
    }

    void InterstitialOnAdClosed()
    {
        Debug.Log("CP:InterstitialOnAdClosed");
    }

    void InterstitialOnAdClick()
    {
        Debug.Log("CP:InterstitialOnAdClick");
    }

    #endregion	// interstitial callback handlers

    #region Rewarded Video callback handlers.

    void RewardVideoOnAdLoaded()
    {
        Debug.Log("CP:RewardVideoOnAdLoaded");
    }

    void RewardVideoOnAdOpening()
    {
        Debug.Log("CP:RewardVideoOnAdOpening");
    }

    void RewardVideoOnAdClosed()
    {
        Debug.Log("CP:RewardVideoOnAdClosed");
    }

    void RewardVideoOnAdRewarded()
    {
        Debug.Log("CP:RewardVideoOnAdRewarded");
    }
    void RewardVideoOnAdClick()
    {
        Debug.Log("CP:RewardVideoOnAdClick");
    }
    #endregion

    #region Banner callback handlers

    void BannerOnAdLoaded()
    {
        Debug.Log("CP:BannerOnAdLoaded");
    }
    void BannerOnAdFailedToLoad()
    {
        Debug.Log("CP:BannerOnAdFailedToLoad");
    }
    void BannerOnAdOpening()
    {
        Debug.Log("CP:BannerOnAdOpening");
    }
    void BannerOnAdClosed()
    {
        Debug.Log("CP:BannerOnAdClosed");
    }
    void BannerOnAdClick()
    {
        Debug.Log("CP:BannerOnAdClick");
    }
    void BannerOnAdLeavingApplication()
    {
        Debug.Log("CP:BannerOnAdLeavingApplication");
    }
    #endregion
   
}
