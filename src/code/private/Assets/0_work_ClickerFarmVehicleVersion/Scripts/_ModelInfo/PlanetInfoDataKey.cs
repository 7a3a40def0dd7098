// JSON keys of PlanetInfo (the ads times are also used by TrackInfo)
public static class PlanetInfoDataKey
{
    public const string ID = "id";
    public const string LOCK = "lock";
    public const string GOLD = "gold";
    public const string TRACKS = "tracks";
    public const string ADS_START = "adsStart";
    public const string ADS_END = "adsEnd";
}
