// Kind of a shop list entry (PreItemCounterBase.itemType).
public enum ShopItemType
{
    ItemTitle = 0,
    ItemNormal,
    ItemSkillPoint,
    ItemBig,
}
