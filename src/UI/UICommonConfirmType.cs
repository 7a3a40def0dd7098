// Which body UICommonConfirm shows.
public enum UICommonConfirmType
{
    Common = 0,
    Admin,
    UnlockPlanet,
}
