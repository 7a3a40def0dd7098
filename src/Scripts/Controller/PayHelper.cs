/*
 * Wraps the DynamicPay payment layer behind a lazily created singleton. Init registers every cash
 * and card point code with the purchase SDK. OnTimer must run until IsSupported reports true, and
 * QuerySkuDetails and Pay do nothing useful before that. QuerySkuDetails fills a product-id cache
 * that GetSkuInfo reads. Pay and QueryInventory both log the SDK's order data and report through
 * CheckOrder to the caller's PayCallback.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PayHelper
{
	public delegate void PayCallback(bool success, string productId);

	public delegate void QuerySkuDetailsCallback(bool success);

	protected delegate void PayCheckCallBack(bool success, DPOrderInfo info);

	protected static PayHelper m_sInstance;
	/// <summary>
	/// Set by OnTimer and never cleared. While false, Pay fails at once and QuerySkuDetails returns
	/// without calling back.
	/// </summary>
	protected bool m_bIsEnable;
	public PayHelper(){}
	/// <summary>
	/// Maps product id to SKU details; filled once by QuerySkuDetails.
	/// </summary>
	protected Dictionary<string, DPSkuInfo> m_mapInfo = new Dictionary<string, DPSkuInfo>();

	public static PayHelper GetInstance()
	{
		if (m_sInstance == null) m_sInstance = new PayHelper();
		return m_sInstance;
	}

	public void Init()
	{
		// The cash and card codes are gathered into a JSON array, and its string form is what the
		// SDK receives.
		var payKeys = new JsonData();
		payKeys.SetJsonType(JsonType.Array);
		var iapCfg = Configures.iap;
		foreach (var key in iapCfg.cashPoints.Keys)
		{
			var pointCfg = iapCfg.cashPoints[key];
			payKeys.Add(pointCfg.code);
		}

		var cards = iapCfg.cardPoints;
		foreach (var key in cards.Keys)
		{
			var pointCfg = cards[key];
			payKeys.Add(pointCfg.code);
		}


		BELNERENPurchaseUtils.InitPurchaseSDK(
			"", //base64PublicKey
			"", //bindingKey
			"0", //existType
			payKeys.ToString(), //payCodes
			"1015", //serverId
			"", //name
			"" //gameTit
		);
	}

	public string GetChannelName()
	{
		return DynamicPay.GetInstance().GetChannelName();
	}

	public void OnTimer()
	{
		// Polled repeatedly; once support is seen the flag latches true.
		if (!m_bIsEnable) m_bIsEnable = DynamicPay.GetInstance().IsSupported();
	}

	public bool IsEnabled()
	{
		return m_bIsEnable;
	}

	public void QuerySkuDetails(QuerySkuDetailsCallback cb)
	{
		if (!m_bIsEnable) return;

		// The SKU list is fetched only while the cache is empty, and later calls answer true from
		// the cache. A failed query leaves the cache empty so the next call asks again. A product
		// id returned twice would make Add throw.
		if (m_mapInfo.Count < 1)
		{
			var lstProduct = new List<string>();
			var iapCfg = Configures.iap;
			foreach (var key in iapCfg.cashPoints.Keys)
			{
				var pointCfg = iapCfg.cashPoints[key];
				lstProduct.Add(pointCfg.code);
			}

			var cards = iapCfg.cardPoints;
			foreach (var key in cards.Keys)
			{
				var pointCfg = cards[key];
				lstProduct.Add(pointCfg.code);
			}

			DynamicPay.GetInstance().QuerySkuDetails(lstProduct, delegate(bool success, List<DPSkuInfo> lstInfo)
			{
				if (success)
					foreach (var info in lstInfo)
						m_mapInfo.Add(info.productId, info);
				cb(success);
			});
		}
		else
		{
			cb(true);
		}
	}

	public DPSkuInfo GetSkuInfo(string productId)
	{
		DPSkuInfo info = null;
		// Returns null for a product id not in the cache, including before QuerySkuDetails has
		// succeeded.
		m_mapInfo.TryGetValue(productId, out info);
		return info;
	}


	public void QueryInventory(PayCallback cb)
	{
		DynamicPay.GetInstance().QueryInventory(delegate(DPOrderInfo info)
		{
			Debug.Log("支付结束, 以下是SDK返回数据-----  测试数据");
			Debug.Log("ID: " + info.productId);
			Debug.Log("Success: " + info.bIsSuccess);
			Debug.Log("orderId: " + info.orderId);
			Debug.Log("Recover: " + info.bIsRecovery);
			// The token itself is never logged, only whether it is present.
			Debug.Log("token: " + (string.IsNullOrEmpty(info.token) ? "<none>" : "<hidden>"));
			Debug.Log("timestamp: " + info.timestamp);
			Debug.Log("packageName: " + info.packageName);
			Debug.Log("channelOrderId: " + info.channelOrderId);
			CheckOrder(info, true, delegate(bool success, DPOrderInfo newInfo)
			{
				if (cb != null) cb(success, newInfo.productId);
			});
		});
	}

	public void Pay(string productId, PayCallback cb)
	{
		if (!m_bIsEnable)
		{
			if (cb != null) cb(false, productId);
			return;
		}
		var time = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		var ts = System.Convert.ToInt64(time.TotalMilliseconds);
		// The order id is "mergetraffic_", the epoch milliseconds and a random nine-digit number,
		// e.g. "mergetraffic_1000_123456789".
		var orderId = "mergetraffic_" + ts + "_" + MTUtils.Random(100000000, 999999999);
		Debug.Log("Start Pay:" + productId);
		Debug.Log("Order Id: " + orderId);
		var orderInfo = new DPOrderInfo();
		orderInfo.productId = productId;
		orderInfo.orderId = orderId;

		// 填入id，在支付渠道的对应ID
		DynamicPay.GetInstance().Pay(orderInfo, delegate(DPOrderInfo info)
		{
			Debug.Log("支付结束, 以下是SDK返回数据-----  测试数据");
			Debug.Log("ID: " + info.productId);
			Debug.Log("Success: " + info.bIsSuccess);
			Debug.Log("orderId: " + info.orderId);
			Debug.Log("Recover: " + info.bIsRecovery);
			Debug.Log("token: " + (string.IsNullOrEmpty(info.token) ? "<none>" : "<hidden>"));
			Debug.Log("timestamp: " + info.timestamp);
			Debug.Log("packageName: " + info.packageName);
			Debug.Log("channelOrderId: " + info.channelOrderId);
			CheckOrder(info, true, delegate(bool success, DPOrderInfo newInfo)
			{
				if (cb != null) cb(success, newInfo.productId);
			});
		});
	}

	/// <summary>
	/// Calls cb with success true and the unchanged info whether or not isNeedRequest is set.
	/// </summary>
	protected void CheckOrder(DPOrderInfo info, bool isNeedRequest, PayCheckCallBack cb)
	{
		if (isNeedRequest)
			cb(true, info);
		else
			cb(true, info);
	}
}
