/*
 * Decides which hint steps are active. Each TriggerTipsCfg has limits (per-game count, total
 * count, interval) and conditions: named predicates from CONDITION, each evaluated against its
 * JSON parameter, plus lists of other config ids combined through recursive CheckCondition calls
 * as and, or and not. Check evaluates every config and switches off steps that no longer pass.
 * Within each group it then activates only the passing steps that carry the group's highest
 * sortIndex. ClickFinish ends an active step and reruns Check.
 */
using System.Collections.Generic;
using LitJson;
using System;

public class TriggerTipsController
{
    /// <summary>
    /// Maps a condition name to a predicate that takes the config's JSON value and tests the
    /// current game state. Names that are not in this table are skipped by CheckCfgCondition, so
    /// they count as satisfied.
    /// </summary>
    private static readonly Dictionary<string, System.Func<JsonData, bool>> CONDITION = new Dictionary<string, System.Func<JsonData, bool>>()
    {
        {"Empty", (data) =>
            {
                // This predicate never passes, so a config that lists it can never activate.
                return false;
            }
        },
        {"levelRange", (data) =>
            {
                int nLevel = MapManager.GetInstance().GetCurDistrict().GetLevel();
                // data is [min, max], with both ends inclusive: [3,5] passes at levels 3, 4 and 5.
                int nMin = (int) data[0];
                int nMax = (int) data[1];
                return nLevel >= nMin && nLevel <= nMax;
            }
        },
        {"needTrack", (data) =>
            {
                // Every listed track must be unlocked. An empty array passes.
                for (int i = 0; i < data.Count; i++)
                {
                    int trackId = (int)data[i];
                    if (!MapManager.GetInstance().GetTrackById(trackId).IsUnlocked())
                    {
                        return false;
                    }
                }
                return true;
            }
        },
        {"needPlanet", (data) =>
            {
                for (int i = 0; i < data.Count; i++)
                {
                    int planetId = (int)data[i];
                    if (!MapManager.GetInstance().GetPlanetById(planetId).IsUnlocked())
                    {
                        return false;
                    }
                }
                return true;
            }
        },
        {"openLevel", (data) =>
            {
                // data is an object whose keys are track id strings and whose values are minimum
                // levels. Every listed track must reach its level.
                foreach (string key in data.Keys)
                {
                    int trackId1 = Int32.Parse(key);
                    int level = (int)data[key];
                    if (MapManager.GetInstance().GetTrackById(trackId1).GetLevel() < level)
                    {
                        return false;
                    }
                }
                return true;
            }
        },
        {"prestigeTimes", (data) =>
            {
                // Same shape as openLevel, but each value is a minimum prestige count for that
                // track.
                foreach (string key in data.Keys)
                {
                    int trackId1 = Int32.Parse(key);
                    int times = (int)data[key];
                    if (MapManager.GetInstance().GetTrackById(trackId1).GetPrestigeTimes() < times)
                    {
                        return false;
                    }
                }
                return true;
            }
        },
        {"openLevelOrPrestigeTimes", (data) =>
            {
                // Each key maps to [level, rebuild count] and is read from the saved track data.
                // The check passes as soon as any one track meets either threshold: {"12":[10,2]}
                // passes at level 10 or after 2 rebuilds.
                foreach (string key in data.Keys)
                {
                    int trackId1 = Int32.Parse(key);
                    int level = (int)data[key][0];
                    int planetId = Configures.track[trackId1].planet;
                    TrackInfo track = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(planetId).GetTrackWithId(trackId1);
                    if (track.GetLv() >= level)
                    {
                        return true;
                    }
                    int times = (int)data[key][1];
                    if (track.GetRebuild() >= times)
                    {
                        return true;
                    }
                }
                return false;
            }
        },
        {"canMerge", (data) =>
            {
                // data is 1 or 0. A value of 1 requires a merge to be possible in the current
                // district, and 0 requires that none is.
                int res = (int)data;

                return (CheckIsCanMergeByTrackId(MapManager.GetInstance().GetCurDistrict().GetId()) ? 1 : 0) == res;
            }
        },
        {"canPut", (data) =>
            {
                int res = (int)data;

                return (CheckIsCanPutOnRaceByTrackId(MapManager.GetInstance().GetCurDistrict().GetId()) ? 1 : 0) == res;
            }
        },
        {"noActionTimes", (data) =>
            {
                // Passes only once the screen has gone untouched for strictly more than data
                // seconds.
                int nSec = (int)data;
                if (UIViewGuide.GetInstance().GetNoTouchScreenTime() <= nSec)
                    return false;
                return true;

            }
        },
        {"enoughBuyMoney", (data) =>{

            int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
            double dCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);
            int nLevel = TanGeChe.GetInstance().GetCurSelecetedLevel();
            TanGeChe.sTanGeCheAutomobileInfo zInfo = new TanGeChe.sTanGeCheAutomobileInfo();
            TanGeChe.s_Instance.GetAutomobileInfoByLevel(nLevel, ref zInfo);
            // Compares the price of the vehicle level currently selected in TanGeChe with the
            // current planet's coins. A price equal to the coins counts as enough.
            if(zInfo.dPrice > dCoin)
                return false;
            return true;
        }},
        {"adminNum", (data) =>
            {
                LinkedList<WorkerInfo> workerList = MapManager.GetInstance().GetCurDistrict().GetWorkerList();
                int nMin = (int) data[0];
                int nMax = (int) data[1];
                // Inclusive range check on the number of workers in the current district.
                if (workerList.Count >= nMin && workerList.Count <= nMax)
                    return true;;
                return false;
            }
        },
        {"enoughHireMoney", (data) =>{
            int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
            double dCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);
            bool bIsCanUseAds = false;
            // The ref flag is filled in by the call but not used by this check.
            double dPrice = AdministratorManager.GetInstance().GetRealtimePrice(ref bIsCanUseAds);
            if(dCoin < dPrice)
                return false;
            return true;
        }},
        {"adminCanAssign", (data) =>
            {
                // data 1 requires that an appointment is possible, and data 0 requires that it is
                // not.
                return (AdministratorManager.GetInstance().CheckIfCanAppoint() ? 1 : 0) == (int)data;
            }
        },

        {"workAdminStatus", (data) =>
            {
                WorkerInfo cWorker= AdministratorManager.GetInstance().GetCurUsingWorker();
                int nWorkerStatus = -1;
                // With no worker in use, any non-empty data list passes. With a worker, the check
                // passes when the worker's status number appears in the list. An empty list fails.
                if (cWorker == null)
                    nWorkerStatus = 0;
                else
                    nWorkerStatus = 1;

                for (int i = 0; i < data.Count; i++)
                {
                    int nValue = (int)data[i];
                    if(nWorkerStatus == 0)
                        return true;
                    if((int)cWorker.GetStatus() == nValue)
                        return true;
                }
                return false;
            }
        },
        {"AdventureStatus", (data) =>
            {
                AdventureInfo info = Models.GetInstance().GetUserInfo().GetAdventure();
                int nStatus = -1;
                // Status codes: 0 means no adventure yet (id below zero), 1 means the end time is
                // still in the future, and 2 means finished. The check passes when the code
                // appears in data.
                if(info.GetCurId() < 0)                 //初次触发
                    nStatus = 0;
                else if(info.GetStatusEndTime() > SystemTime.GetInstance().GetDateTime()) //探险中
                    nStatus = 1;
                else                                        //探险结束
                    nStatus = 2;

                int nCount = data.Count;
                for (int i = 0; i < data.Count; i++)
                {
                    if(nStatus == (int)data[i])
                        return true;
                }
                return false;
            }
        },
        {
            "AdventureAdsCanClick", (data) => {
                AdventureInfo  info = Models.GetInstance().GetUserInfo().GetAdventure();
                // Passes once the ad cooldown end time is not after the current system time.
                var difftiem = (info.GetAdsCoolDownEndTime() - Main.GetSystemTime()).TotalSeconds;
                if (difftiem > 0)
                    return false;
                return true;
            }
        },
        {
            "AdsTime", (data) => {
                // The remaining ad time is truncated to an int and then checked against the
                // inclusive [min, max] range.
                int nTime = (int) MapManager.GetInstance().GetCurDistrict().GetAdsLeftTime();

                int nMin = (int) data[0];
                int nMax = (int) data[1];
                if (nTime >= nMin && nTime <= nMax)
                    return true;;
                return false;
            }
        },
        {"enoughPrestigeMoney", (data) =>{
            // Scans every configured planet's tracks and passes as soon as one track's next
            // prestige cost (held in playerHave) is within that planet's coins (playerWillCost).
            // Tracks at their maximum prestige are skipped. A track id missing from the track
            // config fails the whole check.
            var planets = Configures.planet;
            foreach (var item in planets)
            {
                var planet = item.Value;
                int nPlaneId = planet.id;
                var tracks = planet.trackId;
                for (int i = 0; i < tracks.Count; i++)
                {
                    int trackId = tracks[i];
                    if (Configures.track.ContainsKey(trackId) == false)
                        return false;
                    int nPerstigeTimes = MapManager.GetInstance().GetTrackById(trackId).GetPrestigeTimes() + 1;
                    if (nPerstigeTimes > DataManager.GetInstance().GetMaxPrestigeTimes(trackId))
                        continue;
                    double playerHave = DataManager.GetInstance().GetPrestigeCost(trackId, nPerstigeTimes);
                    double playerWillCost = AccountSystem.GetInstance().GetCoin(nPlaneId);
                    if (playerHave <= playerWillCost)
                        return true;
                }
            }
            return false;
        }},
        {"currentTrackCanPrestige", (data) =>{
            // Uses the track shown in the prestige panel while it is visible, and the current
            // district otherwise.
            UIPrestige uIPrestige = UIManager.GetInstance().GetUI (UIManager.eUIId.prestige_panel) as UIPrestige;
            int nTrackId = 0;
            if (uIPrestige.IsVisible ())
            {
                nTrackId =uIPrestige.GetPrestigeTrackId();
            }
            else
            {
                nTrackId =MapManager.GetInstance().GetCurDistrict().GetId ();
            }
            if (Configures.track.ContainsKey(nTrackId) == false)
                return false;
            District curTrack = MapManager.GetInstance().GetTrackById(nTrackId);
            int nPlaneId = curTrack.GetBoundPlanet().GetId();
            // The next prestige number is the current count plus 1: after 2 prestiges the cost of
            // the 3rd is checked, and the check fails if that number exceeds the track's maximum.
            int nPerstigeTimes = curTrack.GetPrestigeTimes() + 1;
            if (nPerstigeTimes > DataManager.GetInstance().GetMaxPrestigeTimes(nTrackId))
                return false;
            double nextCost = DataManager.GetInstance().GetPrestigeCost(nTrackId, nPerstigeTimes);
            if (AccountSystem.GetInstance().GetCoin(nPlaneId) < nextCost)
                return false;
            return true;
        }},
        {"needSkillPoint", (data) =>{
            // Keys are item ids. The item's subType selects the skill point pool that must hold at
            // least the given value.
            foreach (string key in data.Keys)
            {
                int nId = Int32.Parse(key);
                int nSubType = Configures.item[nId].subType;
                if (ScienceTree.GetInstance().GetSkillPoint(nSubType) < (int)data[key])
                {
                    return false;
                }
            }
            return true;
        }},
        {"enoughSkillPointMoney", (data) =>{
            // Uses a fixed mall item. The currency is the subType of the item's first reward, and
            // the cost is its COINS_1 price.
            int nItemId = 50104;
            MallItemInfo xMallItem = Models.GetInstance().GetUserInfo().GetMall().GetItemInfo(nItemId);
            int currency = Configures.item[xMallItem.GetConfigure().reward[0].id].subType;
            double dCost = xMallItem.GetPrice()[ID_DEFINE.COINS_1];
            if (AccountSystem.GetInstance().GetCoin(currency) < dCost)
            {
                return false;
            }
            return true;
        }},
        {"talentLevel", (data) =>
            {
                foreach (string key in data.Keys)
                {
                    int nId = int.Parse(key);
                    int nType = Configures.talent[nId].type;
                    // The leaf position is the talent id's last two digits minus one, so id 1203
                    // gives position 2.
                    int nPos= nId % 100 - 1;
                    int nValue = (int) data[key];
                    if (ScienceTree.GetInstance().GetLeaf(nType, nPos).GetLevel () < nValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        },
        {"enoughTrackUnlockMoney", (data) =>{
            Dictionary<int, District> trackList =MapManager.GetInstance().GetTrackDic();
            // Walks the track dictionary in its own order and stops at the first track whose
            // planet is locked. It passes if any locked track on an unlocked planet is affordable
            // with that planet's coins.
            foreach (int i in trackList.Keys)
            {
                District district =trackList[i];
                int nTrackId = district.GetId();
                int nPlanetId = district.GetBoundPlanet().GetId();
                if (district.GetBoundPlanet().IsUnlocked() == false )
                {
                    break;
                }
                else
                {
                    if (district.IsUnlocked() == false)
                    {
                        double unlockCoin =Configures.track[nTrackId].unlockCost;
                        if (AccountSystem.GetInstance().GetCoin (nPlanetId) >= unlockCoin)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }},
        {"enoughPlanetUnlockMoney", (data) =>{
            Dictionary<int, Planet>  planetList =MapManager.GetInstance().GetPlanetDic();
            foreach (int i in  planetList.Keys)
            {
                Planet planet= planetList[i];
                int nPlanetId = planet.GetId();
                if (planet.IsUnlocked() == false )
                {
                    // For a locked planet, the planet stored under id minus one must have all its
                    // districts unlocked, or the whole check fails. The cost is paid from that
                    // previous planet's coins.
                    Planet lastPlanet =  planetList[nPlanetId - 1];
                    if(lastPlanet.CheckIfAllDistrictsUnlocked()== false)
                        return false;
                    double unlockCoin = planet.GetUnlockCoinCost();
                    if (AccountSystem.GetInstance().GetCoin(lastPlanet.GetId ()) >= unlockCoin)
                    {
                        return true;
                    }
                }
            }
            return false;
        }},

        {"canRemindFactoryBuy", (data) =>{
            int nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
            int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
            double dCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);
            List<TanGeChe.sTanGeCheAutomobileInfo> vsInfoRet = new List<TanGeChe.sTanGeCheAutomobileInfo>();
            TanGeChe.GetInstance().GetInfoList(ref vsInfoRet);
            int nLevel = TanGeChe.GetInstance().GetCurSelecetedLevel();
            for (int i = 0; i < vsInfoRet.Count; i++)
            {
                if (vsInfoRet[i].eCostType == DataManager.eCostType.ads)
                    return true;
            }
            double CurLevelPrice = 0;
            // A higher level passes when its price is at most the selected level's price times 2
            // per level step, it costs coins, it is unlocked and it is affordable. For example,
            // with selected level 4 at 100 coins, level 6 qualifies at a price of 400 or less.
            for (int i = 0; i < vsInfoRet.Count; i++)
            {
                TanGeChe.sTanGeCheAutomobileInfo vehicle = vsInfoRet[i];
                if (vehicle.nLevel == nLevel)
                    CurLevelPrice = vehicle.dPrice;
                else
                {
                    if(vehicle.nLevel > nLevel)
                    {
                        if (vehicle.dPrice > CurLevelPrice * Math.Pow(2, vehicle.nLevel - nLevel))
                            continue;
                        if(vehicle.eCostType != DataManager.eCostType.coin)
                            continue;
                        if (vehicle.eStatus != TanGeChe.eTanGeCheAutomobileStatus.unlocked)
                            continue;
                        // Both sides are doubled, so this amounts to price at most coins.
                        if(vehicle.dPrice*2 <=  2*dCoin)
                            return true;
                    }
                }
            }
            return false;
        }},
        {
            "leftRoomNum", (data) => 
            {
                // Counts the visible, untaken lots among the first nLotsNum lots, then checks the
                // count against the inclusive [min, max] range.
                int nLotsNum = ParkingLotManager.GetInstance().GetCurLotNum();
                Lot[] lots = Main.GetInstance().GetLots();
                int c = 0;
                for (int i = 0; i < nLotsNum; i++)
                {
                    if (lots[i].IsVisible() && !lots[i].IsTaken())
                        c++;
                }
                int min = (int)data[0];
                int max = (int)data[1];
                if(c >= min && c <= max)
                    return true;
                return false;
            }
        },
        {
            "freeVehicleBonus", (data) => 
            {

                int nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
                int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
                double dCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);
                List<TanGeChe.sTanGeCheAutomobileInfo> vsInfoRet = new List<TanGeChe.sTanGeCheAutomobileInfo>();
                TanGeChe.GetInstance().GetInfoList(ref vsInfoRet);
                int nLevel = TanGeChe.GetInstance().GetCurSelecetedLevel();
                // Passes only when some vehicle in the list has an ads cost.
                for (int i = 0; i < vsInfoRet.Count; i++)
                {
                    if (vsInfoRet[i].eCostType == DataManager.eCostType.ads)
                        return true;
                }
                return false;
            }
        },
        {"researchStatus", (data) =>
            {
                // data 1 requires at least one lock in the can_operate, unlocking or can_complete
                // state. data 0 requires that no lock is in any of them.
                int nValue  = (int)data;

                Dictionary<int, EnergyLockInfo> info = ResearchManager.GetInstance().GetEnergyLockInfo();
                foreach (int key in info.Keys)
                {
                    EnergyLockInfo energyLockInfo = info[key];
                    EnergyLockStatus staus =  energyLockInfo.GetStaus();
                    if(staus == EnergyLockStatus.can_operate || staus ==EnergyLockStatus.unlocking || staus == EnergyLockStatus.can_complete)
                        return nValue == 1;
                }
                return nValue == 0;
            }
        },
        {
            "enoughResearchUnlockMoney", (data) =>{
                // Passes if any lock in the can_operate state has a real-time unlock cost within
                // the current planet's coins.
                Dictionary<int, EnergyLockInfo> info = ResearchManager.GetInstance().GetEnergyLockInfo();
                foreach (int key in info.Keys)
                {
                    EnergyLockInfo energyLockInfo = info[key];
                    if(energyLockInfo.GetStaus()== EnergyLockStatus.can_operate )
                    {
                        ResearchUnlockInfoCfg configure= ResearchManager.GetInstance().GetResearchConfig(energyLockInfo.GetId(),energyLockInfo.GetLv());
                        int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
                        double dCoin =AccountSystem.s_Instance.GetCoin(nPlanetId);
                        double unlockCoin = ResearchManager.GetInstance().GetrealTimeUnlockCoin(configure);
                        if (dCoin >= unlockCoin)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        },

        { "researchAdsCanClick", (data) =>
            {
                // Passes if any lock in the unlocking state has its ad cooldown flag cleared.
                Dictionary<int, EnergyLockInfo> info = ResearchManager.GetInstance().GetEnergyLockInfo();
                foreach (int key in info.Keys)
                {
                    EnergyLockInfo energyLockInfo = info[key];
                    if (energyLockInfo.GetStaus() == EnergyLockStatus.unlocking)
                    {
                        if(energyLockInfo.GetWatchAdsColdDown()==false)
                            return true;
                    }
                }
                return false;
            }
        },
        

    };

    public void ClickFinish(int nId)
    {
        var step = Models.GetInstance().GetUserInfo().GetTriggerTips().GetStep(nId);
        ClickFinish(step);
    }

    public void ClickFinish(TriggerTipsStepInfo info)
    {
        // Inactive steps are ignored. IncCount is given the current time, and Check reruns so that
        // another step in the group can take this one's place.
        if (info.GetActivated())
        {
            info.IncCount(SystemTime.GetInstance().GetTimestamp());
            info.SetActivated(false);
            Check();
        }
    }

    public void Init()
    {
        var tips = Models.GetInstance().GetUserInfo().GetTriggerTips();
        foreach (var cfg in Configures.triggerTips)
        {
            // The return value is unused. GetStep is called once for each configured id.
            tips.GetStep(cfg.Value.id);
        }
    }

    public void Check()
    {
        var tips = Models.GetInstance().GetUserInfo().GetTriggerTips();
        var steps = tips.GetSteps();

        // Snapshot of the active steps, taken before any change, so that steps which stop passing
        // can be found afterwards.
        var newActivatedSteps = new Dictionary<int, TriggerTipsStepInfo>();
        foreach (var pair in steps)
        {
            if (pair.Value.GetActivated())
            {
                newActivatedSteps.Add(pair.Key, pair.Value);
            }
        }

        // Tracks the highest sortIndex per group, counting only configs whose conditions pass.
        var maxSortIndex = new Dictionary<int, int>();
        var newFilterSteps = new Dictionary<int, TriggerTipsStepInfo>();
        foreach (var cfg in Configures.triggerTips)
        {
            var step = tips.GetStep(cfg.Value.id);
            if (CheckCondition(cfg.Value))
            {
                newFilterSteps.Add(step.GetId(), step);

                //更新组最大sortIndex
                int nSortIndex = step.GetConfigure().sortIndex;
                int nGroupId = step.GetConfigure().group;
                if (maxSortIndex.ContainsKey(nGroupId))
                {
                    if (maxSortIndex[nGroupId] < nSortIndex)
                    {
                        maxSortIndex[nGroupId] = nSortIndex;
                    }
                }
                else
                {
                    maxSortIndex.Add(nGroupId, nSortIndex);
                }
            }
        }

        //消失
        foreach (var pair in newActivatedSteps)
        {
            // Steps that were active but no longer pass are switched off.
            if (!newFilterSteps.ContainsKey(pair.Key))
            {
                pair.Value.SetActivated(false);
            }
        }

        //新出现的
        foreach (var pair in newFilterSteps)
        {
            var step = pair.Value;
            int nGroupId = step.GetConfigure().group;
            // Within a group, only passing steps with the group's highest sortIndex are active. If
            // a group passes with sortIndex 1 and 3, only the step with 3 is active. Ties activate
            // every tied step.
            step.SetActivated(step.GetConfigure().sortIndex == maxSortIndex[nGroupId]);
        }
    }

    public bool CheckCondition(TriggerTipsCfg cfg)
    {
        var step = Models.GetInstance().GetUserInfo().GetTriggerTips().GetStep(cfg.id);
        // -1 means unlimited for both counters. triggerTimes 3 blocks the step once its count
        // reaches 3.
        if (cfg.triggerTimesPerGame != -1 && step.GetCurGameCount() >= cfg.triggerTimesPerGame) return false;
        if (cfg.triggerTimes != -1 && step.GetCount() >= cfg.triggerTimes) return false;
        // The step stays blocked until cfg.interval has passed since its last timestamp.
        if (SystemTime.GetInstance().GetTimestamp() - step.GetLastTimestamp() < cfg.interval) return false;

        // All four results are computed before combining, so the nested and, or and not checks run
        // even when an earlier result is false.
        var result1 = CheckCfgCondition(cfg.condition);
        var result2 = CheckCondition_And(cfg.condition_and);
        var result3 = CheckCondition_Or(cfg.condition_or);
        var result4 = CheckCondition_Not(cfg.condition_not);
        
        return result1 && result2 && result3 && result4;
    }

    public bool CheckCfgCondition(Dictionary<string, JsonData> condition)
    {
        foreach (KeyValuePair<string, JsonData> pair in condition)
        {
            Func<JsonData, bool> delegateFunc;
            if (CONDITION.TryGetValue(pair.Key, out delegateFunc))
            {
                // The first predicate that fails ends the check. Names with no entry in CONDITION
                // are ignored.
                if (!delegateFunc(pair.Value)) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each id names another config whose full CheckCondition must pass, including its own count
    /// and interval limits. An empty list passes.
    /// </summary>
    public bool CheckCondition_And(List<int> lst)
    {
        foreach (var id in lst)
        {
            var cfg = Configures.triggerTips[id];
            if (!CheckCondition(cfg))
            {
                return false;
            }
        }
        return true;
    }

    public bool CheckCondition_Or(List<int> lst)
    {
        foreach (var id in lst)
        {
            var cfg = Configures.triggerTips[id];
            if (CheckCondition(cfg))
            {
                return true;
            }
        }
        // An empty or-list passes, while a non-empty list needs at least one config to pass.
        return lst.Count == 0;
    }

    public bool CheckCondition_Not(List<int> lst)
    {
        foreach (var id in lst)
        {
            var cfg = Configures.triggerTips[id];
            if (CheckCondition(cfg))
            {
                return false;
            }
        }

        // Fails if any listed config passes. An empty list passes.
        return true;
    }

    /// <summary>
    /// A merge is possible when two idle automobiles in the current district share an id whose
    /// level (the id's last two digits) is not the track's maximum. Two idle automobiles with id
    /// 305 give true. nTrackId is used only for the maximum-level lookup.
    /// </summary>
    public static bool CheckIsCanMergeByTrackId(int nTrackId = 0)
    {
        if (nTrackId == 0)
            nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
        LinkedList<AutomobileInfo> automobileInfos = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles();
        List<int> idList = new List<int>();
        foreach (AutomobileInfo item in automobileInfos)
        {
            int nLevel = item.GetId() % 100;
            if (item.GetStatus() == AutomobileStatus.Idle && DataManager.GetInstance().GetMaxAutomobileLevel(nTrackId) != nLevel)
            {
                if (idList.Contains(item.GetId()))
                {
                    return true;
                }
                idList.Add(item.GetId());
            }
        }
        return false;
    }

    public static bool CheckIsCanPutOnRaceByTrackId(int nTrackId = 0)
    {
        if (nTrackId == 0)
            nTrackId = MapManager.GetInstance().GetCurDistrict().GetId();
        // Requires the start belt to be able to run and at least one idle automobile in the
        // current district.
        if (!StartBelt.GetInstance().CheckIfCanRun())
            return false;

        LinkedList<AutomobileInfo> automobileInfos = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles();
        foreach (AutomobileInfo item in automobileInfos)
        {
            if (item.GetStatus() == AutomobileStatus.Idle)
            {
                return true;
            }
        }
        return false;
    }
}
