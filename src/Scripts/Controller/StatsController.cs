/*
 * Sends gameplay and payment analytics to three sinks: BELNERENAnalyticsManager, TalkingData (the
 * TDGA classes) and CMPlaySDKUtils. Start must run first, because it creates the TalkingData
 * account that SetLevel uses. Event looks up a stats config by id and forwards the action fields
 * to the first two sinks or to CMPlaySDKUtils, depending on its eventId and infocId. Billing pairs
 * TDStartBill with TDFinishBill through a shared order id, and FinishBill logs the finished
 * purchase to the tracker.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class StatsController
{
	private static readonly string TD_APP_ID = "YOUR_TALKINGDATA_APP_ID";
	private static readonly string INFOC_TABLE_NAME = "mergetraffic_tabshow";
	private static readonly string CHANNEL_NAME = "Android";
	private static readonly string TIME = "player_time";
	private static readonly string AREA = "area1";
	private static readonly string ACTION = "action";
	private static readonly string TRAFFIC_ID = "traffic_id";
	private static readonly string ACTION_2 = "action2";
	private static readonly string AREA_2 = "area2";
	/// <summary>
	/// The three report dictionaries are reused across calls; each report overwrites the same fixed
	/// keys before sending.
	/// </summary>
	private readonly Dictionary<string, string> m_dicOtherData = new Dictionary<string, string>();
	private readonly Dictionary<string, object> m_dicInfocData = new Dictionary<string, object>();
	private readonly Dictionary<string, object> m_dicTDData = new Dictionary<string, object>();
	private TDGAAccount m_tdAccount;

	public void Start()
	{
		BELNERENAnalyticsManager.setDebug(true);
		BELNERENAnalyticsManager.Initialize();
		BELNERENAnalyticsManager.track();
		// The null check keeps TalkingData from being started, and the account set, more than
		// once.
		if (m_tdAccount == null)
		{
			TalkingDataGA.OnStart(TD_APP_ID, CHANNEL_NAME);
			m_tdAccount = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
			m_tdAccount.SetAccountType(AccountType.ANONYMOUS);
			m_tdAccount.SetGender(Gender.MALE);
		}
	}

	public void SetLevel(int nLevel)
	{
		// m_tdAccount is null until Start runs, so calling this earlier throws.
		m_tdAccount.SetLevel(nLevel);
	}

	public void TDStartBill(IAPPointCfg cfg, int cashNum, string orderId)
	{
		// This device-id prefix must match the one in TDFinishBill, so the start and success
		// records share one order id.
		orderId = TalkingDataGA.GetDeviceId() + "_" + orderId;
		var id = cfg.code;
		var amount = cfg.price;
		var currencyType = "CNY";
		// Falls back to the configured price in CNY. When the SDK has SKU details for the code,
		// its store price and currency are used instead.
		var info = BELNERENSdkHelper.GetInstance().GetSkuInfo(cfg.code);
		if (info != null)
		{
			amount = info.priceAmount;
			currencyType = info.priceCurrencyCode;
		}

		var paymentType = "sdk";
		TDGAVirtualCurrency.OnChargeRequest(orderId, id, amount, currencyType, cashNum, paymentType);
	}

	public void TDFinishBill(string orderId)
	{
		orderId = TalkingDataGA.GetDeviceId() + "_" + orderId;
		TDGAVirtualCurrency.OnChargeSuccess(orderId);
	}

	//充值奖励成功，得到虚拟货币消息
	public void TDRewardCash(double cashNum, string desc)
	{
		TDGAVirtualCurrency.OnReward(cashNum, desc);
	}

	public void TDBuyItem(string itemName, int number, double cashNum)
	{
		TDGAItem.OnPurchase(itemName, number, cashNum);
	}

	public void TDBuyItem(int cfgId, int number, double cashNum)
	{
		TDGAItem.OnPurchase(cfgId.ToString(), number, cashNum);
	}

	public void TDUseItem(int cfgId, int number)
	{
		TDGAItem.OnUse(cfgId.ToString(), number);
	}

	public void TDStartMission(int trackNum, int rebuildNum, int trackLv = 1)
	{
		// The mission name joins the three numbers with dashes; track 3, rebuild 2 and the default
		// level give "3-2-1".
		TDGAMission.OnBegin($"{trackNum}-{rebuildNum}-{trackLv}");
	}

	public void TDEndMission(int trackNum, int rebuildNum, int trackLv = 1)
	{
		TDGAMission.OnCompleted($"{trackNum}-{rebuildNum}-{trackLv}");
	}

	public void TDEvent(string eventName, Dictionary<string, object> data)
	{
		TalkingDataGA.OnEvent(eventName, data);
	}

	/// <summary>
	/// amount is the purchased count. amount2 is the price, chosen the same way as in TDStartBill.
	/// </summary>
	public void FinishBill(IAPPointCfg cfg, int amount = 1)
	{
		Debug.Log("StatsController  IAP:" + cfg.code);
		var id = cfg.code;
		var amount2 = cfg.price;
		var currencyType = "CNY";
		var info = BELNERENSdkHelper.GetInstance().GetSkuInfo(cfg.code);
		if (info != null)
		{
			amount2 = info.priceAmount;
			currencyType = info.priceCurrencyCode;
		}

		BELNERENAnalyticsManager.trackEventPurchase(id, amount, amount2, currencyType);
	}

	public void Event(int cfgId, StatsActionType action, int trafficId = 0, int action2 = 0, int area2 = 0)
	{
		Debug.Log("StatsController==>Event" +
		          "   cfgId:" + cfgId +
		          "   action:" + action + "     trafficId:" + trafficId);
		// An id without a stats config reports nothing. A config can feed both paths, and the
		// infoc table uses infocId as its area.
		if (Configures.stats.TryGetValue(cfgId, out var cfg))
		{
			if (!string.IsNullOrEmpty(cfg.eventId)) ReportOtherData(cfg, (int) action, trafficId, action2, area2);
			if (cfg.infocId > 0) ReportInfocData(cfg.infocId, (int) action, trafficId, action2, area2);
		}
	}

	private void ReportOtherData(StatsItemCfg cfg, int action, int trafficId = 0, int action2 = 0, int area2 = 0)
	{
		// The tracker and TalkingData get string values, while ReportInfocData stores raw ints.
		m_dicOtherData[ACTION] = System.Convert.ToString(action);
		m_dicOtherData[TRAFFIC_ID] = System.Convert.ToString(trafficId);
		m_dicOtherData[ACTION_2] = System.Convert.ToString(action2);
		m_dicOtherData[AREA_2] = System.Convert.ToString(area2);
		BELNERENAnalyticsManager.trackEvent(cfg.eventId, m_dicOtherData);

		m_dicTDData[ACTION] = System.Convert.ToString(action);
		m_dicTDData[TRAFFIC_ID] = System.Convert.ToString(trafficId);
		m_dicTDData[ACTION_2] = System.Convert.ToString(action2);
		m_dicTDData[AREA_2] = System.Convert.ToString(area2);
		TDEvent(cfg.eventId, m_dicTDData);
		Debug.Log("StatsController==>Other" +
		          "   cfgId:" + cfg.id +
		          "   action:" + action + "     trafficId:" + trafficId);
	}

	private void ReportInfocData(int area, int action, int trafficId = 0, int action2 = 0, int area2 = 0)
	{
		m_dicInfocData[TIME] = GetStatsTime();
		m_dicInfocData[AREA] = area;
		m_dicInfocData[ACTION] = action;
		m_dicInfocData[TRAFFIC_ID] = trafficId;
		m_dicInfocData[ACTION_2] = action2;
		m_dicInfocData[AREA_2] = area2;
		ReportInfocDictionaryData(INFOC_TABLE_NAME, m_dicInfocData);
	}

	public void ReportInfocDictionaryData(string tableName, Dictionary<string, object> reportDict)
	{
		var sb = new StringBuilder();
		var index = 0;
		// Joins entries as key=value pairs separated by & without escaping, e.g. action=1&area1=5.
		foreach (var kv in reportDict)
		{
			if (index > 0) sb.Append("&");
			sb.Append(kv.Key);
			sb.Append("=");
			sb.Append(kv.Value);
			++index;
		}

		Debug.Log("StatsController==>Infoc" +
		          "   tableName:" + tableName +
		          "     data:" + sb);
		CMPlaySDKUtils.Instance.ReportData(tableName, sb.ToString());
	}

	private string GetStatsTime()
	{
		var dt = SystemTime.GetInstance().GetDateTime();
		// The time is a two-digit year, month and day joined by dashes, followed by 24-hour time.
		return string.Format("{0:yy-MM-dd HH:mm:ss}", dt);
	}
}
