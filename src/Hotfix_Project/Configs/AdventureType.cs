// 探险卡品质（UIAdventureCounter._nameColor 的下标 1..3）
public enum AdventureType
{
    /// <summary>
    /// Configures.adventure is keyed by this value, so each quality allows one table row.
    /// </summary>
    Green = 1,
    Blue = 2,
    Purple = 3,
}
