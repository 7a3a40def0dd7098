// Layout of a shop group (PreGroupBase.groupType).
public enum ShopGroupType
{
    GroupVertical = 0,
    GroupGridThree,
}
