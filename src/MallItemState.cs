// 商城条目售罄后的状态（MallItemCfg.sellOutStatus）
public enum MallItemState
{
    /// <summary>
    /// None is zero, which is what an unset enum field holds.
    /// </summary>
    None = 0,
    Normal = 1,
    Disabled = 2,
}
