// Stands for the IronSource SDK's small types as BELNERENIronSourceManager uses them: IronSourceAdUnits
// (ad unit names for init), IronSourceBannerSize, IronSourceBannerPosition, IronSourceError (the
// argument of the failure events) and IronSourcePlacement (the argument of the reward/click events).
public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO { get { return "rewardedvideo"; } }
    public static string INTERSTITIAL { get { return "interstitial"; } }
    public static string BANNER { get { return "banner"; } }
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");
    public static readonly IronSourceBannerSize LARGE = new IronSourceBannerSize("LARGE");
    public static readonly IronSourceBannerSize RECTANGLE = new IronSourceBannerSize("RECTANGLE");
    public static readonly IronSourceBannerSize SMART = new IronSourceBannerSize("SMART");

    readonly string m_name;

    IronSourceBannerSize(string name)
    {
        m_name = name;
    }

    public override string ToString()
    {
        return m_name;
    }
}

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}

// No caller reads a member of these two; they only travel with the events.
public class IronSourceError
{
}

public class IronSourcePlacement
{
}
