/*
 * Confirmation dialog for buying a mall item. OpenBox stores the item and an OK callback, fills
 * the texts from the item's first reward and its cash cost, and plays the open animation. The
 * item's buy-count update event closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIShopConfirm : UIBase
{
    public Text _txtTitle;
    public Text _txtDesc;
    public Text _txtTips;
    public Text _txtCost;
    public Text _txtButton;

    public Image _imgIcon;

    public static UIShopConfirm s_Instance;

    MallItemInfo _mallItemInfo = null;

    System.Action _ClickOkCb;

    public static UIShopConfirm GetInstance()
    {
        return s_Instance;
    }

    public void Awake()
    {
        // Each Awake overwrites the static instance, so the last one awake wins.
        s_Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenBox(MallItemInfo mallItemInfo, Action cb)
    {
        _ClickOkCb = cb;
        _mallItemInfo = mallItemInfo;
        mallItemInfo.BuyCountUpdateEvent += (sender, args) => { CloseBox(); };
        SetVisible(true);
        UpdateInfo();
        ShowOpenAnimaiton(_containerUI);
    }

    public void CloseBox()
    {
        _mallItemInfo = null;
        SetVisible(false);
    }

    /// <summary>
    /// Needs _mallItemInfo set by OpenBox. Only the first reward is shown, and the cost is read
    /// under the CASH id.
    /// </summary>
    public void UpdateInfo()
    {
        ItemCfg itemCfg = Configures.item[_mallItemInfo.GetConfigure().reward[0].id];
        _txtTitle.text = Configures.GetInfo(10119);
        _txtButton.text = Configures.GetInfo(10069);
        _txtTips.text = Configures.GetInfo(10007);
        _txtCost.text = _mallItemInfo.GetConfigure().cost[ID_DEFINE.CASH].ToString();
        _txtDesc.text = itemCfg.desc;
        _imgIcon.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(itemCfg.id);
        _imgIcon.SetNativeSize();
    }

    /// <summary>
    /// Only runs the callback, skipping a null one; closing is left to the buy-count event or
    /// CloseBox.
    /// </summary>
    public void OnClickedConfirm()
    {
        _ClickOkCb?.Invoke();
    }
}
