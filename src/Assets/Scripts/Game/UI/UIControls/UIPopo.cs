/*
 * Small bubble widget with a text mode and an image mode. Callers toggle the whole bubble and each
 * mode group separately, so showing one mode does not hide the other, and they set the text or
 * sprite to display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopo : MonoBehaviour {
    public Text _txtContent;
    public Image _imgBg;
    public Image _imgContent;

    public GameObject _groupTextMode;
    public GameObject _groupImageMode;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetVisible(bool bVisible)
    {
        this.gameObject.SetActive(bVisible);
    }


    public void SetContent(string szContent)
    {
        _txtContent.text = szContent;
    }


    public void SetTextContentVisible(bool bVisible)
    {
        _groupTextMode.SetActive(bVisible);
    }

    public void SetImageContentVisible(bool bVisible)
    {
        _groupImageMode.SetActive(bVisible);
    }

    public void SetImageContent(Sprite spr)
    {
        _imgContent.sprite = spr;
    }
}
