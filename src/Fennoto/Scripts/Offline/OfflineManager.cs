/*
 * Keeps the coins earned while the game was away and credits them when the player collects.
 * TriggerEventOfflineGain stores the amount on the singleton and notifies both subscribers and the
 * offline-profit UI. Collection runs by spending cash, by watching an ad or plainly; the first two
 * start from AccountSystem and AdsManager events subscribed in Start. Each path starts the
 * MoneyTrigger special scale, waits 1.7 seconds in a coroutine, then calls DoCollect with its
 * multiplier.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class OfflineManager : MonoBehaviour {

    public delegate void delegateOnOffline(double dCoinToCollect, double dTimeElapse);
    public event delegateOnOffline eventOnOfflineGain;

    private double m_dOfflineGain = 0.0f; // 离线时间内的积攒资源

    public void TriggerEventOfflineGain(double dCoinToCollect, double dTimeElapse)
    {
        // 将离线资源记录在这里
        GetInstance().SetOfflineGain(dCoinToCollect);

        // 发消息給界面显示资源
        if (eventOnOfflineGain != null)
        {
            eventOnOfflineGain(dCoinToCollect, dTimeElapse);
        }
        // Besides the event, the panel is called directly, so it updates even with no subscriber.
        // A missing panel only logs an error.
        UIOfflineProfit uiOfflineProfit = UIManager.GetInstance().GetUI(UIManager.eUIId.offline_profit) as UIOfflineProfit;
        if (uiOfflineProfit != null)
        {
            uiOfflineProfit.Handle_EventOnOffline(dCoinToCollect, dTimeElapse);
        }
        else
        {
            Debug.LogError("uiOfflineProfit null");
        }
    }

    // 实例本身
    public static OfflineManager s_Instance = null;

    public static OfflineManager GetInstance()
    {
        return s_Instance;
    }

    void Awake()
    {
        s_Instance = this;
    }

	// Use this for initialization
	void Start () {
        // The AccountSystem and AdsManager singletons must exist by Start. The handlers filter by
        // type, so only the offline-collection cash use and ad type trigger collection.
        AccountSystem.GetInstance().eventOnCashCosumed += Handle_EventOnCashCosumed;
        AdsManager.GetInstance().eventOnWatchAdsCompleted += Handle_EventOnWatchAdsCompleted;

    }

    void Handle_EventOnWatchAdsCompleted(Def.eAdsType eType, int nParam)
    {
        if(eType == Def.eAdsType.collect_cur_track_offline)
        {
            DoCollect_WatchAds();
        }
    }
    void Handle_EventOnCashCosumed(Def.eUseCashType type)
    {
        if(type == Def.eUseCashType.collect_cur_track_offline)
        {
            DoCollect_UseCash();
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    ////////// GetPromote -- 获得离线奖励倍率 ---///////////////
    public float GetAdsPromote()
    {
        // The multiplier is (1 + ad bonus) × (1 + science bonus); e.g. an ad bonus of 1 and a
        // science bonus of 0.2 give 2 × 1.2 = 2.4.
        float fBase = 1 + Configures.sys.offlineCommon_adsAdd;
        float fAdd = ScienceTree.GetInstance().GetValue(2, SkillPointType.IdleCoinAdd, 0);
        return fBase * (1.0f + fAdd);
    }

    /// <summary>
    /// Same formula as GetAdsPromote, using the cash bonus instead.
    /// </summary>
    public float GetCashPromote()
    {
        float fBase = 1 + Configures.sys.offlineCommon_cashAdd;
        float fAdd = ScienceTree.GetInstance().GetValue(2, SkillPointType.IdleCoinAdd, 0);
        return fBase * (1.0f + fAdd);
    }

    ////////// DoCollect -- 领取到账户 ------/////////////
    public void DoCollect_UseCash()
    {
        // 飞金币特效
        MoneyTrigger.GetInstance().BeiginSpecialScale();
        // Unity looks up the coroutine by method name here, so renaming Delay_DoCollect_UseCash
        // breaks the call without a compile error.
        StartCoroutine("Delay_DoCollect_UseCash");
    }

    IEnumerator Delay_DoCollect_UseCash()
    {
        // Coins are credited 1.7 seconds after the special-scale effect was started.
        yield return new WaitForSeconds(1.7f);
        DoCollect(GetCashPromote());
    }

    public void DoCollect_WatchAds()
    {
        // 飞金币特效
        MoneyTrigger.GetInstance().BeiginSpecialScale();
        StartCoroutine("Delay_DoCollect_WatchAds");
    }

    IEnumerator Delay_DoCollect_WatchAds()
    {
        yield return new WaitForSeconds(1.7f);
        DoCollect(GetAdsPromote());
    }

    public void DoCollect_Common()
    {
        // 飞金币特效
        MoneyTrigger.GetInstance().BeiginSpecialScale();
        StartCoroutine("Delay_DoCollect_Common");
    }

    IEnumerator Delay_DoCollect_Common()
    {
        yield return new WaitForSeconds(1.7f);
        DoCollect(1.0f);
    }

    /// <summary>
    /// The stored gain first passes through the current district's CollectProfoit, is then scaled,
    /// and is credited to the planet bound to that district. m_dOfflineGain itself is not changed.
    /// </summary>
    public void DoCollect(float fMultiple)
    {
        // 计算点击交互资源
        double dAddition2 = MapManager.GetInstance().GetCurDistrict().CollectProfoit(m_dOfflineGain);

        dAddition2 *= fMultiple;
        // 记录点击交互资源数目
        District crtDistrict = MapManager.GetInstance().GetCurDistrict();
        AccountSystem.GetInstance().IncCoin(crtDistrict.GetBoundPlanet().GetId(), dAddition2);
    }

    public void SetOfflineGain(double dOfflineGain)
    {
        m_dOfflineGain = dOfflineGain;
    }

    public double GetOfflineGain()
    {
        return m_dOfflineGain;
    }

}
