/*
 * Fills a banner offer from its mall item: the picture is loaded from Resources by product id, and
 * the price shows either the pay point's dollar price or the first in-game price.
 */
using UnityEngine;
using UnityEngine.UI;

// A big banner offer of the mall: its picture, title and price.
public class PreShopItemBig : PreItemCounterBase
{
    public Text _txtTitle;
    public Text _txtPrice;
    public Image _imgBanner;

    public void SetTitleText(string s)
    {
        _txtTitle.text = s;
    }

    public void SetImageViews()
    {
        MallItemCfg cfg = _mallItemInfo.GetConfigure();
        _imgBanner.sprite = Resources.Load<Sprite>("Res/Shop/shop_big_" + cfg.id);
        if (cfg.payID > 0)
        {
            _txtPrice.text = "$" + Configures.iap.GetPoint(cfg.payID).price;
            return;
        }
        // Only the first currency in the price dictionary is shown; a product with no cost leaves
        // the price text as it was.
        foreach (var kv in _mallItemInfo.GetPrice())
        {
            _txtPrice.text = GalsaRelMath.GetFormatMoney(kv.Value, true);
            break;
        }
    }
}
