// JSON keys of EnergyLockInfo
public static class EnergyLockInfoDataKey
{
    public const string ID = "id";
    public const string LV = "lv";
    public const string STATE = "state";
    /// <summary>
    /// START_UNLOCK and END_UNLOCK use the same strings, start and end, that the adventure and item
    /// key classes use for their time keys.
    /// </summary>
    public const string START_UNLOCK = "start";
    public const string END_UNLOCK = "end";
    public const string ADS_START_COOLDOWN = "adsStart";
    public const string ADS_END_COOLDOWN = "adsEnd";
    public const string ADS_COOLDOWN = "adsCooldown";
    public const string ADS_COUNT = "adsCount";
}
