// 道具类型（ItemCfg.type，配置 itemType）
public enum ItemType
{
    ITEM_SPECIAL_CRASH = 1,         // 钞票
    ITEM_SPECIAL_COIN = 2,          // 星球币，subType = 星球id
    ITEM_SPECIAL_TALENT = 3,        // 天赋点，subType = 天赋树
    ITEM_PROMOTE_CPS = 4,           // 金币加成
    ITEM_TYPE_COIN_INSTANTLY = 5,   // 立即获得金币
    ITEM_PROMOTE_CLEAR_WALL = 6,    // 速度加成
    ITEM_PROMOTE_ALL_CPS = 7,       // 全部赛道金币加成
    ITEM_PROMOTE_OFFLINE_CLAC = 8,  // 离线收益加成
    ITEM_BUY_AUTO_CLC = 9,          // 买车
}
