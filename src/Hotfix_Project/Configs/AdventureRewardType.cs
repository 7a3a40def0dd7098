// 探险奖励：道具id，数量范围 [min, max]
public class AdventureRewardType
{
    public readonly int id;
    public readonly int min;
    public readonly int max;

    /// <summary>
    /// Built by AdventureCfg.ReadRewards from the id, min and max of one JSON reward entry.
    /// </summary>
    public AdventureRewardType(int _id, int _min, int _max)
    {
        id = _id;
        min = _min;
        max = _max;
    }
}
