/*
 * A single buff slot. It shows a sprite and a text value that its owner sets, and on click it
 * opens the buff detail screen, reusing an existing one after logging an error or else creating
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBUff : MonoBehaviour
{
    public Image _imgBuffIcon;
    public Text _txtValue;

    private void Start()
    {
    }

    private void Update()
    {

    }

    public void SetIcon(Sprite spr)
    {
        _imgBuffIcon.sprite = spr;
    }

    public void SetValue(string szValue)
    {
        _txtValue.text = szValue;
    }

    public void OnClick_ShowBuffDetail()
    {
        UIBuffDetailMain uiPresDetail = UIManager.GetInstance().GetUI(UIManager.eUIId.buff_detail_main) as UIBuffDetailMain;
        if (uiPresDetail != null)
        {
            Debug.LogError("uiBuffDetail exist");
        }
        else
        {
            uiPresDetail = UIManager.GetInstance().CreateUI(UIManager.eUIId.buff_detail_main) as UIBuffDetailMain;
        }
        uiPresDetail.OpenBuffDetailMain();
    }
}
