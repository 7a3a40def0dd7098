/*
 * Runs the in-game shop purchase flow. ClickBuy checks the item's purchase limit and logs a click
 * stat, then picks a path from the config. Real-money items (payID > 0) go through ClickRecharge
 * and the SDK payment, and other items go through ClickBuyItem, which spends cash or coins after
 * CheckItemEnough approves. Some item types first open a sub-page or confirm box and continue only
 * from its callback. Each successful path ends in the same successNext action, which grants
 * rewards via AddRewardWithCfg, bumps the mall buy count and logs a success stat.
 */
using System.Collections.Generic;
using UnityEngine;

public class MallController
{
	public void ClickBuy(UIBase view, int nBuyId, int nCostId)
	{
		var mall = Models.GetInstance().GetUserInfo().GetMall();
		var itemInfo = mall.GetItemInfo(nBuyId);
		var itemCfg = itemInfo.GetConfigure();

		// A config count of -1 means unlimited. Otherwise a Normal item whose buy count has
		// reached the limit is refused: with count 3 and 3 buys this logs an error and returns.
		if (itemCfg.count != -1 && itemCfg.count <= itemInfo.GetBuyCount() &&
			itemInfo.GetState() == MallItemState.Normal)
		{
			Debug.LogError("ClickBuy ##  BuyCount >= itemCfg.Count:" + itemInfo.GetBuyCount());
			return;
		}

		Controllers.stats.Event(23004, StatsActionType.Click, itemInfo.GetConfigure().id,
			0, nCostId);

		// Built once and handed down every branch, so rewards, the buy count and the success stat
		// come only after payment or spending succeeds.
		var successNext = new System.Action(() =>
		{
			AddRewardWithCfg(itemInfo);
			mall.IncBuyCount(itemInfo, nCostId, SystemTime.GetInstance().GetTimestamp());
			Controllers.stats.Event(23005, StatsActionType.Success, itemInfo.GetConfigure().id,
				0, nCostId);
		});

		// payID > 0 marks a real-money item tied to an IAP point. TabPlus, Normal and SkillPoint
		// types show a UI first, and any other type pays at once.
		if (itemCfg.payID > 0)
		{
			var point = Configures.iap.GetPoint(itemCfg.payID);
			if (itemCfg.type == MallCfgViewType.TabPlus)
			{
				UIShopMallSubMain.GetInstance().OpenMain(itemInfo, () =>
				{
					ClickRecharge(point, itemInfo, successNext);
				});
			}
			else if (itemCfg.type == MallCfgViewType.Normal || itemCfg.type == MallCfgViewType.SkillPoint)
			{
				//打开确认框,等待玩家选择
				UIShopConfirm.GetInstance().OpenBox(itemInfo, () =>
				{
					ClickRecharge(point, itemInfo, successNext);
				});
			}
			else
			{
				ClickRecharge(point, itemInfo, successNext);
			}
		}
		else
		{
			if (itemCfg.type == MallCfgViewType.TabPlus)
			{
				UIShopMallSubMain.GetInstance().OpenMain(itemInfo, () =>
				{
					ClickBuyItem(nBuyId, nCostId, successNext);
				});
			}
			else
			{
				// Only cash (ID_DEFINE.CASH) purchases ask for confirmation; other currencies buy
				// straight away.
				if (nCostId == ID_DEFINE.CASH)
				{
					//打开确认框,等待玩家选择
					UIShopConfirm.GetInstance().OpenBox(itemInfo, () =>
					{
						ClickBuyItem(nBuyId, nCostId, successNext);
					});
				}
				else
				{
					ClickBuyItem(nBuyId, nCostId, successNext);
				}
			}
		}
	}


	//根据配置文件奖励
	public void AddRewardWithCfg(MallItemInfo info)
	{
		// The unpacked reward is copied into nums, which becomes the second ChangeItems argument,
		// while rewards is built from the IAP point or the config. Dictionary.Add throws if an id
		// repeats in either source.
		var reward = info.RewardUnpack();
		var nums = new Dictionary<int, double>();
		foreach (var kv in reward)
		{
			nums.Add(kv.Key, kv.Value);
		}

		var rewards = new Dictionary<int, double>();
		var itemCfg = info.GetConfigure();

		//支付的属性
		if (itemCfg.payID > 0)
		{
			var point = Configures.iap.GetPoint(itemCfg.payID);
			var rewardData = point.rewards;

			for (var i = 0; i < rewardData.Count; ++i)
			{
				var data = rewardData[i];
				rewards.Add(data.rewardId, data.num);
			}
		}
		else
		{
			//金币，钻石兑换
			foreach (var data in itemCfg.reward)
			{
				rewards.Add(data.id, data.count);
			}
		}

		ItemSystem.GetInstance().ChangeItems(rewards, nums);
	}

