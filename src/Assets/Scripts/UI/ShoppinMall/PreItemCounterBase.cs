using UnityEngine;
using UnityEngine.UI;

// Base of the shop and item-bag list entries: the mall item or bag item shown, its icon and its button.
public class PreItemCounterBase : MonoBehaviour
{
    public ShopItemType itemType;
    public Image _imgAvatar;

    protected MallItemInfo _mallItemInfo;
    protected ItemInfo _itemInfo;

    public void Start()
    {
        // SetParent keeps the world scale; the lists want the prefab's own size
        transform.localScale = Vector3.one;
    }

    public void Update()
    {
    }

    public MallItemInfo GetMallItemInfo()
    {
        return _mallItemInfo;
    }

    public void SetMallItemInfo(MallItemInfo info)
    {
        _mallItemInfo = info;
    }

    public ItemInfo GetItemInfo()
    {
        return _itemInfo;
    }

    public virtual void SetItemInfo(ItemInfo info)
    {
        _itemInfo = info;
    }

    public void SetImageAvatar(Sprite spr)
    {
        _imgAvatar.sprite = spr;
    }

    // The entry's button (prefab listener): buy the mall item, paid with its first price currency
    public virtual void OnClickButton()
    {
        if (_mallItemInfo == null)
        {
            return;
        }
        int nCostId = -1;
        foreach (var kv in _mallItemInfo.GetPrice())
        {
            nCostId = kv.Key;
            break;
        }
        UIShopMallMain.GetInstance().OnBuy(_mallItemInfo, nCostId);
    }
}
