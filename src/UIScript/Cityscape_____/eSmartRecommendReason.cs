// Why TanGeChe.DoSmartRecommend runs; UITanGeCheMain passes 3 when the shop opens (a fresh recommendation, like an unlock).
public enum eSmartRecommendReason
{
    enter_track = 0,
    track_level_up = 1,
    complete_recommend_buy = 2,
    energy_unlocked = 3,
}
