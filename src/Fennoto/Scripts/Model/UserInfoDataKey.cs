// JSON keys of UserInfo in the save file
public static class UserInfoDataKey
{
    /// <summary>
    /// Models.GetJsonData adds its own "saveId" key to the same object these keys go into, so none
    /// of them may be spelled "saveId".
    /// </summary>
    public const string CASH = "cash";
    public const string CUR_PLANET = "curPlanet";
    public const string CUR_TRACK = "curTrack";
    public const string SCIENCE_TREE = "science";
    public const string ADVENTURE = "adventure";
    public const string PLANETS = "planets";
    public const string CARD = "cards";
    public const string ITEMS = "items";
    public const string REWARD = "reward";
    public const string TASK = "tasks";
    public const string UFO = "ufo";
    public const string GUIDE = "guide";
    public const string TRIGGER_TIPS = "triggerTips";
    public const string MALL = "mall";
}
