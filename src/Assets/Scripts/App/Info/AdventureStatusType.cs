// State of an adventure card, as UIAdventureCounter.SetStatus reads it
public static class AdventureStatusType
{
    public const int Waiting = 0;
    public const int Adventuring = 1;
    public const int Completed = 2;
}
