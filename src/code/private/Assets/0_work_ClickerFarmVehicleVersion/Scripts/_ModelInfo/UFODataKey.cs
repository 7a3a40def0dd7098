// JSON keys of UFOInfo
public static class UFODataKey
{
    public const string REWARD = "rewards";
    public const string COUNT = "count";
}
