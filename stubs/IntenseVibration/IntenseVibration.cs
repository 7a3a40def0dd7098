// Stand-in for the IntenseVibration native plugin (the phone's vibrator): there is no device; it keeps
// the last vibration asked for.
public class IntenseVibration
{
    static readonly IntenseVibration s_Instance = new IntenseVibration();

    public static IntenseVibration Instance { get { return s_Instance; } }

    /// <summary>The last pattern asked for (a single time is a one-element pattern), in milliseconds.</summary>
    public long[] LastPattern { get; private set; }

    public void Vibrate(long milliseconds)
    {
        LastPattern = new[] { milliseconds };
    }

    public void Vibrate(long[] pattern, int repeat)
    {
        LastPattern = pattern;
    }
}
