// Stats ids of the vehicle shop counters.
public static class EventId
{
    public const int e20001 = 20001;
    public const int e20101 = 20101;
    public const int e22002 = 22002;
    public const int e22003 = 22003;
}
