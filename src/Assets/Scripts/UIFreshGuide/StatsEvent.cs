// Stats ids of the guide's key steps and of the prestige button (keys of Configures.stats).
public static class StatsEvent
{
    public const int KeyEvent_202 = 202;
    public const int KeyEvent_203 = 203;
    public const int KeyEvent_204 = 204;
    public const int KeyEvent_205 = 205;
    public const int KeyEvent_206 = 206;
    public const int KeyEvent_209 = 209;
    public const int KeyEvent_210 = 210;
    public const int KeyEvent_211 = 211;
    public const int KeyEvent_217 = 217;
    public const int KeyEvent_218 = 218;
    public const int OpenPrestige = 18002;
}
