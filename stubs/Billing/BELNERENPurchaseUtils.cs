// Stands for BELNERENPurchaseUtils, the publisher SDK's store (BELNERENSdkHelper and PayHelper call it).
// The store is never reached: requestProducts answers an empty product list and buyProduct answers an
// unpaid order (status 0) through purchaseCompleteEvent, in the JSON shape BELNERENOrderInfo reads;
// only after BillingTest.SetPaidForTest(true) does it answer paid (status 100).
using System;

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
        productListReceivedEvent?.Invoke("[]");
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
