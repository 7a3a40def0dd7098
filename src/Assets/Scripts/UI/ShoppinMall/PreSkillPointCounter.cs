/*
 * Shows a talent point offer: the first reward item's subType picks the tree, whose owned points
 * come from ScienceTree, and the first price entry gives both the amount and the currency icon.
 */
using UnityEngine.UI;

// Talent points for sale: the tree's name, the points owned and the price in planet coins.
public class PreSkillPointCounter : PreItemCounterBase
{
    public Text _txtName;
    public Text _txtNumber;
    public Text _txtOwned;
    public Text _txtPrice;
    public Image _imgCostIcon;

    public void SetTxtNumber(string s)
    {
        _txtNumber.text = s;
    }

    public void UpdateSkillInfo()
    {
        // This needs the mall item set and at least one reward in its config; the first reward's
        // item subType is what GetSkillPoint receives as the tree.
        ItemCfg cfg = Configures.item[_mallItemInfo.GetConfigure().reward[0].id];
        _txtName.text = cfg.name;
        _txtOwned.text = ScienceTree.GetInstance().GetSkillPoint(cfg.subType).ToString();
        foreach (var kv in _mallItemInfo.GetPrice())
        {
            _txtPrice.text = GalsaRelMath.GetFormatMoney(kv.Value, true);
            _imgCostIcon.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(kv.Key);
            break;
        }
    }
}
