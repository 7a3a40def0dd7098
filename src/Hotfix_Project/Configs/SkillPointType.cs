// 天赋效果类型（TalentCfg.function）
public enum SkillPointType
{
    /// <summary>
    /// The listed values run from 1 to 13 without gaps; 0 is not a member, so a zero function
    /// matches none of them.
    /// </summary>
    TrackCoinAdd = 1,
    AdsEffectQuantityAdd = 2,
    AdsEffectDurationAdd = 3,
    AdsEffectCoinAdd = 4,
    IdleCoinAdd = 5,
    WorkerEffectAdd = 6,
    WorkerEffectDurationAdd = 7,
    WorkerCooldown = 8,
    WorkerHireCost = 9,
    AutomobileAdd = 10,
    RebuildCost = 11,
    EnergyCost = 12,
    EnergySpeed = 13,
}
