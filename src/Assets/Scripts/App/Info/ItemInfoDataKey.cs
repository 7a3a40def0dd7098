// JSON keys of ItemInfo
public static class ItemInfoDataKey
{
    public const string ID = "id";
    public const string STATE = "state";
    /// <summary>
    /// These are the same start and end strings that AdventureInfoDataKey uses.
    /// </summary>
    public const string START_TIME = "start";
    public const string END_TIME = "end";
}
