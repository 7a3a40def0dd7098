// JSON keys of AdventureRewardInfo
public static class AdventureRewardInfoDataKey
{
    public const string ID = "id";
    public const string MAIN_ID = "mainId";
    public const string MAIN_COUNT = "mainCount";
    public const string SUB = "sub";
    /// <summary>
    /// Equal to ID, so it must name a key of the entries under SUB, not a key of the top object.
    /// </summary>
    public const string SUB_ID = "id";
    public const string SUB_COUNT = "count";
}
