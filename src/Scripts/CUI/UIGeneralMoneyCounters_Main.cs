/*
 * Money counter bar whose button logs click stat 23001 and opens the shop mall on its cash tab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIGeneralMoneyCounters_Main : UIBase
{
	void Start()
	{

	}

    void Update()
    {

    }

    public void OnClickButton_OpenRechargeMain()
    {
        Controllers.stats.Event(23001, StatsActionType.Click);
        (UIManager.s_Instance.GetUI(UIManager.eUIId.shoppinmall_main) as UIShopMallMain).OpenMain(UIShopMainScrollID.Cash, true);
    }
}
