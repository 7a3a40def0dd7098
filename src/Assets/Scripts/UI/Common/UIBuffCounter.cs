using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the text and icon of one buff counter; it has no behaviour of its own.
/// </summary>
public class UIBuffCounter : MonoBehaviour
{
    public Text _txtValue;
    public Image _imgIcon;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
