// UFO 事件类型
public enum UFOType
{
    /// <summary>
    /// Numbered from 1, so a zero value matches no member.
    /// </summary>
    CoinAdd = 1,
    FreeAutomobile = 2,
    item = 3,
    offline_time = 4,
    opprotunity = 5,
}
