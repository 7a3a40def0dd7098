// Stands for the IronSource SDK's agent (IronSource.Agent) as BELNERENIronSourceManager calls it.
// No network: a rewarded video is always available, and showing one raises opened, rewarded and closed
// on the following frames; an interstitial is ready one frame after loadInterstitial and plays out the
// same way; a banner is loaded one frame after loadBanner. Settings (consent, user id, debug) are taken
// and change nothing.
public class IronSource
{
    static readonly IronSource s_agent = new IronSource();

    bool m_bInterstitialReady;

    public static IronSource Agent
    {
        get { return s_agent; }
    }

    public void init(string appKey, params string[] adUnits)
    {
        IronSourceEvents.PostVideoAvailable();
    }

    public void setConsent(bool consent) { }

    public void setUserId(string userId) { }

    public void shouldTrackNetworkState(bool track) { }

    public void setAdaptersDebug(bool enabled) { }

    public void validateIntegration() { }

    public void onApplicationPause(bool pause) { }

    /// <summary>
    /// This always answers true; the IronSource SDK answers true only once a rewarded video has
    /// loaded.
    /// </summary>
    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public void showRewardedVideo()
    {
        IronSourceEvents.PostVideoShow();
    }

    public void loadInterstitial()
    {
        IronSourceEvents.PostInterstitialReady(() => m_bInterstitialReady = true);
    }

    public bool isInterstitialReady()
    {
        return m_bInterstitialReady;
    }

    public void showInterstitial()
    {
        if (!m_bInterstitialReady) return;
        m_bInterstitialReady = false;
        IronSourceEvents.PostInterstitialShow();
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        IronSourceEvents.PostBannerLoaded();
    }

    public void displayBanner() { }

    public void hideBanner() { }

    public void destroyBanner() { }
}
