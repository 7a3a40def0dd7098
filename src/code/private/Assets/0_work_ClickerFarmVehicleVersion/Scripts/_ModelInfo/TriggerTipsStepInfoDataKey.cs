// JSON keys of TriggerTipsStepInfo
public static class TriggerTipsStepInfoDataKey
{
    public const string ID = "id";
    public const string COUNT = "count";
    public const string LAST_TIMESTAMP = "last";
}
