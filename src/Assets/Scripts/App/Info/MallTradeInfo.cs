/*
 * Keeps a running tally, per item id, of what the player bought with one currency, stored under
 * that currency's id. AddNum raises the tally and marks the save dirty. GetJsonData writes the
 * products as an object keyed by item-id strings, and InitWithJson parses those keys back with
 * int.Parse.
 */
using System.Collections.Generic;
using LitJson;

// What was bought in the shop with one currency: item id -> total count
public class MallTradeInfo : ModelInfoBase
{
    protected int m_nCostId;
    protected Dictionary<int, int> m_dicProducts = new Dictionary<int, int>();

    public MallTradeInfo(int nCostId)
    {
        m_nCostId = nCostId;
    }

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json[MallInfoDataKey.ID] = m_nCostId;
        JsonData products = new JsonData();
        // Setting the type first means an empty tally is still written as a JSON object.
        products.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<int, int> pair in m_dicProducts)
            products[pair.Key.ToString()] = pair.Value;
        json[MallInfoDataKey.PRODUCTS] = products;
        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if (key == MallInfoDataKey.ID)
                m_nCostId = (int)data[key];
            else if (key == MallInfoDataKey.PRODUCTS)
            {
                JsonData products = data[key];
                foreach (string nItemId in products.Keys)
                    m_dicProducts[int.Parse(nItemId)] = (int)products[nItemId];
            }
        }
        return true;
    }

    public int GetCostId()
    {
        return m_nCostId;
    }

    public void AddNum(int nItemId, int nNum)
    {
        // GetProductCount gives 0 for an unseen id, so a first AddNum(5, 2) stores 2; a negative
        // nNum lowers the tally.
        m_dicProducts[nItemId] = GetProductCount(nItemId) + nNum;
        m_bDirty = true;
    }

    public int GetProductCount(int nItemId)
    {
        int nCount;
        m_dicProducts.TryGetValue(nItemId, out nCount);
        return nCount;
    }
}
