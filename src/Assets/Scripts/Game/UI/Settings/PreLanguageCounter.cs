/*
 * One toggle row in the language list. SetLanguage binds a language key and shows its description,
 * SetGroup puts the toggle into a shared ToggleGroup, and UpdateStatus ticks the row whose key
 * matches the current language. Any change of the toggle's value, on or off, reports this row's
 * key to the settings screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PreLanguageCounter : MonoBehaviour {

    public Text _txtLanguage;
    public Toggle _toggle;
    public List<Image> _imgShadowList;

    private string _language;

	// Use this for initialization
	void Start () {

        ResetScale();

        _toggle.onValueChanged.AddListener((bool b) =>
        {
            OnSelectLanguage();
        });
    }

    private void Update()
    {
        
    }

    private void ResetScale()
    {
        Vector3 v3 = new Vector3(1, 1, 1);
        this.transform.localScale = v3;
    }

    public void SetShadow(int index)
    {
        _imgShadowList[index].gameObject.SetActive(true);
    }

    public void SetGroup(GameObject gameObject)
    {
        _toggle.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
    }

    public void SetLanguage(string lang)
    {
        _language = lang;
        _txtLanguage.text = Configures.info[lang].languageDesc;
    }

    public void UpdateStatus(string lang)
    {
        // Setting isOn fires the onValueChanged listener added in Start whenever the value
        // actually changes.
        _toggle.isOn = (lang == _language);
    }

    public void OnSelectLanguage()
    {
        UISettingsMain.GetInstance().OnClickChangeLanguage(_language);
    }
}
