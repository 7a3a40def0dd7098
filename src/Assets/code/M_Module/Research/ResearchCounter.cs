/*
 * Shows one research level's unlock card, driven by its EnergyLockInfo model. SetInfo subscribes
 * to the model's status and ad-cooldown events, and UpdateInfo switches the visible panels to
 * match the current status. While a level is unlocking, ResearchManager's counting event pushes
 * the remaining time, cash price and ad cooldown on each MainLoop pass, and the counter keeps only
 * the values for its own level. Button handlers forward to ResearchManager. SetDestroyed(true)
 * drops all three subscriptions, and each handler returns early once the counter reports itself
 * destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResearchCounter : UITanGeCheCounter
{
    /// <summary>
    /// Set by SetInfo; UpdateInfo and every button handler read it, so SetInfo has to run first.
    /// </summary>
    EnergyLockInfo m_modelEnergyInfo;
    /// <summary>
    /// Indexed by the EnergyLockStatus value cast to int, so it needs one sprite per status, in the
    /// enum's order.
    /// </summary>
    public Sprite[] m_aryStatusIcon;
    public Button _btnBeginUnlocking;
    public Button _btnFinallyCompleted;
    public Button _btnWatchAds;
    public Button _btnUseCash;
    public GameObject _containerCanOperateCommonBg;
    public GameObject _containerCanNotOperate;
    public GameObject _containerBeforePreUnlock;
    public GameObject _containerAfterPreUnlock;
    public GameObject _containerUnlocked;
    public Image _imgTitle;
    public Text _txtTitle;
    public Text _txtTimeTitle;
    public Text _txtTip;
    public Text _txtBtnOK;
    public Text _txtLockTitle;
    public Text _txtLockDesc;
    public Text _txtUnlockTotalTime;
    public Text _txtCoinPrice;
    public Image _imgCoinIcon;
    public Text _txtLeftTime;
    public Text _txtDiamondPrice;
    public Text _txtAdsTimeReduce;
    /// <summary>
    /// Last cash price received from the counting event; it stays 0 until the first event arrives
    /// for this level.
    /// </summary>
    int m_nRealtimeCashPrice;



    /// <summary>
    /// The counting-event subscription is made here, while the model subscriptions are made in
    /// SetInfo; SetDestroyed removes both.
    /// </summary>
    void Start()
    {
        ResearchManager.GetInstance().eventOnUnlocikngCounting += HandleEvent_UnlockingCounting;
        _txtTitle.text = Configures.GetInfo(10090);
        _txtTimeTitle.text = Configures.GetInfo(10091);   
        _txtTip.text = Configures.GetInfo(11023);
        _txtBtnOK.text = Configures.GetInfo(10069);
        _txtLockTitle.text = Configures.GetInfo(10092);
        _txtLockDesc.text = Configures.GetInfo(11024);
    }

    // Update is called once per frame
    void Update()
    {
        IsDestroyed();

    }



    /// <summary>
    /// Subscribes before refreshing, so the card shows the current status at once and then follows
    /// later status and cooldown changes.
    /// </summary>
    public void SetInfo(EnergyLockInfo energy_info)
    {
        m_modelEnergyInfo = energy_info;
        energy_info.StautsUpdateEvent += HandleEvent_StatusChanged;
        energy_info.AdsCooldownFlagUpdateEvnet += HandleEvent_AdsCooldownFlagUpdateEvnet;

        UpdateInfo();

    }

    public EnergyLockInfo GetInfo()
    {
        return m_modelEnergyInfo;
    }


    /// <summary>
    /// Every container is reset first so that panels from a previous status do not stay visible;
    /// each case then turns on only its own group.
    /// </summary>
    public void UpdateInfo()
    {

        _containerCanOperateCommonBg.SetActive(true);
        _containerCanNotOperate.SetActive(false);
        _containerBeforePreUnlock.SetActive(false);
        _containerAfterPreUnlock.SetActive(false);
        _containerUnlocked.SetActive(false);

        EnergyLockStatus enum_staus = m_modelEnergyInfo.GetStaus();

        //根据id level读取Track 表 得到上面的信息
        ResearchUnlockInfoCfg cfg = ResearchManager.GetInstance().GetResearchConfig(m_modelEnergyInfo.GetId(), m_modelEnergyInfo.GetLv());

        // Picks the status icon; the config fetched just above is used only by the can_operate
        // branch.
        _imgTitle.sprite = m_aryStatusIcon[(int)enum_staus];

        switch (enum_staus)
        {
            case EnergyLockStatus.can_not_operate:
            {
                    _containerCanOperateCommonBg.SetActive(false);
                    _containerCanNotOperate.SetActive(true);
                    break;
            }

            case EnergyLockStatus.can_operate:
            {
                    _containerBeforePreUnlock.SetActive(true);
                    // Coin icon and price follow the current planet and the ScienceTree-reduced
                    // cost and time, so they change as those skill values change.
                    _imgCoinIcon.sprite = ResourceManager.GetInstance().GetCoinSpriteByPlanetId( MapManager.GetInstance().GetCurPlanet().GetId(), false);
                    _txtUnlockTotalTime.text = GalsaRelMath.FormatTime(ResearchManager.GetInstance().GetRealTimeUnlockTotalTime(cfg), false) ;
                    _txtCoinPrice.text = GalsaRelMath.GetFormatMoney(ResearchManager.GetInstance().GetrealTimeUnlockCoin(cfg),true);
                    break;
            }

            case EnergyLockStatus.unlocking:
            {
                    _containerAfterPreUnlock.SetActive(true);
                    // The reduction label is written only when ads are off cooldown. During
                    // cooldown the counting event writes the remaining cooldown time into the same
                    // label instead.
                    if (m_modelEnergyInfo.GetWatchAdsColdDown() == false)
                    {
                        ShowWathcWadsReduceTime();
                    }

                    break;
            }

            case EnergyLockStatus.can_complete:
            {
                    _containerUnlocked.SetActive(true);
                    break;
            }

            case EnergyLockStatus.completed:
            {
                    // A completed level takes its card off the main research UI instead of showing
                    // a panel.
                    UITanGeCheMain uimain = (UITanGeCheMain)(UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main));
                    uimain.RemoveCounter(this);
                    break;
            }
        }
    }


    /// <summary>
    /// Reacts to any status change on the bound model by rebuilding the whole card.
    /// </summary>
    public void HandleEvent_StatusChanged(object sender, EventArgs args)
    {

        if( IsDestroyed())
        {
            return;
        }


        EnergyLockInfo.EventData data = (EnergyLockInfo.EventData)args;
        UpdateInfo();
    }


    void ShowWathcWadsReduceTime()
    {
        // Shows the fixed configured reduction with a leading minus sign, not a value computed for
        // this level.
        _txtAdsTimeReduce.text = "-" + GalsaRelMath.FormatTime(Configures.sys.researchCommon_effect, false);
    }


    /// <summary>
    /// When the cooldown flag goes back to false, the label switches from the cooldown countdown
    /// back to the reduction amount.
    /// </summary>
    public void HandleEvent_AdsCooldownFlagUpdateEvnet(object sender, EventArgs args)
    {

        if (IsDestroyed())
        {
            return;
        }
        EnergyLockInfo.EventData data = (EnergyLockInfo.EventData)args;

        if (m_modelEnergyInfo.GetWatchAdsColdDown() == false)
        {
            ShowWathcWadsReduceTime();
        }
    }



    /// <summary>
    /// With district id 7 and level 3, this gives 7 * 100 + 3 = 703.
    /// </summary>
    public int GetStatInfo()
    {
        //科研ID = 赛道ID * 100 + 科研等级Level
        return (MapManager.GetInstance().GetCurDistrict().GetId() * 100) + m_modelEnergyInfo.GetLv();
    }
    public void OnClickButton_BeginUnlock()
    {

        Controllers.stats.Event(16001, StatsActionType.Click, GetStatInfo());
        ResearchManager.GetInstance().BeginUnlock(m_modelEnergyInfo);

    }

	public void OnClickButton_UseCashToDirectlyUnlock()
    {

        ResearchManager.GetInstance().UseCashToUnlockImmediately(m_modelEnergyInfo);

    }

    /// <summary>
    /// The cooldown is checked here, before any ad is shown. With bSkipAds the reduction is applied
    /// at once. Otherwise only a Rewarded result applies it, an Error result logs a failure, and
    /// any other result changes nothing.
    /// </summary>
    public void OnClickButton_WatchAdsToReduceTime(bool bSkipAds = false)
    {
        if (m_modelEnergyInfo.GetWatchAdsColdDown())
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10005), NotificationCenter.eCallBackEventType.none, 1f);
            return;
        }
        if (bSkipAds)
        {
            ResearchManager.GetInstance().WatchAdsToReduceTime(m_modelEnergyInfo);
        }
        else
        {
            Controllers.stats.Event(16002, StatsActionType.Click, GetStatInfo());
            Controllers.stats.Event(16101, StatsActionType.Click);
            // The callback reads m_modelEnergyInfo when the ad finishes, not when it was
            // requested.
            Controllers.ads.Show(106, delegate (AdsState state)
            {
                if (state == AdsState.Rewarded)
                {
                    ResearchManager.GetInstance().WatchAdsToReduceTime(m_modelEnergyInfo);
                    Controllers.stats.Event(16101, StatsActionType.Success);
                }
                else if (state == AdsState.Error)
                {
                    Controllers.stats.Event(16101, StatsActionType.Fail);
                }
            });
        }
    }






    public void OnClickButton_Complete()
    {
        Controllers.stats.Event(16004, StatsActionType.Click, GetStatInfo());
        ResearchManager.GetInstance().Complete( m_modelEnergyInfo);
    }




    /// <summary>
    /// Unsubscribes on destroy so that the manager and the model stop calling into this card after
    /// it is gone.
    /// </summary>
    public override void SetDestroyed(bool bDestroyed)
    {
        base.SetDestroyed(bDestroyed);
        if (bDestroyed)
        {
            //解绑model
            ResearchManager.GetInstance().eventOnUnlocikngCounting -= HandleEvent_UnlockingCounting;
            m_modelEnergyInfo.StautsUpdateEvent -= HandleEvent_StatusChanged;
            m_modelEnergyInfo.AdsCooldownFlagUpdateEvnet -= HandleEvent_AdsCooldownFlagUpdateEvnet;
        }
    }




    /// <summary>
    /// Events are raised for every unlocking level, so matching on the level alone keeps one card
    /// from showing another level's countdown.
    /// </summary>
    public void HandleEvent_UnlockingCounting(int nKeyLevel, double dLeftTime, int nCashPrice, bool bWatchAdsColddown, double dWatchAdsLeftTime)
    {

        if( IsDestroyed())
        {
            return;
        }
        //检查当前level是否与当前科研对应
        if ( m_modelEnergyInfo.GetLv() != nKeyLevel)
        {
            return;
        }


        m_nRealtimeCashPrice = nCashPrice;
        // Remaining seconds are truncated to a whole number before formatting.
        _txtLeftTime.text = GalsaRelMath.FormatTime((int)dLeftTime, false);
        _txtDiamondPrice.text = GalsaRelMath.GetFormatMoney(nCashPrice,true);
        // The flag passed in is the cooldown state for that level, so during cooldown the label
        // shows the remaining cooldown time instead of the reduction.
        if (bWatchAdsColddown)
        {
            _txtAdsTimeReduce.text = GalsaRelMath.FormatTime((int)dWatchAdsLeftTime,false);
        }
    }

    /// <summary>
    /// The getters below expose the card's state and buttons to code outside this class.
    /// </summary>
    public int GetRealtimeCashPrice()
    {
        return m_nRealtimeCashPrice;
    }
    public Button GetButtonWatchAds()
    {
        return _btnWatchAds;
    }
    public Button GetButtonBeginUnlocking()
    {
        return _btnBeginUnlocking;
    }
    public Button GetButtonFinallyCompleted()
    {
        return _btnFinallyCompleted;
    }
    public Button GetButtonUseCash()
    {
        return _btnUseCash;
    }

}
