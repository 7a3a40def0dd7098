// Text ids of guide dialogs (shown by UIDialogMain).
public static class Dialog
{
    public enum Special
    {
        GuideUfo0 = 20008, // after the first-in guide's 20002-20007
    }
}
