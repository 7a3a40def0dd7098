// JSON keys of TaskInfo
public static class TaskInfoDataKey
{
    /// <summary>
    /// Field names inside each saved task object, matched by exact string.
    /// </summary>
    public const string ID = "id";
    public const string COUNT = "count";
    public const string DAYS = "days";
    public const string STATUS = "status";
}
