/*
 * Builds the main mall screen as a scrolling list: each mall group config becomes a vertical group
 * with a title, big items and grid groups of counters, skipping items whose state is None or
 * Disabled. OpenMain builds the list only while _isNeedReOpen is set and refreshes icons and text
 * on every open. CloseMain tears the list down under the same flag, so ReOpenMain sets it first to
 * force a rebuild. After an open, Update refreshes layout on the first frame and scrolls to the
 * requested group on the second. Buy clicks go to the mall controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

/// <summary>
/// The numeric values, Default = 0 through CASH = 7, are compared with PreVerticalGroup.groupID in
/// SetScrollPosition, so they must equal the mall group config ids.
/// </summary>
public enum UIShopMainScrollID
{
    /// <summary>
    /// 默认值
    /// </summary>
    Default = 0,
    /// <summary>
    /// 技能点卡
    /// </summary>
    SKILLPOINT,
    /// <summary>
    /// 组队时间增强卡
    /// </summary>
    TEAMTIME,
    /// <summary>
    /// 增益卡
    /// </summary>
    NORMAL,
    /// <summary>
    /// 段位加速卡
    /// </summary>
    DAN,
    /// <summary>
    /// 道具活动卡
    /// </summary>
    ACTIVITY,
    /// <summary>
    /// 临时装扮卡
    /// </summary>
    DESSIN,
    /// <summary>
    /// 充值钻石
    /// </summary>
    CASH,

    /// <summary>
    /// One past the last group, so COUNT = 8.
    /// </summary>
    COUNT,

    // old names of the groups above (mall group ids)
    Cash = CASH,
    Skill = SKILLPOINT,
    Items = NORMAL,
}

public class UIShopMallMain : UIBase
{
    public static UIShopMallMain s_Instance;
    public static UIShopMallMain GetInstance()
    {
        return s_Instance;
    }
    /// <summary>
    /// The first instance to wake becomes s_Instance; later instances leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (!s_Instance)
        {
            s_Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        _mallInfo = Models.GetInstance().GetUserInfo().GetMall();
        MatchScreen();

    }

    // Update is called once per frame
    void Update()
    {
        // OpenMain resets this counter to 0, so the next frame (count 1) refreshes the content
        // layout, and the frame after (count 2) scrolls once the layout has taken the new
        // children. Later frames do nothing.
        _nUpdateCount += 1;
        if (_nUpdateCount < 2)
        {
            RefreshContentSize();
        }
        if (_nUpdateCount == 2)
        {
            SetScrollPosition(_nOpenShopId);
        }
    }

    /// <summary>
    /// Set after the first successful MatchScreen, so the size and anchoring run only once per
    /// instance.
    /// </summary>
    private bool _isMatched;
    public GameObject _objGroupTop;
    public GameObject _objGroupScrollView;

    public GameObject _objContent; // 竖向组列表

    public ScrollRect _scrollRect;
    public RectTransform _viewPort;

    MallInfo _mallInfo;

    bool _isNeedReOpen = true; // 是否需要在显示商城的时候刷新内容，在购买物品成功的时候变为TRUE

    /// <summary>
    /// Group to scroll to on the second frame after OpenMain; Default (0) matches no group, which
    /// leaves the index at 0 and targets the first group.
    /// </summary>
    UIShopMainScrollID _nOpenShopId = UIShopMainScrollID.Default;

    /// <summary>
    /// 适配屏幕变换
    /// </summary>
    public void MatchScreen()
    {
        if (_isMatched)
        {
            return;
        }

        // The scroll view gets the full design width and the design height minus the top bar. It
        // is then pinned to the bottom edge while the top bar is pinned to the top, so the two
        // fill the screen without overlap.
        float topHeight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;

        _objGroupScrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(UIBase.ScreenDesignWidth, GetDesignMatchHeight() - topHeight);

        MatchScreenTop(_objGroupTop, 0);
        MatchScreenBottom(_objGroupScrollView, 0);
        _isMatched = true;
    }

    public void RefreshContentSize()
    {
        // Toggling the content object off and on after a forced canvas update makes its layout
        // components run again on enable. Its size then covers the children created in this open,
        // which the scroll math in SetScrollPosition needs.
        Canvas.ForceUpdateCanvases();
        _objContent.SetActive(false);
        _objContent.SetActive(true);
    }

    void RemoveAllItems()
    {
        // Counters and titles, then grid groups, then vertical groups are destroyed, and all three
        // collections are cleared. Entries already destroyed compare equal to null under Unity's
        // equality and are skipped.
        for (int i = 0; i < _shopItemList.Count; i++)
        {
            if (_shopItemList[i] != null)
            {
                GameObject.Destroy(_shopItemList[i].gameObject);
            }
        }
        foreach (var item in _gridGroupList.Keys)
        {
            if (_gridGroupList[item] != null)
                GameObject.Destroy(_gridGroupList[item].gameObject);
        }
        for (int i = 0; i < _verticalGroupList.Count; i++)
        {
            if (_verticalGroupList[i] != null)
                GameObject.Destroy(_verticalGroupList[i].gameObject);
        }
        _shopItemList.Clear();
        _gridGroupList.Clear();
        _verticalGroupList.Clear();
    }

    /// <summary>
    /// 关闭商城界面
    /// </summary>
    public void CloseMain()
    {
        SetVisible(false);
        // _nLasScrollIndex is reset to -1 so the next SetScrollPosition always animates, even to
        // the group it scrolled to before.
        _isOpened = false;
        _nLasScrollIndex = -1;
        // After the first open this flag is false, so a plain close keeps the built items for the
        // next open. Only ReOpenMain, or a flag set elsewhere, destroys them here.
        if (_isNeedReOpen)
            RemoveAllItems();
    }

    bool _isOpened;
    /// <summary>
    /// 打开商城界面
    /// </summary>
    public void OpenMain(UIShopMainScrollID nShopAllId = UIShopMainScrollID.Default, bool isForceScroll = false)
    {
        SetVisible(true);
        // _isNeedReOpen starts true, so the first open always builds the list.
        if (_isNeedReOpen)
        {
            InitListItems();
        }
        
        // Icons and texts are refreshed on every open, including reuses, so prices and counts
        // reflect current data.
        updateList();

        _nOpenShopId = nShopAllId;

        // Restarts the two-frame sequence in Update: layout refresh, then scroll to _nOpenShopId.
        _nUpdateCount = 0;
        _isOpened = true;
        _isNeedReOpen = false;

        if (isForceScroll)
        {
            // With a forced scroll, the last index is cleared and the scroll runs at once, before
            // the delayed run in Update. That later call then finds the same index and returns
            // early.
            _nLasScrollIndex = -1;
            SetScrollPosition(nShopAllId);
        }
    }
    
    /// <summary>
    /// 重新打开商城，强制刷新视图，如果有购买物品动作，就需要调用这个接口
    /// </summary>
    public void ReOpenMain(UIShopMainScrollID nShopAllId = UIShopMainScrollID.Default)
    {
        // The flag must be set before CloseMain so RemoveAllItems runs. OpenMain then sees it
        // still true and rebuilds everything.
        _isNeedReOpen = true;
        CloseMain();
        OpenMain(nShopAllId);
    }

    #region 列表内容创建
    int _nUpdateCount;
    // 总数组
    List<PreVerticalGroup> _verticalGroupList = new List<PreVerticalGroup>();

    // 子数组：3个一组
    Dictionary<string, PreGridGroupNormal> _gridGroupList = new Dictionary<string, PreGridGroupNormal>();

    /// <summary>
    /// Every title, big item and counter created in InitListItems. The refresh loops read it and
    /// RemoveAllItems destroys from it.
    /// </summary>
    List<PreItemCounterBase> _shopItemList = new List<PreItemCounterBase>();

    /// <summary>
    /// 获取商品控件
    /// </summary>
    private PreShopItemCounter GetShopItemCounter()
    {
        // Each of these factories loads a prefab from Resources, instantiates it unparented and
        // tags its item or group type. Callers must set the parent themselves.
        PreShopItemCounter shopItemCounter = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopItemCounter") as GameObject).GetComponent<PreShopItemCounter>();
        shopItemCounter.itemType = ShopItemType.ItemNormal;
        return shopItemCounter;
    }
    private PreSkillPointCounter GetShopSkillCounter()
    {
        PreSkillPointCounter shopItemCounter = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopSkillPointCounter") as GameObject).GetComponent<PreSkillPointCounter>();
        shopItemCounter.itemType = ShopItemType.ItemSkillPoint;
        return shopItemCounter;
    }
    private PreRechargeCashCounter GetRechargeCashCounter()
    {
        PreRechargeCashCounter shopItemCounter = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preRechargeCashCounter") as GameObject).GetComponent<PreRechargeCashCounter>();
        // Recharge counters are tagged ItemSkillPoint, so they pass the ItemNormal/ItemSkillPoint
        // filter in SetItemsImage and SetItemsTextInfo and get their icon and price there.
        shopItemCounter.itemType = ShopItemType.ItemSkillPoint;
        return shopItemCounter;
    }

    private PreShopTitle GetShopTitle()
    {
        PreShopTitle shopItemCounter = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopTitle") as GameObject).GetComponent<PreShopTitle>();
        shopItemCounter.itemType = ShopItemType.ItemTitle;
        return shopItemCounter;
    }

    private PreShopItemBig GetShopItemBig()
    {
        PreShopItemBig shopBig = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopItemBig") as GameObject).GetComponent<PreShopItemBig>();
        shopBig.itemType = ShopItemType.ItemBig;
        return shopBig;
    }

    private PreGridGroupNormal GetGridGroup(MallCfgViewType type)
    {
        PreGridGroupNormal gridGroup = null;
        // Skill point items get the skill grid prefab; every other type gets the normal grid.
        if (type == MallCfgViewType.SkillPoint)
        {
            gridGroup = GetGridGroupSkill();
        }
        else
        {
            gridGroup = GetGridGroupNormal();
        }

        return gridGroup;
    }

    private PreGridGroupNormal GetGridGroupNormal()
    {
        PreGridGroupNormal gridGroup = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preGridGroupNormal") as GameObject).GetComponent<PreGridGroupNormal>();
        gridGroup.groupType = ShopGroupType.GroupGridThree;
        return gridGroup;
    }

    private PreGridGroupSkill GetGridGroupSkill()
    {
        PreGridGroupSkill gridGroup = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preGridGroupSkill") as GameObject).GetComponent<PreGridGroupSkill>();
        gridGroup.groupType = ShopGroupType.GroupGridThree;
        return gridGroup;
    }

    private PreVerticalGroup GetVerticalGroup()
    {
        PreVerticalGroup gridGroup = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preVerticalGroup") as GameObject).GetComponent<PreVerticalGroup>();
        gridGroup.groupType = ShopGroupType.GroupVertical;
        return gridGroup;
    }

    void updateList()
    {
        SetItemsImage();
        SetItemsTextInfo();
    }

    void SetItemsImage()
    {
        for (int i = 0; i < _shopItemList.Count; i++)
        {
            PreItemCounterBase itemCounter = _shopItemList[i];
            if (itemCounter.itemType == ShopItemType.ItemNormal ||
                itemCounter.itemType == ShopItemType.ItemSkillPoint)
            {
                if (itemCounter.GetMallItemInfo() != null)
                {
                    MallItemInfo itemInfo = itemCounter.GetMallItemInfo();
                    int nRewardId = 0;
                    // An item with a pay id takes its icon from the first reward of its IAP point;
                    // otherwise it uses the first reward in its own mall config.
                    if (itemInfo.GetConfigure().payID > 0)
                    {
                        nRewardId = Configures.iap.GetPoint(itemInfo.GetConfigure().payID).rewards[0].rewardId;
                    }
                    else
                    {
                        nRewardId = itemCounter.GetMallItemInfo().GetConfigure().reward[0].id;
                    }
                    Sprite sItemIcon = ResourceManager.GetInstance().GetItemIconSpriteById(nRewardId);
                    itemCounter.SetImageAvatar(sItemIcon);
                }
            }
        }
    }

    void SetItemsTextInfo()
    {
        for (int i = 0; i < _shopItemList.Count; i++)
        {
            PreItemCounterBase itemCounter = _shopItemList[i];
            if (itemCounter.itemType == ShopItemType.ItemNormal ||
                itemCounter.itemType == ShopItemType.ItemSkillPoint)
            {
                if (itemCounter.GetMallItemInfo() != null)
                {
                    MallItemInfo itemInfo = itemCounter.GetMallItemInfo();

                    MallItemCfg itemCfg = itemInfo.GetConfigure();
                    // The configured view type, not the counter tag, picks the branch and the
                    // cast. A TabPlus item also uses a recharge counter but matches none of these
                    // branches, so it gets no text here.
                    if (itemCfg.type == MallCfgViewType.Cash)
                    {
                        PreRechargeCashCounter cashCounter = (PreRechargeCashCounter)itemCounter;

                        IAPPointCfg ptCfg = Configures.iap.GetPoint(itemCfg.payID);
                        cashCounter.SetCfg(ptCfg);
                        ItemCfg itemCashCfg = Configures.item[ptCfg.rewards[0].rewardId];

                        cashCounter.SetTxtNumber(itemCashCfg.desc);
                        // The configured price is shown first with a dollar sign. It is replaced
                        // by the SDK's price for the product code when the SDK returns product
                        // info.
                        cashCounter.SetTxtMoney("$" + ptCfg.price);
                        BELNERENPruductInfo newSkuInfo = BELNERENSdkHelper.GetInstance().GetSkuInfo(cashCounter.GetCfg().code);
                        if (newSkuInfo != null)
                            cashCounter.SetTxtMoney(newSkuInfo.price);
                    }
                    else if (itemCfg.type == MallCfgViewType.Normal)
                    {
                        ItemCfg itemCfg2 = Configures.item[itemCfg.reward[0].id];

                        PreShopItemCounter shopCounter = (PreShopItemCounter)itemCounter;
                        shopCounter.SetTxtNumber("");
                        // The price shown is the item's entry keyed by ID_DEFINE.CASH; the
                        // duration comes from the rewarded item's effectTime.
                        shopCounter.SetTxtPrice(itemInfo.GetPrice()[ID_DEFINE.CASH].ToString());
                        shopCounter.SetTxtDuration(GalsaRelMath.FormatTime(itemCfg2.effectTime));
                        shopCounter.SetTxtName(itemCfg2.name);
                    }
                    else if (itemCfg.type == MallCfgViewType.SkillPoint)
                    {
                        ItemCfg itemCfg2 = Configures.item[itemCfg.reward[0].id];

                        PreSkillPointCounter skillCounter = (PreSkillPointCounter)itemCounter;
                        skillCounter.SetTxtNumber("x" + itemCfg.reward[0].count.ToString());

                        skillCounter.UpdateSkillInfo();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Repeats only the skill point branch of SetItemsTextInfo, so skill counters can update
    /// without touching other counters.
    /// </summary>
    public void UpdateSkillItemsInfo()
    {
        for (int i = 0; i < _shopItemList.Count; i++)
        {
            PreItemCounterBase itemCounter = _shopItemList[i];
            if (itemCounter.itemType == ShopItemType.ItemNormal ||
                itemCounter.itemType == ShopItemType.ItemSkillPoint)
            {
                if (itemCounter.GetMallItemInfo() != null)
                {
                    MallItemInfo itemInfo = itemCounter.GetMallItemInfo();

                    MallItemCfg itemCfg = itemInfo.GetConfigure();
                    if (itemCfg.type == MallCfgViewType.SkillPoint)
                    {
                        ItemCfg itemCfg2 = Configures.item[itemCfg.reward[0].id];

                        PreSkillPointCounter skillCounter = (PreSkillPointCounter)itemCounter;
                        skillCounter.SetTxtNumber("x" + itemCfg.reward[0].count.ToString());

                        skillCounter.UpdateSkillInfo();
                    }
                }
            }
        }
    }

    // 初始化List:
    private void InitListItems()
    {
        _mallInfo = Models.GetInstance().GetUserInfo().GetMall(); // Start has not run on the first open
        List<MallGroupCfg> mallGroupCfgs = Configures.mall;
        for (int i = 0; i < mallGroupCfgs.Count; i++)
        {
            MallGroupCfg cfg = mallGroupCfgs[i];
            PreVerticalGroup verticalGroup = GetVerticalGroup();
            // Vertical groups are parented to the content in config order. The same order goes
            // into _verticalGroupList, which SetScrollPosition relies on to map a list index to a
            // content child index.
            verticalGroup.transform.SetParent(_objContent.transform);
            verticalGroup.name = cfg.id.ToString();
            verticalGroup.groupID = cfg.id;
            _verticalGroupList.Add(verticalGroup);


            // title
            PreShopTitle shopTitle = GetShopTitle();
            shopTitle.SetTitleText(Configures.GetInfo(cfg.title));
            shopTitle.transform.SetParent(verticalGroup.transform);

            _shopItemList.Add(shopTitle);
            // After the title, this group holds only the big items and newly created grid groups
            // whose items are not None or Disabled.
            InitListItemsH2(cfg.content, verticalGroup);

            // A child count of 1 means only the title was added, so the group is removed.
            if (verticalGroup.transform.childCount <= 1)
            {
                _verticalGroupList.Remove(verticalGroup);
                // Destroy takes effect at the end of the frame, so the group is detached first to
                // drop it from _objContent's children at once. This keeps child indices aligned
                // with _verticalGroupList. Its title stays in _shopItemList and is destroyed with
                // it.
                verticalGroup.transform.SetParent(null);
                GameObject.Destroy(verticalGroup.gameObject);
            }
        }

    }

    void InitListItemsH2(List<MallItemCfg> mallItems, PreVerticalGroup groupH1)
    {
        for (int i = 0; i < mallItems.Count; i++)
        {
            MallItemCfg mallIetmCfg = mallItems[i];
            MallItemInfo mallItemInfo = _mallInfo.GetItemInfo(mallIetmCfg.id);

            if (mallItemInfo.GetState() != MallItemState.None &&
                mallItemInfo.GetState() != MallItemState.Disabled)
            {
                if (mallIetmCfg.type == MallCfgViewType.Big)
                {
                    PreShopItemBig shopItemBig = GetShopItemBig();

                    _shopItemList.Add(shopItemBig);

                    shopItemBig.transform.SetParent(groupH1.transform);
                    shopItemBig.SetMallItemInfo(mallItemInfo);
                    shopItemBig.SetTitleText(Configures.GetInfo(mallIetmCfg.title));
                    shopItemBig.SetImageViews();
                }
                else
                {
                    // Grid groups are keyed across all vertical groups, not per group. An item
                    // whose key already exists joins that grid, even if the grid sits under an
                    // earlier vertical group, and no new grid is parented here.
                    string itemGroupId = GetItemGroupID(mallIetmCfg);
                    PreGridGroupNormal GridGroup = null;
                    if (!_gridGroupList.ContainsKey(itemGroupId))
                    {
                        GridGroup = GetGridGroup(mallIetmCfg.type);
                        GridGroup.transform.SetParent(groupH1.transform);
                        GridGroup.name = itemGroupId;
                        _gridGroupList.Add(itemGroupId, GridGroup);
                    }

                    InitOneShopItem(mallIetmCfg);
                }
            }
        }
    }

    private void InitOneShopItem(MallItemCfg itemCfg)
    {
        string itemGroupId = GetItemGroupID(itemCfg); // 这里的ID是为了将相同ID的商品放在同一个层中
        PreGridGroupNormal GridGroup = _gridGroupList[itemGroupId];

        PreItemCounterBase itemCounter = null;
        if (itemCfg.type == MallCfgViewType.Normal)
        {
            itemCounter = GetShopItemCounter();
        }
        else if (itemCfg.type == MallCfgViewType.SkillPoint)
        {
            itemCounter = GetShopSkillCounter();
        }
        else if (itemCfg.type == MallCfgViewType.Cash || itemCfg.type == MallCfgViewType.TabPlus) // TabPlus: a pack whose row opens its sub-panel
        {
            itemCounter = GetRechargeCashCounter();
        }
        _shopItemList.Add(itemCounter);
        itemCounter.transform.SetParent(GridGroup.transform);
        // Each non-big item is placed in the grid for its key; that grid must already be in
        // _gridGroupList, which InitListItemsH2 ensures.
        itemCounter.SetMallItemInfo(_mallInfo.GetItemInfo(itemCfg.id));
    }

    private string GetItemGroupID(MallItemCfg itemCfg)
    {
        // Drops the last two digits of the id, shifts one decimal place and adds the group. For
        // example, id 1203 with group 2 gives 12 * 10 + 2 = 122, key "122".
        string strGroupId = ((((int)(itemCfg.id / 100)) * 10) + itemCfg.group).ToString();

        return strGroupId;
    }
    #endregion

    #region 滚动定位
    int _nLasScrollIndex;
    public void SetScrollPosition(UIShopMainScrollID nGroupId)
    {
        // 滚动到指定的分组ID
        int nScrollIdIndex = 0;
        // Finds the last vertical group whose groupID equals the requested value; with no match
        // the index stays 0, the first group.
        for (int i = 0; i < _verticalGroupList.Count; i++)
        {
            if (_verticalGroupList[i].groupID == (int)nGroupId)
            {
                nScrollIdIndex = i;
            }
        }

        // 前后无变化
        if (nScrollIdIndex == _nLasScrollIndex)
        {
            return;
        }
        _nLasScrollIndex = nScrollIdIndex;

        Debug.Log("------------------Content height: " + _objContent.GetComponent<RectTransform>().rect.height);

        // 移动动画
        RectTransform itemTF = _objContent.transform.GetChild(nScrollIdIndex).GetComponent<RectTransform>();
        // Both the group's top-center point and the viewport's top-center point are brought into
        // the scroll rect's local space. Their difference is how far the content must move to line
        // the group's top up with the viewport's top.
        Vector3 worldPos = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(itemTF));

        Vector3 targetPos = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(_viewPort)) - worldPos;
        targetPos.z = 0;
        // The offset is divided by the scrollable range (content size minus viewport size) to get
        // a normalized delta, then subtracted from the current position. Example: content 2000
        // high, viewport 800, group top 600 below the viewport top gives 600 / 1200 = 0.5, so y
        // moves from 1.0 to 0.5.
        Vector2 targetNormalizedPos = new Vector2(targetPos.x / (_objContent.GetComponent<RectTransform>().rect.width - _viewPort.rect.width), targetPos.y / (_objContent.GetComponent<RectTransform>().rect.height - _viewPort.rect.height));
        targetNormalizedPos = _scrollRect.GetComponent<ScrollRect>().normalizedPosition - targetNormalizedPos;

        // Clamping keeps the target within the scroll range, so groups near the end stop at the
        // bottom instead of overscrolling.
        targetNormalizedPos.x = Mathf.Clamp01(targetNormalizedPos.x);
        targetNormalizedPos.y = Mathf.Clamp01(targetNormalizedPos.y);

        Vector3 startVec = _scrollRect.normalizedPosition;

        // Animates normalizedPosition from the current value to the target over 0.3 seconds with
        // cubic ease-out, writing the value on each tween step.
        _scrollRect.gameObject.Tween("scrollAnimation", startVec, targetNormalizedPos, 0.3f, TweenScaleFunctions.CubicEaseOut, (ITween<Vector3> t) =>
       {
           _scrollRect.normalizedPosition = t.CurrentValue;
       }, delegate (ITween<Vector3> t)
       {
           Debug.Log("scrollAnimation move completed");
       }
            );
    }

    Vector3 ConvertLocalPosToWorldPos(RectTransform target)
    {
        // Moves from the pivot to the top-center of the rect. With pivot (0.5, 1) the offset is
        // zero; with pivot (0, 0) and size 100 x 40 it is (50, 40). The point is then converted to
        // world space through the parent.
        Vector3 localOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x,
(1.0f - target.pivot.y) * target.rect.size.y, 0);

        Vector3 localPos = target.transform.localPosition + localOffset;

        Vector3 worldPos = target.transform.parent.TransformPoint(localPos);
        return worldPos;
    }
    #endregion

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    public void OnBuy(MallItemInfo mallItemInfo, int costId = -1)
    {
        // The item id and cost id are forwarded with this screen as the caller; costId defaults to
        // -1 when no cost is chosen.
        Controllers.mall.ClickBuy(this, mallItemInfo.GetId(), costId);
    }
}
