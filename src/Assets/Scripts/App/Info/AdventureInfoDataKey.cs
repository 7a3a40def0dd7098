// JSON keys of AdventureInfo
public static class AdventureInfoDataKey
{
    public const string ID = "id";
    public const string START_TIME = "start";
    public const string END_TIME = "end";
    /// <summary>
    /// These strings are the key names in the save JSON, so changing a value no longer matches keys
    /// already saved.
    /// </summary>
    public const string ADS_START_COOLDOWN = "adsStart";
    public const string ADS_END_COOLDOWN = "adsEnd";
    public const string RESET_TIME = "reset";
    public const string COUNT = "count";
    public const string LIST = "list";
}
