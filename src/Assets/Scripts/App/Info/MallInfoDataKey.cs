// JSON keys of MallInfo and of its MallItemInfo and MallTradeInfo entries
public static class MallInfoDataKey
{
    public const string ITEM = "items";
    public const string TRADE = "trades";
    public const string ID = "id";
    public const string BUY_COUNT = "buyCount";
    public const string BUY_TIME = "buyTime";
    public const string PRODUCTS = "products";
}
