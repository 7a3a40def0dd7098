// JSON keys of WorkerInfo (an admin of a track)
public static class WorkerInfoDataKey
{
    public const string ID = "id";
    public const string STATE = "state";
    public const string START_TIME = "start";
    public const string END_TIME = "end";
    public const string PRICE = "price";
    public const string USING = "using";
}
