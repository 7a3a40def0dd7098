// JSON keys of TrackInfo
public static class TrackInfoDataKey
{
    /// <summary>
    /// Track objects sit in the array under PlanetInfoDataKey.TRACKS, so these names live in a
    /// separate object from the planet's own "id" and "lock".
    /// </summary>
    public const string ID = "id";
    public const string LOCK = "lock";
    public const string LV = "lv";
    public const string REBUILD = "rebuild";
    public const string WORKER = "workers";
    public const string WORKER_BUY_COUNT = "workerBuyCount";
    public const string WORKER_BUY_HISTORY = "workerHistory";
    public const string AUTOMOBILE = "autos";
    public const string BUY_COUNT = "buyCount";
    public const string ENERGY_LOCK = "energyLocks";
    public const string INCOME = "income";
    public const string LAST_ONLINE = "lastOnline";
}
