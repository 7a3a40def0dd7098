// What happened to an ad (AdsController.AdsCallback).
public enum AdsState
{
    Ready = 0,
    Open,
    Click,
    Rewarded,
    Skipped,
    Close,
    Left,
    Fail,
    Failed,
    FailedToLoad,
    Error,
}
