// Why TanGeChe.DoSmartRecommend runs; 3 (opening the shop, UITanGeCheMain) keeps the counter.
public enum eSmartRecommendReason
{
    enter_track = 0,
    track_level_up = 1,
    complete_recommend_buy = 2,
    energy_unlocked = 4,
}
