/*
 * Shows the player's items in two lists: idle items grouped by config id with a count, and working
 * items with their remaining duration. Opening the bag, or any ItemSystem item-list update,
 * rebuilds both lists from scratch. The old counters are destroyed and new ones are instantiated
 * from prefabs under Resources. After a rebuild, Update refreshes the canvas layout for a few
 * frames so the scroll content takes its new size. MainLoop only refreshes the working durations,
 * and only while the bag is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIItemBagMain : UIBase
{
    public GameObject _objGroupTop = null;
    public GameObject _objGroupScrollView = null;
    public GameObject _objScrollView = null;
    public GameObject _objContent = null;
    public GameObject _objContentIdle = null;
    public GameObject _objContentWorking = null;
    public GameObject _txtNoneWokdingDesc = null;
    public Text _txtTitleUsing = null;
    public Text _txtTitleNotUsing = null;
    public Text _txtDesc = null;
    public Text _txtItemDesc = null;
    public Text _txtItemBtnText = null;

    public List<PreShopItemCounter> _itemIdleList = new List<PreShopItemCounter>();
    public List<PreUsedItemCounter> _itemWorkingList = new List<PreUsedItemCounter>();

    bool _isMatched = false;
    bool _isRefreshContentSize = false;
    int _nUpdateCount = 0;
    bool _isBoxOpened = false;


    public static UIItemBagMain s_Instance;
    public static UIItemBagMain GetInstance()
    {
        return s_Instance;
    }
    void Awake()
    {
        // Keeps the first instance as the static one; later instances do not replace it.
        if (!s_Instance)
        {
            s_Instance = this;
        }
    }

    void Start()
    {
        // Rebuilds the lists whenever the item system reports a change to its item list, whether
        // or not the bag is visible.
        ItemSystem.GetInstance().eventOnItemListUpdate += Handle_DelegateOnItemListUpdate;
        MatchScreen();
        _txtDesc.text = Configures.GetInfo(11020); ;
        _txtTitleUsing.text = Configures.GetInfo(10078);
        _txtTitleNotUsing.text = Configures.GetInfo(10079);
        _txtItemDesc.text = Configures.GetInfo(10121);
        _txtItemBtnText.text = Configures.GetInfo(10120);
    }

    void Update()
    {
        // UpdateList resets the counter to 0, so RefreshContentSize runs on the next four frames
        // (counts 1 to 4) after each rebuild and after startup.
        _nUpdateCount++;
        if (_nUpdateCount < 5)
        {
            RefreshContentSize();
        }
    }


    public void MainLoop()
    {
        if (!IsVisible())
        {
            return;
        }

        updateWorkingList(); 
    }


    public void MatchScreen()
    {
        // Sizing is done only once; later calls return at once.
        if (_isMatched)
        {
            return;
        }

        float fHight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;
        // The scroll group spans the design width and whatever design height is left below the top
        // group.
        _objGroupScrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenDesignWidth, GetDesignMatchHeight() - fHight);

        MatchScreenTop(_objGroupTop);
        MatchScreenBottom(_objGroupScrollView);
        _isMatched = true;
    }

    public void OpenItemBagMain()
    {
        SetVisible(true);
        SetAsLastSibling();
        _isBoxOpened = true;
        // Rebuilds on every open, so the lists reflect the current items.
        UpdateList();
    }


    public void CloseItemBagMain()
    {
        SetVisible(false, false);
        _isBoxOpened = false;
    }

    public PreShopItemCounter GetShopItemCounter()
    {
        // Each call loads the prefab and creates a new counter; deleteList destroys the ones kept
        // in the lists.
        GameObject objItem = (GameObject)Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopItemCounter"));
        return objItem.GetComponent<PreShopItemCounter>();

    }
    PreUsedItemCounter GetUsedItemCounter()
    {
        GameObject objItem = (GameObject)Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preUsedItemCounter"));
        return objItem.GetComponent<PreUsedItemCounter>();
    }

    void Handle_DelegateOnItemListUpdate()
    {
        UpdateList();
    }

    public void UpdateList()
    {
        deleteList();
        InitIdleList();
        InitWorkingList();
        updateWorkingList();
        _isRefreshContentSize = true;
        _nUpdateCount = 0;
    }

    public void RefreshContentSize()
    {
        // Forcing a canvas update and toggling the content off and on makes its layout
        // recalculate, so the scroll area matches the new items.
        Canvas.ForceUpdateCanvases();
        _objContent.SetActive(false);
        _objContent.SetActive(true);
        _isRefreshContentSize = false;
    }

    public void deleteList()
    {
        // Destroys every counter's GameObject before clearing the lists, so no counters are left
        // behind in the scroll content.
        for (int i = 0; i < _itemIdleList.Count; i++)
        {
            GameObject.Destroy(_itemIdleList[i].gameObject);
        }

        for (int i = 0; i < _itemWorkingList.Count; i++)
        {
            GameObject.Destroy(_itemWorkingList[i].gameObject);
        }

        _itemIdleList.Clear();
        _itemWorkingList.Clear();
    }

    public void InitIdleList()
    {
        Dictionary<int, List<ItemInfo>> dictItemList = ItemSystem.GetInstance().GetItemList();
        Dictionary<int, ItemCfg> dictItemCfg = Configures.item;
        foreach (int nItemCfgId in dictItemList.Keys)
        {
            List<ItemInfo> lstItem = dictItemList[nItemCfgId];
            int nCount = 0;
            ItemInfo info = null;
            // Counts the idle items of this config id and keeps the last idle one. Three items
            // with two idle show "x2"; ids with no idle item get no counter.
            for (int i = 0; i < lstItem.Count; i++)
            {
                if (lstItem[i].GetStaus() == ItemStaus.Idle)
                {
                    nCount++;
                    info = lstItem[i];
                }
            }

            if (info != null)
            {
                ItemCfg itemCfg = dictItemCfg[nItemCfgId];
                PreShopItemCounter itemCounter = GetShopItemCounter();
                itemCounter.transform.SetParent(_objContentIdle.transform);
                _itemIdleList.Add(itemCounter);
                itemCounter.SetItemCfg(itemCfg);
                itemCounter.SetInfo(info);
                itemCounter.SetTxtNumber("x" + nCount);
                itemCounter.SetTxtName(itemCfg.name);
                itemCounter.SetTxtDuration(GalsaRelMath.FormatTime(itemCfg.effectTime));
                Sprite spr = ResourceManager.GetInstance().GetItemIconSpriteById(nItemCfgId);
                itemCounter.SetImageAvatar(spr);
            }
        }
    }

    public void InitWorkingList()
    {
        Dictionary<int, List<ItemInfo>> dictItemList = ItemSystem.GetInstance().GetItemList();
        Dictionary<int, ItemCfg> dictItemCfg = Configures.item;
        foreach (int nItemCfgId in dictItemList.Keys)
        {
            List<ItemInfo> lstItem = dictItemList[nItemCfgId];
            ItemInfo info = null;

            // Only the first working item of each config id is listed, so several working copies
            // of one item show as a single counter.
            for (int i = 0; i < lstItem.Count; i++)
            {
                if (lstItem[i].GetStaus() == ItemStaus.Working)
                {
                    info = lstItem[i];
                    break;
                }
            }

            if(info != null)
            {
                ItemCfg itemCfg = dictItemCfg[nItemCfgId];
                PreUsedItemCounter itemCounter = GetUsedItemCounter();
                _itemWorkingList.Add(itemCounter);
                itemCounter.SetItemCfg(itemCfg);
                itemCounter.SetItemInfo(info);
                itemCounter.UpdateTxtDuration();
                itemCounter.SetTxtName(itemCfg.name);

                Sprite spr = ResourceManager.GetInstance().GetItemIconSpriteById(nItemCfgId);
                itemCounter.SetImageAvatar(spr);
            }
        }

        // Sorting by ItemInfo id before parenting orders the siblings by ascending id, because
        // SetParent appends each counter last.
        _itemWorkingList.Sort(new UsingItemComparer());
        for (int i = 0; i < _itemWorkingList.Count; i++)
        {
            _itemWorkingList[i].transform.SetParent(_objContentWorking.transform);
        }

        // The "none working" text shows only when no working item was listed.
        if (_itemWorkingList.Count / Def.Pre_Group_Item_Number > 0 || _itemWorkingList.Count > 0)
        {
            _txtNoneWokdingDesc.gameObject.SetActive(false);
        }
        else
        {
            _txtNoneWokdingDesc.gameObject.SetActive(true);
        }
    }

    public void updateWorkingList()
    {
        for (int i = 0; i < _itemWorkingList.Count; i++)
        {
            _itemWorkingList[i].UpdateTxtDuration();
        }
    }


    //-------

    //点击了 购物商城
    public void OnClickOpenShopMain()
    {
        Controllers.stats.Event(25002, StatsActionType.Click);
        (UIManager.GetInstance().GetUI(UIManager.eUIId.shoppinmall_main) as UIShopMallMain).OpenMain(UIShopMainScrollID.Items, false);
        CloseItemBagMain();
    }

    public void OnClickUse(ItemCfg itemCfg)
    {
        int nItemCfgId = itemCfg.id;
        ItemSystem.GetInstance().UseItem(nItemCfgId);
    }

}

public class UsingItemComparer : IComparer<PreUsedItemCounter>
{
    public int Compare(PreUsedItemCounter x, PreUsedItemCounter y)
    {
        // Orders counters by ascending ItemInfo id.
        return x.GetItemInfo().GetId() - y.GetItemInfo().GetId();
    }
}
