using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Discount bubble. The caller passes text that is already formatted.
/// </summary>
public class UIPriceOffPoPo : MonoBehaviour {
    public Text _txtDiscount;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetText(string szContent)
    {
        _txtDiscount.text = szContent;
    }
}
