using UnityEngine;
using UnityEngine.UI;

// One reward of a pack in UIShopMallSubMain: icon, name and amount.
public class PreShopSubMainItem : MonoBehaviour
{
    public Image _imgIcon;
    public Text _txtName;
    public Text _txtNumber;

    public void SetImagesAndText(IAPRewardCfg reward, int nIndex)
    {
        name = "reward_" + nIndex;
        _imgIcon.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(reward.rewardId);
        _txtName.text = Configures.item[reward.rewardId].name;
        _txtNumber.text = "x" + reward.num;
        transform.localScale = Vector3.one;
    }
}
