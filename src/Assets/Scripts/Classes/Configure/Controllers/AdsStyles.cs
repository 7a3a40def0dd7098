// Kind of ad of an ads point (AdsPointCfg.style).
public enum AdsStyles
{
    Banner = 0,
    Interstitial = 1,
    Video = 2,
}
