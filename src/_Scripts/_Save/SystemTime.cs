using System;

// The game's clock: the device time, also as a time stamp in seconds (see MTUtils)
public class SystemTime
{
    private static SystemTime s_Instance = null;

    public static SystemTime GetInstance()
    {
        if (s_Instance == null)
            s_Instance = new SystemTime();
        return s_Instance;
    }

    public DateTime GetDateTime()
    {
        return DateTime.Now;
    }

    public long GetTimestamp()
    {
        return MTUtils.DateTime2Timestamp(GetDateTime());
    }
}
