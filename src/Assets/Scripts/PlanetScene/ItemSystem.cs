/*
 * Manages the player's items, which live in the list returned by
 * Models.GetInstance().GetUserInfo().GetItems(), while each item's rules come from Configures.item
 * keyed by item id. Items are added as idle entries, and UseItem either consumes one for instant
 * coins or switches it to working with an end time. MainLoop removes working items whose time is
 * up and reports countdowns. GetItemPromote, GetOfflineCpsPromote and SelectTimeStamps read the
 * working items to build bonus multipliers and sorted time stamps. GetInstance returns null until
 * Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemSystem : MonoBehaviour {

    /// <summary>
    /// Singleton reference assigned in Awake; it holds whichever instance woke last.
    /// </summary>
    public static ItemSystem s_Instance = null;                             // 单例
    /// <summary>
    /// Cache of items grouped by item id, not by config type; GetItemList rebuilds it and reuses
    /// the same list objects.
    /// </summary>
    private Dictionary<int, List<ItemInfo>> m_dicItemList = new Dictionary<int, List<ItemInfo>>();  // 道具列表

    //##################### event begin ###################
    public delegate void delegateOnItemListUpdate();
    /// <summary>
    /// Raised at the end of UseItem and at most once per MainLoop call in which an item expired.
    /// </summary>
    public event delegateOnItemListUpdate eventOnItemListUpdate;

    public delegate void delegateOnCounting(ItemInfo modelItemInfo, double dLeftTime);
    /// <summary>
    /// Raised by MainLoop for each working item that still has time left, with the remaining
    /// seconds.
    /// </summary>
    public event delegateOnCounting eventOnCounting;
    //##################### event end ###################


    //##################### function public begin  ###################
    public static ItemSystem GetInstance()
    {
        return s_Instance;
    }
    //##################### function public end  ###################


    //##################### MonoBehaviour function begin  ###################
    void Awake()
    {
        // Set in Awake so that other components' Start methods can already reach the instance.
        s_Instance = this;
    }

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {
        
    }
    //##################### MonoBehaviour function end  ###################


    //##################### function begin  ###################
   
    /// <summary>
    /// 获取指定类型的道具列表
    /// </summary>
    public List<ItemInfo> GetItemListByType(int nType)
    {
        List<ItemInfo> listItems = null;
        // The key is matched against the item-id grouping built by GetItemList; the result is null
        // for an id never seen, and an empty list for an id seen earlier but not held now.
        GetItemList().TryGetValue(nType, out listItems);

        return listItems;
    }

    // 获取道具列表，可用于刷新道具列表界面
    public Dictionary<int, List<ItemInfo>> GetItemList()
    {
        // 先清除所有子列表
        foreach (KeyValuePair<int, List<ItemInfo>> kvpair in m_dicItemList)
        {
            // Lists are emptied rather than removed, so ids no longer held keep an empty entry,
            // and lists returned earlier are refilled in place.
            kvpair.Value.Clear();
        }

        // 遍历道具列表，按类型分别存储到m_dicItemList
        List<ItemInfo> listItems = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = 0; i < listItems.Count; i++)
        {
            ItemInfo modelItemInfo = listItems[i];

            List<ItemInfo> listOneType = null;
            int nId = modelItemInfo.GetId();
            if (!m_dicItemList.TryGetValue(nId, out listOneType))
            {
                listOneType = new List<ItemInfo>();
                m_dicItemList[nId] = listOneType;
            }

            // Stores the same ItemInfo objects as the user's list, so status or time changes show
            // up through both.
            listOneType.Add(modelItemInfo);
        }

        // Returns the shared cache, so a caller's reference changes on the next call.
        return m_dicItemList;
    }

    // 从列表selectedInfos中，选择一个状态为idle的道具
    public ItemInfo GetOneIdleItem(int nItemId)
    {
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = 0; i < listItemInfo.Count; i++)
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            // Returns the first idle match in list order, or null when none exists.
            if (modelItemInfo.GetId() == nItemId && modelItemInfo.GetStaus() ==  ItemStaus.Idle)
            {
                return modelItemInfo;
            }
        }

        return null;
    }

    // 找到配置中此道具类型id相同，且状态为正在使用，的道具
    public ItemInfo GetTheSameAndRateWorkingItem(ItemCfg cfg)
    {
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = 0; i < listItemInfo.Count; i++)
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            ItemCfg cfgItem = Configures.item[modelItemInfo.GetId()];
            // Matches on type and para rather than id, so a different item id with the same effect
            // and multiplier counts as the same running effect.
            if (modelItemInfo.GetStaus() == ItemStaus.Working &&
                cfg.type == cfgItem.type &&
                cfg.para == cfgItem.para)
            {
                return modelItemInfo;
            }
        }

        return null;
    }

    // 根据道具配置计算立即获得的星球币
    public double GetImmediatelyGainByCfg(ItemCfg cfg)
    {
        double dGain = 0d;
        // subType 0 uses the current district's CPS times para; subType 1 sums over every track of
        // the current planet, e.g. CPS 10 and 20 with para 60 gives 600 + 1200 = 1800; any other
        // subType gives 0.
        if (cfg.subType == 0)
        {
            // 当前赛道
            dGain = MapManager.GetInstance().GetCurDistrict().GetCPS() * cfg.para;
        }
        else if (cfg.subType == 1)
        {
            // 当前星球的所有赛道
            foreach (KeyValuePair<int, District> kp in MapManager.GetInstance().GetCurPlanet().GetTrackDic())
            {
                double dCps = kp.Value.GetCPS();
                dGain += dCps * cfg.para;
            }
        }

        return dGain;
    }
    
    // 应用道具
    public void UseItem(int nItemId)
    {
        // 选择一个未使用的同类型同id的道具
        ItemInfo the_item = GetOneIdleItem(nItemId);
        // With no idle item nothing changes and no update event is raised.
        if (the_item == null)
        {
            Debug.LogError("bug: the_item == null");
            return;
        }

        // 得到道具配置
        ItemCfg cfgItem = Configures.item[nItemId];

        // Instant-coin items add coins to the current planet's account and are removed at once.
        if (cfgItem.type == (int)ItemType.ITEM_TYPE_COIN_INSTANTLY)
        {
            // 立即获得星球币，使用后道具消失
            (UIManager.GetInstance().GetUI(UIManager.eUIId.ui_effect_main) as UIEffectMain).PlayEffect(Def.eUIEffectType.collect_coins, 1.5f);

            double dGain = GetImmediatelyGainByCfg(cfgItem);
            int nPlanetId = MapManager.GetInstance().GetCurPlanet().GetId();
            AccountSystem.GetInstance().IncCoin(nPlanetId, dGain);

            Models.GetInstance().GetUserInfo().RemoveItem(the_item);
        }
        else
        {
            // 判断是否有相同类型相同系数的道具在运作
            ItemInfo theWorkingItem = GetTheSameAndRateWorkingItem(cfgItem);
            // A running item with the same effect is extended by effectTime seconds (end T becomes
            // T + 300 s for effectTime 300), and the new item is consumed instead of stacking a
            // second multiplier.
            if (theWorkingItem != null)
            {
                DateTime dt = theWorkingItem.GetEndTime();
                dt = dt.AddSeconds(cfgItem.effectTime);
                theWorkingItem.SetEndTime(dt);

                Models.GetInstance().GetUserInfo().RemoveItem(the_item);
            }
            else
            {
                // With no matching running item, this item starts now and ends after effectTime
                // seconds.
                the_item.SetStatus(ItemStaus.Working);
                DateTime dtCurTime = Main.GetSystemTime();
                the_item.SetStartTime(dtCurTime);

                int nEffectTime = cfgItem.effectTime;
                // A forever item gets Int32.MaxValue seconds, which is roughly 68 years, as its
                // duration.
                if (IsForever(cfgItem.effectTime))
                {
                    nEffectTime = System.Int32.MaxValue;
                }

                DateTime dtEndTime = dtCurTime.AddSeconds(nEffectTime);
                the_item.SetEndTime(dtEndTime);
            }
        }

        // 发送道具列表刷新事件
        if (eventOnItemListUpdate != null)
        {
            // Raised for every successful use, in either branch.
            eventOnItemListUpdate();
        }

    }
    // 专门处理教程中过多判断引起的代码过丑（当教程中无限使用道具时，不是永久道具会无限时间累加）
    public bool IsForever(int nEffectTime)
    {
        // Zero or negative effect time marks an item as permanent.
        if (nEffectTime <= 0)
            return true;

        return false;
    }
    // 道具系统主循环
    public void MainLoop()
    {
        // 判断道具效果是否时间已到
        bool bNeedUpdate = false;
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();

        // Iterates from the end so that, if RemoveItem shrinks this list, entries not yet visited
        // keep their indices.
        for (int i = listItemInfo.Count - 1; i >= 0; i--)    // 从后往前遍历
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            if (modelItemInfo.GetStaus() == ItemStaus.Working)
            {
                // 获取剩余时间，如果小于0，则说明该道具功效结束
                double dLeftTime = (modelItemInfo.GetEndTime() - Main.GetSystemTime()).TotalSeconds;
                // Uses <= 0, while GetItemPromote skips only < 0, so an item with exactly zero
                // seconds left is still counted there.
                if (dLeftTime <= 0)
                {
                    // 道具功效已结束，那么列表需要刷新
                    bNeedUpdate = true;

                    // 功效消失，直接移除道具
                    Models.GetInstance().GetUserInfo().RemoveItem(modelItemInfo);
                }
                else
                {
                    // 道具倒计时事件
                    if (eventOnCounting != null)
                    {
                        eventOnCounting(modelItemInfo, dLeftTime);
                    }
                }
            }
        }

        // One list-update event per call, however many items expired.
        if (bNeedUpdate && eventOnItemListUpdate != null)
        {
            eventOnItemListUpdate();
        }
    }

    /// <summary>
    /// Totals are accumulated into the ref floats, which are not reset here (only szIdList is), so
    /// the caller must initialise them. Each counted item adds 1 + para, e.g. coin items with para
    /// 0.5 and 1 add 1.5 + 2 = 3.5. szIdList gains "id|" per counted item.
    /// </summary>
    public void GetItemPromote(DateTime dtSpecificTime, ref float fCoinPromote, ref float fSpeedPromote, ref string szIdList, District track)
    {
        szIdList = "";
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = listItemInfo.Count - 1; i >= 0; i--)    // 从后往前遍历
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            if (modelItemInfo.GetStaus() == ItemStaus.Working)
            {
                // 获取剩余时间，如果小于0，则说明该道具功效结束
                double dLeftTime = (modelItemInfo.GetEndTime() - dtSpecificTime).TotalSeconds;
                // Items already expired at dtSpecificTime are skipped here but left for MainLoop
                // to remove.
                if (dLeftTime < 0)
                {
                    continue;
                }

                ItemCfg modelItemCfg = Configures.item[modelItemInfo.GetId()];
                
                Def.ePromoteType ePromoteType = Def.ePromoteType.item_coin;
                if (IsCoinPromote(modelItemCfg))
                {
                    ePromoteType = Def.ePromoteType.item_coin;
                    // The multipliers add rather than multiply, so the result grows by one for
                    // each active item.
                    fCoinPromote += (1 + modelItemCfg.para);
                    szIdList += (modelItemInfo.GetId() + "|");
                }
                else if (modelItemCfg.type == (int)ItemType.ITEM_PROMOTE_CLEAR_WALL)
                {
                    ePromoteType = Def.ePromoteType.item_speed;
                    fSpeedPromote += (1 + modelItemCfg.para);
                    szIdList += (modelItemInfo.GetId() + "|");
                }

                // Registers the buff on the given track with its multiplier and the seconds left
                // at dtSpecificTime.
                if (ePromoteType == Def.ePromoteType.item_coin)
                {
                    track.AddPromoteBuffDetail(ePromoteType, 1 + modelItemCfg.para, dLeftTime);
                }
                else if (ePromoteType == Def.ePromoteType.item_speed)
                {
                    track.AddPromoteBuffDetail(ePromoteType, 1 + modelItemCfg.para, dLeftTime);
                }
            }
        }
    }


    /// <summary>
    /// 是否属于人平一段时间加成的道具
    /// </summary>
    /// <param name="cfg"></param>
    /// <returns></returns>
    public bool IsCoinPromote(ItemCfg cfg)
    {
        // OFFLINE_CLAC is not a coin promote here; IsOfflineCoinPromote handles it.
        if (cfg.type == (int)ItemType.ITEM_PROMOTE_CPS
            || cfg.type == (int)ItemType.ITEM_PROMOTE_ALL_CPS
            )
        {
            return true;
        }

        return false;
    }

    public bool IsOfflineCoinPromote(ItemCfg cfg)
    {
        return cfg.type == (int)ItemType.ITEM_PROMOTE_OFFLINE_CLAC;
    }


    // 整理时间戳
    public void SelectTimeStamps(ref List<Def.sTimeStamp> lstTimeStamps)
    {
        // Each working item yields a time stamp carrying its id and end time, inserted in order by
        // MainController.
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = listItemInfo.Count - 1; i >= 0; i--)    // 从后往前遍历
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            if (modelItemInfo.GetStaus() == ItemStaus.Working)
            {
                ItemCfg modelItemCfg = Configures.item[modelItemInfo.GetId()];

                // Types other than CPS and CLEAR_WALL keep item_coin with an empty desc.
                Def.sTimeStamp sTS;
                sTS.desc = "";
                sTS.type = Def.ePromoteType.item_coin;

                if (modelItemCfg.type == (int)ItemType.ITEM_PROMOTE_CPS)
                {
                    sTS.type = Def.ePromoteType.item_coin;
                    sTS.desc = modelItemCfg.desc;
                }
                else if (modelItemCfg.type == (int)ItemType.ITEM_PROMOTE_CLEAR_WALL)
                {
                    sTS.type = Def.ePromoteType.item_speed;
                    sTS.desc = modelItemCfg.desc;
                }
                
                sTS.id = modelItemInfo.GetId();
                sTS.dt = modelItemInfo.GetEndTime();

                MainController.GetInstance().InsertSortTimeStampToList(ref lstTimeStamps, sTS);
            }
        }
    }

    // 增加道具
    public void AddItem(int nItemId, double nNum)
    {
        // Unknown ids are logged and ignored.
        ItemCfg cfgItem = null;
        if (!Configures.item.TryGetValue(nItemId, out cfgItem))
        {
            Debug.LogError("invlid item id");
            return;
        }

        // Cash, planet-coin and talent types change account values directly and create no
        // ItemInfo.
        switch (cfgItem.type)
        {
            case (int)ItemType.ITEM_SPECIAL_CRASH:
                AccountSystem.GetInstance().ChangeCash(nNum);
                break;
            case (int)ItemType.ITEM_SPECIAL_COIN:
                int nPlanetId = cfgItem.subType;
                double dNewCoin = AccountSystem.GetInstance().GetCoin(nPlanetId);
                dNewCoin += nNum;
                AccountSystem.GetInstance().SetCoin(nPlanetId, dNewCoin);
                break;
            case (int)ItemType.ITEM_SPECIAL_TALENT:
                // The count is truncated to an int for talent points.
                ScienceTree.GetInstance().ChangeTalentPoint(cfgItem.subType, (int)nNum);
                break;
            default:
                // The loop runs while i < nNum, so 2.5 creates three idle items; zero or negative
                // creates none.
                if (nNum > 0)
                {
                    for (int i = 0; i < nNum; i++)
                    {
                        ItemInfo userItem = new ItemInfo();
                        userItem.SetStatus(ItemStaus.Idle);
                        userItem.SetId(nItemId);
                        Models.GetInstance().GetUserInfo().AddItem(userItem);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Adds each entry through AddItem.
    /// </summary>
    public void AddItems(Dictionary<int, int> dicItems)
    {
        foreach (KeyValuePair<int, int> kp in dicItems)
        {
            AddItem(kp.Key, kp.Value);
        }
    }

    /// <summary>
    /// 立即获得道具加成的星球币
    /// </summary>
    /// <param name="nItemId"></param>
    private void GainImmediately(int nItemId)
    {
        // Logs and returns on an unknown id, otherwise plays the coin collection effect.
        ItemCfg cfgItem = null;
        if (!Configures.item.TryGetValue(nItemId, out cfgItem))
        {
            Debug.LogError("invlid item id");
            return;
        }

        (UIManager.GetInstance().GetUI(UIManager.eUIId.ui_effect_main) as UIEffectMain).PlayEffect(Def.eUIEffectType.collect_coins, 2f);

        // 计算当前赛道总收益
        double dCps = MapManager.GetInstance().GetCurDistrict().GetCPS();
    }
    
    /// <summary>
    /// 判断道具是否属于背包道具（可以点击使用道具，使用后马上消失的道具）
    /// </summary>
    /// <param name="cfg"></param>
    /// <returns></returns>
    public bool IsbagItem(ItemCfg cfg)
    {
        // Returns true for exactly six config types: the CPS, instant-coin, clear-wall, all-CPS,
        // offline and auto-click types.
        if (cfg.type == (int)ItemType.ITEM_PROMOTE_CPS
            || cfg.type == (int)ItemType.ITEM_TYPE_COIN_INSTANTLY
            || cfg.type == (int)ItemType.ITEM_PROMOTE_CLEAR_WALL
            || cfg.type == (int)ItemType.ITEM_PROMOTE_ALL_CPS
            || cfg.type == (int)ItemType.ITEM_PROMOTE_OFFLINE_CLAC
            || cfg.type == (int)ItemType.ITEM_BUY_AUTO_CLC)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 判断是否是当前星球星际币
    /// </summary>
    /// <param name="nItemId"></param>
    /// <param name="nPlanetId"></param>
    /// <returns></returns>
    public bool IsPlanetCoin(int nItemId, int nPlanetId)
    {
        // 如果本道具有planetId参数的话，表明此道具与行星有关，判断是否与当前行星的Id相同
        if (nItemId == ID_DEFINE.COINS_1 || nItemId == ID_DEFINE.COINS_2 || nItemId == ID_DEFINE.COINS_3)
        {
            // 返回道具属性
            ItemCfg cfgItem = null;
            // Only the three coin ids are checked; the result is true when the config's subType
            // equals the given planet id.
            if (!Configures.item.TryGetValue(nItemId, out cfgItem))
            {
                Debug.LogError("invalid planet itemid");
                return false;
            }

            // 判断行星id是否相同
            return cfgItem.subType == nPlanetId;
        }

        return false;
    }

    /// <summary>
    /// Package entries that have config, no children and a bag type are added to the inventory. If
    /// the item is permanent one unit is used at once, and its id is removed from dicItems so it is
    /// not added twice. The reward UI receives the whole dicPackage, and whatever is left in
    /// dicItems is added afterwards, so the caller's dicItems is modified.
    /// </summary>
    public void ChangeItems(Dictionary<int, double> dicPackage, Dictionary<int, double> dicItems)
    {
        // 处理其中的各个类型的道具
        foreach (KeyValuePair<int, double> kp in dicPackage)
        {
            ItemCfg modelItemCfg = null;
            if (!Configures.item.TryGetValue(kp.Key, out modelItemCfg))
            {
                Debug.LogError("invalid item id'");
                continue;
            }

            // 处理背包道具
            if (modelItemCfg.child.Count < 1 && IsbagItem(modelItemCfg))
            {
                // 添加一个道具在仓库里
                GetInstance().AddItem(kp.Key, kp.Value);

                // 如果道具是立即生效的
                if (IsForever(modelItemCfg.effectTime))
                {
                    // Only one unit is used, even when more than one was added.
                    UseItem(modelItemCfg.id);
                }

                // 把此道具从dicItem中移除（剩余的道具都是要直接获得的道具，记录起来消息需要用）
                dicItems.Remove(modelItemCfg.id);
            }
        }

        // Shown whenever the package has entries, including ones that were skipped above.
        if (dicPackage.Count > 0)
        {
            // 显示背包道具
            (UIManager.GetInstance().GetUI(UIManager.eUIId.common_reward) as UICommonReward).BeginCollectReward(dicPackage);
        }


        // 获取道具
        foreach (KeyValuePair<int, double> kp in dicItems)
        {
            GetInstance().AddItem(kp.Key, kp.Value);
        }
    }

    /// <summary>
    /// Sums 1 + para over working offline items, e.g. para 0.2 and 0.5 give 2.9; the result is 0
    /// when none are active.
    /// </summary>
    public float GetOfflineCpsPromote()
    {
        float fRetCps = 0f;
        List<ItemInfo> listItemInfo = Models.GetInstance().GetUserInfo().GetItems();
        for (int i = listItemInfo.Count - 1; i >= 0; i--)    // 从后往前遍历
        {
            ItemInfo modelItemInfo = listItemInfo[i];
            if (modelItemInfo.GetStaus() == ItemStaus.Working)
            {
                ItemCfg modelItemCfg = Configures.item[modelItemInfo.GetId()];
                if (IsOfflineCoinPromote(modelItemCfg))
                {
                    fRetCps += (1 + modelItemCfg.para);
                }
            }
        }

        return fRetCps;
    }

    /// <summary>
    /// Returns 0 for any planet id other than the three known ones.
    /// </summary>
    public int GetCoinItemIdByPlanetId(int nPlanetId)
    {
        int nCoinItemId = 0;
        switch (nPlanetId)
        {
            case (int)ID_DEFINE.PLANET_1_ID:
                nCoinItemId = ID_DEFINE.COINS_1;
                break;
            case (int)ID_DEFINE.PLANET_2_ID:
                nCoinItemId = ID_DEFINE.COINS_2;
                break;
            case (int)ID_DEFINE.PLANET_3_ID:
                nCoinItemId = ID_DEFINE.COINS_3;
                break;
        }

        return nCoinItemId;
    }


    //##################### function end  ###################
}
