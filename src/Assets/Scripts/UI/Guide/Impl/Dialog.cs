// Text ids of guide dialogs (shown by UIDialogMain).
public static class Dialog
{
    public enum Special
    {
        GuideUfo0 = 20012, // after the guides' 20002-20011
    }
}
