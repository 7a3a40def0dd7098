// Stands for DynamicPay, the payment adapter SDK (GMSpaceAdapter) as PayHelper calls it. The order and
// product types (DPOrderInfo, DPSkuInfo) are the game's own classes, so the calls are generic over them.
// No channel is supported: IsSupported is false, so PayHelper answers every purchase unpaid; the SKU
// query fails and no order is ever pending. After BillingTest.SetPaidForTest(true) the channel is
// supported and Pay hands the order back as finished.
using System;
using System.Collections.Generic;

public class DynamicPay
{
    static DynamicPay s_instance = new DynamicPay();

    public static DynamicPay GetInstance()
    {
        return s_instance;
    }

    public string GetChannelName()
    {
        return "none";
    }

    public bool IsSupported()
    {
        return BillingTest.Paid;
    }

    public void QuerySkuDetails<T>(List<string> productIds, Action<bool, List<T>> callback)
    {
        callback?.Invoke(false, new List<T>());
    }

    public void QueryInventory<T>(Action<T> callback) { }

    public void Pay<T>(T orderInfo, Action<T> callback)
    {
        if (BillingTest.Paid) callback?.Invoke(orderInfo);
    }
}
