// 广告形式（AdsPointCfg.style）
public enum AdsStyles
{
    /// <summary>
    /// AdsPointCfg casts its integer "style" to this type, so zero or other numbers pass unchecked.
    /// </summary>
    Banner = 1,
    Interstitial = 2,
    Video = 3,
}
