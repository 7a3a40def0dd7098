// What the player did with a reported view or button (StatsController.Event reports it as an int).
public enum StatsActionType
{
    PV = 1,       // shown
    Click = 2,
    Close = 3,
    Success = 4,
    Fail = 5,
}
