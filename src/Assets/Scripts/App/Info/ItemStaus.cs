// State of an item in the bag
public enum ItemStaus
{
    Idle = 0,
    Working = 1,
}
