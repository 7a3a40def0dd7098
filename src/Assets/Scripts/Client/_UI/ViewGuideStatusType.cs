// Shown/hidden state of a guided button and of its arrow.
public enum ViewGuideStatusType
{
    Hidden = 0,
    Show = 1,
}
