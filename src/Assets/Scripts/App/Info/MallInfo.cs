/*
 * Tracks mall item records keyed by item id and trade totals keyed by cost id. Each collection is
 * saved as a JSON array of its entries' own JSON, and both maps are rebuilt on load. Buying an
 * item adds its unpacked rewards to the trade record for the cost used, creating that record on
 * first use. It then advances the item's own buy count.
 */
using LitJson;
using System.Collections.Generic;

public class MallInfo : ModelInfoBase {
  public override JsonData GetJsonData() {
    JsonData data = new JsonData();
    data.SetJsonType(JsonType.Object);

    JsonData itemArr = new JsonData();
    itemArr.SetJsonType(JsonType.Array);
    foreach (KeyValuePair<int, MallItemInfo> pair in m_dicItemInfo)
        itemArr.Add(pair.Value.GetJsonData());
    data[MallInfoDataKey.ITEM] = itemArr;

    JsonData tradeArr = new JsonData();
    tradeArr.SetJsonType(JsonType.Array);
    foreach (KeyValuePair<int, MallTradeInfo> pair in m_dicTradeInfo)
      tradeArr.Add(pair.Value.GetJsonData());
    data[MallInfoDataKey.TRADE] = tradeArr;

    return data;
  }

  public override bool InitWithJson(JsonData data) {
    foreach (string key in data.Keys) {
      if (key == MallInfoDataKey.ITEM) {
        JsonData itemArr = data[key];
        for (int i = 0; i < itemArr.Count; ++i) {
          MallItemInfo itemInfo = MallItemInfo.CreateWithJsonData(itemArr[i], this);
          // Add throws on a duplicate id, whether it is repeated in the array or already present.
          m_dicItemInfo.Add(itemInfo.GetId(), itemInfo);
        }
      } else if (key == MallInfoDataKey.TRADE) {
        JsonData tradeArr = data[key];
        for (int i = 0; i < tradeArr.Count; ++i) {
          // Created with cost id 0 and then filled from JSON. The map key is read after
          // InitWithJson, so it reflects whatever cost id loading set.
          MallTradeInfo info = new MallTradeInfo(0);
          info.InitWithJson(tradeArr[i]);
          m_dicTradeInfo.Add(info.GetCostId(), info);
        }
      }
    }
    return true;
  }
  
  public MallItemInfo GetItemInfo(int nId) {
    MallItemInfo info;
    // Never returns null: a missing id gets a new record, which is stored in the map without
    // marking dirty.
    if (m_dicItemInfo.TryGetValue(nId, out info)) {
      return info;
    } else {
      return CreateInfo(nId);
    }
  }
  private MallItemInfo CreateInfo(int nId) {
    MallItemInfo info;
    if (!m_dicItemInfo.TryGetValue(nId, out info)) {
      info = new MallItemInfo(nId, this);
      m_dicItemInfo.Add(nId, info);
    }
    return info;
  }
  public void IncBuyCount(MallItemInfo itemInfo, int costId, long nTimestamp) {
    MallTradeInfo tradeInfo = null;
    if (!m_dicTradeInfo.TryGetValue(costId, out tradeInfo)) {
      MallTradeInfo info = new MallTradeInfo(costId);
      m_dicTradeInfo.Add(costId, info);
      tradeInfo = info;
    }
    // Each reward id from RewardUnpack adds its amount to the trade record. This happens before
    // the item's own buy count is incremented.
    foreach (KeyValuePair<int, int> pair in itemInfo.RewardUnpack())
      tradeInfo.AddNum(pair.Key, pair.Value);
    itemInfo.IncBuyCount(nTimestamp);
  }
  public int GetTotalCount(int nCostId, int nItemId) {
    MallTradeInfo info;
    if (m_dicTradeInfo.TryGetValue(nCostId, out info)) {
      return info.GetProductCount(nItemId);
    }

    return 0;
  }

  private Dictionary<int, MallItemInfo> m_dicItemInfo = new Dictionary<int, MallItemInfo>();
  private Dictionary<int, MallTradeInfo> m_dicTradeInfo = new Dictionary<int, MallTradeInfo>();
}
