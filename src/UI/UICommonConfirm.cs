/*
 * A single shared confirmation box with three layouts. They are a plain message with one button,
 * an admin sale choice with ad-sale and half-sale options, and a planet unlock with a coin cost.
 * Each Open method fills its layout, stores the callbacks, records the type, activates only that
 * layout's group and plays the open animation. The matching click handler invokes its callback and
 * then closes the box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICommonConfirm : UIBase
{
    public static UICommonConfirm s_Instance;

    public static UICommonConfirm GetInstance()
    {
        return s_Instance;
    }

    public void Awake()
    {
        s_Instance = this;
    }

    //------------------------------
    public Text _txtTitle;
    public Text _txtDesc;
    public Text _txtButton;
    //1、Administrator section
    public Text _txtAdminTitle;
    public Text _txtAdminCost;//需要的花费
    public Text _txtHalf;//一半的数额
    public Text _txtSell;//价格的文字
    public Image _imgMoneyIcon;
    //2、Unlock section
    public Text _txtDescUnlock;
    public Image _imgItemCoin;//图标
    public Text _txtCoinCost;//总价
    public Text _txtBtnUnlock;//提交按钮文字

    //=======
    //Group
    public GameObject _objCommon;
    public GameObject _objAdmin;
    public GameObject _objUnlockPlanet;

    System.Action _ClickOkCB;

    System.Action _ClickAdsSellCB;
    System.Action _ClickHalfSellCB;

    System.Action _ClickUnlockCB;

    /// <summary>
    /// Maps each layout type to its group. It is filled in Start, so ShowGroup toggles nothing if a
    /// box opens before Start has run.
    /// </summary>
    public Dictionary<UICommonConfirmType, GameObject> _allType = new Dictionary<UICommonConfirmType, GameObject>();

    UICommonConfirmType confirmType;
    void Start()
    {
        _allType.Add(UICommonConfirmType.Common, _objCommon);
        _allType.Add(UICommonConfirmType.Admin, _objAdmin);
        _allType.Add(UICommonConfirmType.UnlockPlanet, _objUnlockPlanet);

        _txtAdminTitle.text = Configures.GetInfo(10125);
        _txtHalf.text = Configures.GetInfo(10127);
        _txtSell.text = Configures.GetInfo(10126);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void CloseBox()
    {
        // The title is hidden on every close, and each Open call shows it again. The close stat is
        // logged only for the admin layout.
        _txtTitle.gameObject.SetActive(false);
        this.SetVisible(false);

        if (this.confirmType == UICommonConfirmType.Admin)
        {
            Controllers.stats.Event(14101, StatsActionType.Close);
        }
    }

    public void OpenBox(string btnText, string desc, System.Action cb)
    {   
        this.Open();

        // Stored callbacks are not cleared on close. Each Open call replaces only the callbacks of
        // its own layout.
        this._ClickOkCB = cb;

        this._txtDesc.text = desc;
        this._txtButton.text = btnText;
        this._txtTitle.text = Configures.GetInfo(10130);
        this._txtTitle.gameObject.SetActive(true);

        this.confirmType = UICommonConfirmType.Common;

        this.ShowGroup(UICommonConfirmType.Common);

        this.ShowOpenAnimaiton(_containerUI);
    }

    public void OnClickedConfirm()
    {
        // The callback runs before CloseBox, so if it reopens this box, the close that follows
        // hides it again.
        this._ClickOkCB?.Invoke();
        this.CloseBox();
    }

    public void OpenAdminBox(string cost, Sprite sprite, System.Action adsCb, System.Action halfCb)
    {
        this.Open();

        this._ClickAdsSellCB = adsCb;
        this._ClickHalfSellCB = halfCb;

        this._txtAdminCost.text = cost;
        this._imgMoneyIcon.sprite = sprite;
        this._txtTitle.text = Configures.GetInfo(10129);
        this._txtTitle.gameObject.SetActive(true);

        this.confirmType = UICommonConfirmType.Admin;

        this.ShowGroup(UICommonConfirmType.Admin);

        this.ShowOpenAnimaiton(_containerUI);

    }

    public void OnClickedAdsSell()
    {
        // Both admin choices close the box after their callback; only the one clicked is invoked.
        this._ClickAdsSellCB?.Invoke();
        this.CloseBox();
    }
    public void OnClickedHalfSell()
    {
        this._ClickHalfSellCB?.Invoke();
        this.CloseBox();
    }

    //2、解锁星球
    public void OpenUnlockBox(string desc, string cost, Sprite sprite, System.Action cb)
    {
        this.Open();

        this._ClickUnlockCB = cb;

        this._txtTitle.text = Configures.GetInfo(10130);
        this._txtTitle.gameObject.SetActive(true);
        this._txtDescUnlock.text = desc;
        this._txtBtnUnlock.text = Configures.GetInfo(10069);
        this._txtCoinCost.text = cost;
        this.confirmType = UICommonConfirmType.UnlockPlanet;

        this.ShowGroup(UICommonConfirmType.UnlockPlanet);

        this.ShowOpenAnimaiton(_containerUI);
    }

    public void OnClickedUnlock()
    {
        this._ClickUnlockCB?.Invoke();
        this.CloseBox();
    }

    private void ShowGroup(UICommonConfirmType type)
    {
        // The requested group is activated and every other registered group is deactivated.
        foreach (UICommonConfirmType one in this._allType.Keys)
        {
            GameObject goOne = _allType[one];
            if (type == one)
            {
                goOne.SetActive(true);
            }
            else
            {
                goOne.SetActive(false);
            }
        }
    }


}
