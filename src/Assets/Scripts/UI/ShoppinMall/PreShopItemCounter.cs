using UnityEngine.UI;

// A buff item: in the shop (mall item, bought with cash) or in the bag (idle items of one kind, used on tap).
public class PreShopItemCounter : PreItemCounterBase
{
    public Text _txtName;
    public Text _txtPrice;
    public Text _txtNumber;
    public Text _txtDuration;

    ItemCfg _itemCfg;

    public void SetItemCfg(ItemCfg cfg)
    {
        _itemCfg = cfg;
    }

    public void SetInfo(ItemInfo info)
    {
        SetItemInfo(info);
    }

    public void SetTxtName(string s)
    {
        _txtName.text = s;
    }

    public void SetTxtPrice(string s)
    {
        _txtPrice.text = s;
    }

    public void SetTxtNumber(string s)
    {
        _txtNumber.text = s;
    }

    public void SetTxtDuration(string s)
    {
        _txtDuration.text = s;
    }

    public override void OnClickButton()
    {
        if (_mallItemInfo == null && _itemCfg != null)
        {
            UIItemBagMain.GetInstance().OnClickUse(_itemCfg);
            return;
        }
        base.OnClickButton();
    }
}
