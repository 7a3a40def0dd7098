using UnityEngine;
using UnityEngine.UI;

public class UINewLevelGain : MonoBehaviour
{
    public Image _imgMain;
    public Text _txtNum;
    bool m_bVisible;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The flag mirrors only what this method sets. Activating the GameObject by other means does
    /// not update IsVisible.
    /// </summary>
    public void SetVisible(bool bVisible)
    {
        m_bVisible = bVisible;
        this.gameObject.SetActive(bVisible);
    }

    public bool IsVisible()
    {
        return m_bVisible;
    }

    public void SetNum(int nNum)
    {
        // Always prefixed, e.g. 5 shows as "+5".
        _txtNum.text = "+" + nNum.ToString();
    }
}
