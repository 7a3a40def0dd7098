/*
 * Shows one reward slot: an item icon at native size with its count, or in vice mode only a
 * question-mark text, with the icon and count hidden. Init also activates the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdventureRewardCounter : MonoBehaviour
{
  public Image _imgAvatar;
  public Text _txtDesc;
  public Text _txtNum;
  public Text _txtQuestionMar;


  private void Start()
  {

  }

  private void Update()
  {

  }

  public void Init(int nItemId, int nNum, bool bVice = false)
  {
    _imgAvatar.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(nItemId);
    _imgAvatar.SetNativeSize();

    _txtNum.text = nNum.ToString();

    this.gameObject.SetActive(true);

    if (bVice)
    {
      _txtNum.gameObject.SetActive(false);
      _txtQuestionMar.gameObject.SetActive(true);
      _imgAvatar.gameObject.SetActive(false);
    } else
    {
      _txtNum.gameObject.SetActive(true);
      _txtQuestionMar.gameObject.SetActive(false);
      _imgAvatar.gameObject.SetActive(true);
    }
  }
}
