// JSON keys of AutomobileInfo
public static class AutomobileInfoDataKey
{
    public const string ID = "id";
    public const string INDEX = "lot";
    public const string STATUS = "status";
}
