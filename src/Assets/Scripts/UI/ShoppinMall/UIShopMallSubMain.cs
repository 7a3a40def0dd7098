/*
 * Shows a detail panel for one mall item: OpenMain stores the item and a buy callback, subscribes
 * to the item's buy-count event, and clones a hidden template list that it fills with one entry
 * per reward of the item's IAP point. Art, title and price are loaded by item id. The buy button
 * runs the stored callback, and a buy-count update closes this panel and forces the main mall to
 * rebuild. CloseMain destroys the cloned list, so it expects a prior OpenMain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShopMallSubMain : UIBase
{

    public static UIShopMallSubMain s_Instance;
    public static UIShopMallSubMain GetInstance()
    {
        return s_Instance;
    }
    void Awake()
    {
        // The first instance to wake becomes s_Instance; later ones leave it unchanged.
        if (!s_Instance)
        {
            s_Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The template stays hidden; each open shows a clone of it instead.
        _objContentList.SetActive(false);
        MatchScreen();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private bool _isMatched;
    int _nUpdateCount;
    public GameObject _objGroupTop;
    public GameObject _objGroupMain;

    public GameObject _objContentList;
    public GameObject _objGroupList;

    public GameObject _containerButton;

    public Image _imgBG;
    public Image _imgTitleBar;
    public Image _imgPerson;
    public Text _txtButton;
    public Text _txtTitle;

    /// <summary>
    /// 适配屏幕变换
    /// </summary>
    public void MatchScreen()
    {
        if (_isMatched)
        {
            return;
        }

        float topHeight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;

        _objGroupMain.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(UIBase.ScreenDesignWidth, GetDesignMatchHeight() - topHeight);

        MatchScreenTop(_objGroupTop, 0);
        MatchScreenBottom(_objGroupMain, 0);
        _isMatched = true;
    }

    /// <summary>
    /// 关闭商城界面
    /// </summary>
    public void CloseMain()
    {
        SetVisible(false);

        // Children are detached first so they leave the clone at once, then each item and the
        // clone are destroyed and the list is cleared, leaving nothing for the next open to reuse.
        _cloneContentList.transform.DetachChildren();
        for (int i = 0; i < _prefabList.Count; i++)
        {
            GameObject.Destroy(_prefabList[i].gameObject);
        }
        GameObject.Destroy(_cloneContentList.gameObject);
        _prefabList.Clear();
        if (_mallItemInfo != null)
        {
            _mallItemInfo.BuyCountUpdateEvent -= OnBuyCountUpdate;
        }
        _mallItemInfo = null;
    }

    MallItemInfo _mallItemInfo;
    System.Action _callback;
    /// <summary>
    /// 打开商城界面
    /// </summary>
    public void OpenMain(MallItemInfo itemInfo, System.Action cbAction)
    {
        _callback = cbAction;

        SetVisible(true);
        _mallItemInfo = itemInfo;

        // Removing before adding keeps a single subscription when the same item is opened again.
        itemInfo.BuyCountUpdateEvent -= OnBuyCountUpdate;
        itemInfo.BuyCountUpdateEvent += OnBuyCountUpdate;
        InitListItems();
        updateMain();
        HiddenBuyButton();
    }

    private void OnBuyCountUpdate(object sender, System.EventArgs args)
    {
        OnBuySuccess();
    }

    void updateMain()
    {
        const string RES_ROOT_PATH = "Res/Shop/";
        // Art is looked up by item id; for id 305 the background path is Res/Shop/shop_bg_305.
        Sprite bkg = Resources.Load<Sprite>(RES_ROOT_PATH + "shop_bg_" + _mallItemInfo.GetId());
        Sprite person = Resources.Load<Sprite>(RES_ROOT_PATH + "shop_bg_person_" + _mallItemInfo.GetId());
        Sprite titleBKG = Resources.Load<Sprite>(RES_ROOT_PATH + "shop_title_" + _mallItemInfo.GetId());

        _imgBG.sprite = bkg;
        _imgPerson.sprite = person;
        _imgTitleBar.sprite = titleBKG;

        _txtTitle.text = Configures.GetInfo(_mallItemInfo.GetConfigure().title);
        IAPPointCfg ptCfg = Configures.iap.GetPoint(_mallItemInfo.GetConfigure().payID);
        _txtButton.text = "$" + ptCfg.price;

        if (Application.platform == RuntimePlatform.Android || 
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BELNERENPruductInfo newSkuInfo = BELNERENSdkHelper.GetInstance().GetSkuInfo(ptCfg.code);
            _txtButton.text = newSkuInfo.price;
        }
    }

    List<PreShopSubMainItem> _prefabList = new List<PreShopSubMainItem>();
    GameObject _cloneContentList;

    private void InitListItems()
    {
        _cloneContentList = GameObject.Instantiate(_objContentList);
        _cloneContentList.transform.SetParent(_objGroupList.transform);
        _cloneContentList.transform.SetAsFirstSibling();
        // Scale is reset to 1 after reparenting, so the clone does not keep a scale adjusted for
        // its world size.
        _cloneContentList.transform.localScale = new Vector3(1, 1, 1);
        _cloneContentList.SetActive(true);
        IAPPointCfg ptCfg = Configures.iap.GetPoint(_mallItemInfo.GetConfigure().payID);
        // One entry per reward of the item's IAP point, each given its reward and index.
        for (int i = 0; i < ptCfg.rewards.Count; i++)
        {
            PreShopSubMainItem shopSubItem = GetItemPrefab();
            shopSubItem.SetImagesAndText(ptCfg.rewards[i], i);
            shopSubItem.transform.SetParent(_cloneContentList.transform);
            _prefabList.Add(shopSubItem);
        }
    }

    void HiddenBuyButton()
    {
        // The buy button is hidden when there is no item or its state is Disabled.
        if (_mallItemInfo == null ||
            _mallItemInfo.GetState() == MallItemState.Disabled)
        {
            _containerButton.gameObject.SetActive(false);
            return;
        }
        _containerButton.gameObject.SetActive(true);
    }

    private PreShopSubMainItem GetItemPrefab()
    {
        PreShopSubMainItem shopItem = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/ShoppinMall/preShopSubMainItem") as GameObject).GetComponent<PreShopSubMainItem>();
        return shopItem;
    }

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    public void OnBuy()
    {
        _callback();
    }

    public void OnBuySuccess()
    {
        // This panel closes before the main mall reopens, and the reopen rebuilds every counter
        // and scrolls to the default group.
        CloseMain();
        (UIManager.GetInstance().GetUI(UIManager.eUIId.shoppinmall_main) as UIShopMallMain).ReOpenMain();
    }

}