	//直接使用货币购买(钻石或金币)
	public void ClickBuyItem(int nBuyId, int nCostId, System.Action successCB)
	{
		var info = Models.GetInstance().GetUserInfo().GetMall().GetItemInfo(nBuyId);
		var itemCfg = info.GetConfigure();
		var price = info.GetPrice();

		// A cost id missing from the item's price table is logged and nothing is bought.
		if (!price.ContainsKey(nCostId))
		{
			Debug.LogError("Buy Item = Cost Id Error:" + nCostId);
			return;
		}

		var moneyNeed = price[nCostId];

		// CheckItemEnough returns 1 only for cash or coins that cover the price, and shows a tip
		// box when short. Any other id returns 0 and also stops here.
		if (CheckItemEnough(nCostId, moneyNeed, true) > 0)
		{
			successCB();
			// The cost is passed as a negative amount so ChangeItems deducts it; a price of 50
			// becomes -50.
			var costs = new Dictionary<int, double>
			{
				{nCostId, -moneyNeed}
			};

			var numsGet = new Dictionary<int, double>();
			//传入负值能扣除道具
			ItemSystem.GetInstance().ChangeItems(numsGet, costs);


			if (nCostId == ID_DEFINE.CASH)
			{
				// Only the first reward entry is logged as the purchased item, together with the
				// cash spent.
				foreach (var k in info.RewardUnpack())
				{
					Controllers.stats.TDBuyItem(k.Key, k.Value, moneyNeed);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 when enough and -1 when short, with error 10033 for cash or 10012 for coins, shown
	/// if bIsTips. Returns 0 when nId is not one of the currencies checked here.
	/// </summary>
	public int CheckItemEnough(int nId, double num, bool bIsTips)
	{
		var bEnough = 1;
		var nErrorCode = 0;

		if (nId == ID_DEFINE.CASH)
		{
			if (Models.GetInstance().GetUserInfo().GetCash() < num)
			{
				bEnough = -1;
				nErrorCode = 10033;
			}
		}
		else if (nId == ID_DEFINE.COINS_1 || nId == ID_DEFINE.COINS_2 || nId == ID_DEFINE.COINS_3)
		{
			// Coins are looked up by the item config's subType, so nId must exist in
			// Configures.item.
			var type = Configures.item[nId].subType;

			if (AccountSystem.GetInstance().GetCoin(type) < num)
			{
				bEnough = -1;
				nErrorCode = 10012;
			}
		}
		else
		{
			bEnough = 0;
		}

		if (bIsTips && nErrorCode != 0)
		{
			NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(nErrorCode));
		}

		return bEnough;
	}

	public void ClickRecharge(IAPPointCfg point, MallItemInfo itemInfo, System.Action successCB)
	{
		var nId = point.id;
		Debug.Log("click button id:" + nId);
		// Only Android and iPhone builds go through the SDK; on any other platform successCB runs
		// at once without payment.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			var orderId = CreateOrderId();
			var rewards = itemInfo.RewardUnpack();
			var num = 0;
			// Sums only the cash entries of the reward, for the charge-request stat.
			foreach (var kv in rewards)
			{
				if (kv.Key == ID_DEFINE.CASH)
				{
					num += kv.Value;
				}
			}

			Controllers.stats.TDStartBill(point, num, orderId);

			BELNERENSdkHelper.GetInstance().Pay(point.code, info =>
			{
				if (info.isSuccess)
				{
					Debug.Log("finish pay " + info.productId);
					var iapCfg = Configures.iap;
					IAPPointCfg getPoint = null;
					// Scans the cash points for the code the SDK returned and stops at the first
					// match. successCB runs only if a point is found.
					foreach (var key in iapCfg.cashPoints.Keys)
					{
						getPoint = iapCfg.cashPoints[key];
						if (info.productId == getPoint.code) break;
					}

					if (getPoint == null)
					{
						Debug.LogError("recharge finish callback error. can't find product id" + info.productId);
						return;
					}

					successCB();
					Controllers.stats.TDFinishBill(orderId);
					Controllers.stats.FinishBill(point);
				}
				else
				{
					Debug.LogError("Recharge Fail!!!");
				}
			});
		}
		else
		{
			//---测试模式--------
			successCB();
		}
	}

	private string CreateOrderId()
	{
		// The order id is the milliseconds since the Unix epoch in hex, a dash, then a random
		// number in hex; 1000 ms and 10000 give "3E8-2710".
		var time = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		var ts = System.Convert.ToInt64(time.TotalMilliseconds);
		var hex0 = string.Format("{0:X}", ts);
		var hex1 = string.Format("{0:X}", MTUtils.Random(10000, 99999));
		return hex0 + "-" + hex1;
	}
}
