// JSON keys of GuideStepInfo
public static class GuideStepDataKey
{
    public const string ID = "id";
    public const string COUNT = "count";
    public const string FINISHED = "finished";
}
