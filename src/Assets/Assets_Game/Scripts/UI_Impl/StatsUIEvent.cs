// Stats ids of UI views.
public enum StatsUIEvent
{
    e18004_BigMap = 18004,
}
