/*
 * Wraps a fill-type image and a label: SetPercent writes the fill amount, and SetTextContent sets
 * the text but blanks it when it is exactly "0".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour {

    public Image _imgBar;
    public Text _txtContent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetPercent(float fPercent)
    {
        this._imgBar.fillAmount = fPercent;
    }

    public void SetTextContent(string szContent)
    {
        this._txtContent.text = szContent;
        if (this._txtContent.text == "0")
        {
            this._txtContent.text = "";
        }
    }
}
