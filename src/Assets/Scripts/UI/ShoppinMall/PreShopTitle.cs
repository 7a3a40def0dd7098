using UnityEngine.UI;

// The title row of a mall group.
public class PreShopTitle : PreItemCounterBase
{
    public Text _txtTitle;

    public void SetTitleText(string s)
    {
        _txtTitle.text = s;
    }
}
