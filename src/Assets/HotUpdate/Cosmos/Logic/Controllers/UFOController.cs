/*
 * Runs a timed reward visitor. Check waits until the district level reaches ufoUnlockLv and the
 * configured interval has passed since the last visit. It then picks a reward config, saves it
 * with the Waitting state and asks UfoManager to bring the UFO in. ClickUFO moves the UFO to
 * Running and opens the reward panel. The ad, cash and cancel paths all end in OnUFOFinished,
 * which grants the bonus on success and, while a config id is set, resets the state to Empty and
 * stamps a new last time. m_nAdsStartTimestamp is shared between the ad path and Check.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class UFOController
{
    
    public UFOController()
    {
    }

    public void Check()
    {
        int nCurDistrictLevel = MapManager.GetInstance().GetCurDistrict().GetLevel();

        UFOInfo info = Models.GetInstance().GetUserInfo().GetUFO();
        long lastTimestamp = info.GetLastTimestamp();
        long nowTimestamp = SystemTime.GetInstance().GetTimestamp();

        // A zero last timestamp is treated as a first run: the clock starts now, so the first
        // interval is measured from this call and not from timestamp zero.
        if (lastTimestamp == 0)
        {
            lastTimestamp = nowTimestamp;
            info.SetLastTimestamp(lastTimestamp);
        }

        //未达解锁等级
        if (Configures.sys.ufoUnlockLv > nCurDistrictLevel)
        {
            return;
        }

        if (info.GetState() == UFOStatus.Running)
        {
            // Only the ad path sets this start time. Zero means no ad is pending, so a Running UFO
            // without an ad is never timed out here.
            if (m_nAdsStartTimestamp != 0)
            {
                // Once more than 600 timestamp units pass since the ad was shown, the UFO ends as
                // failed, and OnUFOFinished clears the start time again.
                if (nowTimestamp - m_nAdsStartTimestamp > 600L)
                {  //超时失败
                    OnUFOFinished(false);
                }
            }
            return;
        }

        if (info.GetState() == UFOStatus.Waitting)
        {
            // A waiting UFO that outlives ufoStayTime since its creation is sent away unless
            // paused. This method itself does not change the state.
            if (nowTimestamp - info.GetCreateTimestamp() > Configures.sys.ufoStayTime)
            {
                if (info.IsPause() == false)
                {
                    UfoManager.GetInstance().Go(false);
                }
            }
            return;
        }

        // The first visit of a game (a game count of zero) waits ufoFirstInterval, and later
        // visits wait ufoUpdateInterval, both measured from the last finish time.
        if (info.GetCurGameCount() == 0)
        {
            if (nowTimestamp - lastTimestamp < Configures.sys.ufoFirstInterval)
            {
                return;
            }
        }
        else
        {
            if (nowTimestamp - lastTimestamp < Configures.sys.ufoUpdateInterval)
            {
                return;
            }
        }

        // The reward is chosen before Come, so the saved state already holds the config id and the
        // Waitting state when the UFO appears.
        CreateUFOReward();

        UfoManager.GetInstance().Come();
    }

    private void CreateUFOReward()
    {
        var info = Models.GetInstance().GetUserInfo().GetUFO();

        int nCurDistrictLevel = MapManager.GetInstance().GetCurDistrict().GetLevel();

        UFOCfg ufoCfg = null;
        // The first ufoFirstType.Count visits, counted over the player's lifetime, use a fixed
        // type list indexed by that count, taking the first config of that type met while
        // iterating the dictionary.
        if (info.GetCount() < Configures.sys.ufoFirstType.Count)
        {
            UFOType type = Configures.sys.ufoFirstType[info.GetCount()];
            foreach (var key in Configures.ufo.Keys)
            {
                var cfg = Configures.ufo[key];
                if (cfg.type == type)
                {
                    ufoCfg = cfg;
                    break;
                }
            }
        }
        else
        {
            var list = new List<UFOCfg>();
            int nTotalWeight = 0;
            foreach (var item in Configures.ufo)
            {
                var cfg = item.Value;
                // CoinAdd rewards are skipped when the district's CPS is effectively zero. Configs
                // above the current level are left out of both the list and the weight total.
                if (cfg.type == UFOType.CoinAdd && MapManager.GetInstance().GetCurDistrict().GetCPS() < 0.00001) continue;
                if (nCurDistrictLevel >= cfg.needLevel)
                {
                    list.Add(cfg);
                    nTotalWeight += cfg.weight;
                }
            }

            // Weighted pick example: weights 30, 50 and 20 (total 100) with rand 60. The first
            // entry leaves 30, since 60 > 30, and the second takes it, since 30 is not above 50. A
            // rand equal to an entry's weight selects that entry.
            int rand = MTUtils.Random(0, nTotalWeight);
            foreach (var ufo in list)
            {
                if (rand > ufo.weight)
                {
                    rand -= ufo.weight;
                }
                else
                {
                    ufoCfg = ufo;
                    break;
                }
            }
        }

        info.SetCurUFOCfgId(ufoCfg.id);
        info.SetState(UFOStatus.Waitting);
        info.SetPause(false);
        // Check's stay-time test measures from this creation time.
        info.SetCreateTimestamp(SystemTime.GetInstance().GetTimestamp());
    }

    public void ClickUFO()
    {
        var info = Models.GetInstance().GetUserInfo().GetUFO();

        // Clicks in any other state are ignored, so clicking an already Running UFO does nothing.
        if (info.GetState() == UFOStatus.Waitting)
        {
            info.SetState(UFOStatus.Running);

            (UIManager.GetInstance().GetUI(UIManager.eUIId.ufo_main) as UIUfoMain).OpenUfoMain();

            UfoManager.GetInstance().Go(true);

            // AddEvent reads the current config id, so it has to run while the id is still set.
            AddEvent(13001, StatsActionType.Click);
        }
    }

    public void ClickFinishedWithAds(bool needAds = true)
    {
        // With needAds false the reward is granted at once, with no ad and no stats events.
        if (!needAds)
        {
            OnUFOFinished(true);
            return;
        }

        AddEvent(13002, StatsActionType.Click);
        Controllers.stats.Event(13101, StatsActionType.Click, 0, 0, 0);

        UFOInfo ufoInfo = Models.GetInstance().GetUserInfo().GetUFO();
        // This is set before the ad is shown, so Check can time out an ad whose callback never
        // arrives.
        m_nAdsStartTimestamp = SystemTime.GetInstance().GetTimestamp();
        // 显示广告
        Controllers.ads.Show(105, (AdsState state) =>
        {
            Debug.Log("UFO-Controller__CallBack==>state:" + state);
            // The callback acts only while the UFO is still Running, so a callback that arrives
            // after a timeout or cancel has ended the UFO is ignored.
            if (ufoInfo.GetState() == UFOStatus.Running)
            {
                if (state == AdsState.Failed)
                {
                    OnUFOFinished(false);
                    Controllers.stats.Event(13101, StatsActionType.Fail, 0, 0, 0);
                }
                else if (state == AdsState.Rewarded)
                {
                    OnUFOFinished(true);
                    Controllers.stats.Event(13101, StatsActionType.Success, 0, 0, 0);
                }
                else if (state == AdsState.Close)
                {
                    // Closing the ad without reaching Rewarded counts as a failure.
                    OnUFOFinished(false);
                }
            }
        });
    }

    public void ClickFinishedWithCash()
    {
        AddEvent(13003, StatsActionType.Click);
        var info = Models.GetInstance().GetUserInfo().GetUFO();

        Def.UseCashData data;
        data.num = Configures.sys.ufoCashCost;

        AccountSystem.GetInstance().CosumeCash(data, (code) =>
        {
            // Code 0 means the cash was spent. Any other code ends the UFO as failed.
            OnUFOFinished(code == 0);
            if (code == 0)
            {
                Controllers.stats.TDBuyItem("UFO", 1, Configures.sys.ufoCashCost);
            }
        });
    }

    public void CancelUFOReward()
    {
        OnUFOFinished(false);
    }

    protected void OnUFOFinished(bool isSuccess)
    {
        (UIManager.GetInstance().GetUI(UIManager.eUIId.ufo_main) as UIUfoMain).CloseUfoMain();
        UFOInfo info = Models.GetInstance().GetUserInfo().GetUFO();

        // Only the first bonus entry is granted. For FreeAutomobile the parameter is the
        // district's drop level plus cfg.para, so drop level 5 with para 2 gives 7.
        if (isSuccess && info.GetCurCfgId() > 0)
        {
            UFOCfg cfg;
            if (Configures.ufo.TryGetValue(info.GetCurCfgId(), out cfg))
            {
                int nPara = 0;
                int nRewardId = cfg.bonus[0].rewardId;
                int nNum = cfg.bonus[0].num;

                if (cfg.type == UFOType.FreeAutomobile)
                {
                    nPara = MapManager.GetInstance().GetCurDistrict().GetDropLevel() + cfg.para;
                }

                UFORewardInfo rewardInfo = UFORewardInfo.Create(MapManager.GetInstance().GetCurDistrict().GetId(), nRewardId,
                    cfg.type, nNum, nPara);
                info.AddReward(rewardInfo);
            }
        }

        // The reset is guarded by the config id, so a repeated finish call does nothing: the count
        // is not incremented twice and the last time is not moved again.
        if (info.GetCurCfgId() > 0)
        {
            m_nAdsStartTimestamp = 0L;
            info.SetCurUFOCfgId(0);
            info.SetState(UFOStatus.Empty);
            info.AddCount(1);
            // This timestamp starts the interval that Check waits out before the next visit.
            info.SetLastTimestamp(SystemTime.GetInstance().GetTimestamp());
        }
    }

    /// <summary>
    /// Start time of the pending ad; zero when no ad is pending.
    /// </summary>
    private long m_nAdsStartTimestamp;

    /// <summary>
    /// Sends a stats event tagged with the current UFO's type number, or 0 when no config matches
    /// the current id.
    /// </summary>
    public static void AddEvent(int cfgId, StatsActionType actionType)
    {
        UFOInfo info = Models.GetInstance().GetUserInfo().GetUFO();
        UFOCfg value = null;
        int nType = 0;
        if (Configures.ufo.TryGetValue(info.GetCurCfgId(), out value))
        {
            nType = (int)value.type;
        }
        Controllers.stats.Event(cfgId, actionType, nType, 0, 0);
    }
}
