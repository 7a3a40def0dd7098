// 商城条目的展示类型（MallItemCfg.type）
public enum MallCfgViewType
{
    /// <summary>
    /// Numbered from 1, so a zero type in the table matches no member.
    /// </summary>
    Big = 1,
    Cash = 2,
    Normal = 3,
    SkillPoint = 4,
    TabPlus = 5,
}
