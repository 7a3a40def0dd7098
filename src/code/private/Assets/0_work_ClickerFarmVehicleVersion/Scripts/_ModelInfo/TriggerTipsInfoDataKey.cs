// JSON keys of TriggerTipsInfo
public static class TriggerTipsInfoDataKey
{
    public const string STEP = "steps";
}
