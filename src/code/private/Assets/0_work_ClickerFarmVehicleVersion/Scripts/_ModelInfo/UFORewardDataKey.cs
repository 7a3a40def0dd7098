// JSON keys of UFORewardInfo
public static class UFORewardDataKey
{
    /// <summary>
    /// Names inside each saved UFO reward object, kept separate from the list keys in UFODataKey.
    /// </summary>
    public const string ID = "id";
    public const string TYPE = "type";
    public const string COUNT = "count";
    public const string PARAM = "param";
    public const string TRACK_ID = "trackId";
}
