// Stands for BELNERENPurchaseUtils, the publisher SDK's store (BELNERENSdkHelper and PayHelper call it).
// The store is never reached: requestProducts answers, through productListReceivedEvent, the asked ids
// that its catalogue (BillingCatalogue.json beside this file: product id and price text) holds, in the
// JSON shape BELNERENPruductInfo reads; buyProduct answers an unpaid order (status 0) through
// purchaseCompleteEvent, in the JSON shape BELNERENOrderInfo reads; only after
// BillingTest.SetPaidForTest(true) does it answer paid (status 100).
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

public class BELNERENPurchaseUtils
{
    static BELNERENPurchaseUtils s_instance = new BELNERENPurchaseUtils();
    static int s_orderNo;

    public static event Action<string> productListReceivedEvent;
    public static event Action<string> purchaseCompleteEvent;

    public static BELNERENPurchaseUtils Instance
    {
        get { return s_instance; }
    }

    public static void InitPurchaseSDK(string a, string b, string c, string d, string e, string f, string g) { }

    public void requestProducts(string skuListJson)
    {
        string[] asked = JsonSerializer.Deserialize<string[]>(skuListJson);
        JsonArray catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BillingCatalogue.json"))).AsArray();
        var held = catalogue.Where(p => asked.Contains((string)p["productId"])).Select(p => p.DeepClone());
        productListReceivedEvent?.Invoke(new JsonArray(held.ToArray()).ToJsonString());
    }

    public void buyProduct(string userId, string serverId, string productId)
    {
        int status = BillingTest.Paid ? 100 : 0;
        string orderId = BillingTest.Paid ? "standin-" + (++s_orderNo) : "";
        string json = System.Text.Json.JsonSerializer.Serialize(new
        {
            productId = productId ?? "",
            status = status,
            orderId = orderId,
            userId = userId ?? "",
            count = "1",
            isSandBox = 1
        });
        purchaseCompleteEvent?.Invoke(json);
    }
}
