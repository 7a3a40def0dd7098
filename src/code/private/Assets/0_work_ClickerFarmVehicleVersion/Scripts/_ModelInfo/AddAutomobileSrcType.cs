// Where a new vehicle comes from. The values before Loading_Finished arrive in a box
// and index the box sprites (box0..box4).
public enum AddAutomobileSrcType
{
    Drop = 0,
    Watch_Ads_Free = 1,
    UFfo_Reward = 2,
    Factory_Common = 3,
    Factory_Cash = 4,
    Loading_Finished = 5,
    Count = 6,
}
