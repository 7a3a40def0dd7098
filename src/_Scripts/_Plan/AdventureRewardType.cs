// One possible reward of an adventure: item id and count range (max included)
public class AdventureRewardType
{
    public int id;
    public int min;
    public int max;

    public AdventureRewardType(int id, int min, int max)
    {
        this.id = id;
        this.min = min;
        this.max = max;
    }
}
