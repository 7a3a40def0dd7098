/*
 * Settings screen with music and sound toggles and a language picker. Start creates one row for
 * each key in Configures.info. Opening the language panel swaps the two groups and marks the
 * current language on every row. Choosing a language saves it and reloads the scene named
 * "SceneManager". CloseMain first backs out of the language panel and only hides the screen on the
 * next call. Enough language-button clicks with both toggles off trigger a debug display.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISettingsMain : UIBase
{
    public Text _txtTitle;
    public Text _txtMusic;
    public Text _txtSound;
    public Text _txtLanguage;
    public Text _txtButtonText;
    public Toggle _toggleMusic;
    public Toggle _toggleSound;

    public GameObject _groupSettings;
    public GameObject _groupLanguage;

    public GameObject _content; // 语言列表的最外层，用以挂载子视図
    private List<PreLanguageCounter> _langList = new List<PreLanguageCounter>();

    private bool _isUpdateToggleList = false;
    private bool _isShowLanguagePanel = false;

    int _nClickBtnCount = 0;

    /// <summary>
    /// Awake keeps the first instance; later ones do not replace it.
    /// </summary>
    public static UISettingsMain s_Instance;
    public static UISettingsMain GetInstance()
    {
        return s_Instance;
    }

    public void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
    }

    void Start()
    {
        InitLanguageList();
    }


    void Update()
    {

    }

    void UpdateTextInfo()
    {
        _txtTitle.text = Configures.GetInfo(10115);
        _txtMusic.text = Configures.GetInfo(10116);
        _txtSound.text = Configures.GetInfo(10117);
        _txtLanguage.text = Configures.GetInfo(10118);
        // Button label is the languageDesc of the info entry for the current language.
        InfoCfg cfg = Configures.info[Controllers.settings.GetSettingLanguage()];
        _txtButtonText.text = cfg.languageDesc;
    }

    public void OpenMain()
    {
        UpdateTextInfo();
        SetVisible(true);
        _groupSettings.SetActive(true);
        _groupLanguage.SetActive(false);
        SetAsLastSibling();
        UpdateToggle();
    }


    /// <summary>
    /// Closes in two steps: from the language panel back to settings, then the whole screen.
    /// </summary>
    public void CloseMain()
    {
        if (_isShowLanguagePanel)
        {
            _groupLanguage.SetActive(false);
            _groupSettings.SetActive(true);
            _isShowLanguagePanel = false;
            _txtTitle.text = Configures.GetInfo(10115);
            return;
        }

        SetVisible(false);
        // The click counter resets only on a full close, so the count toward the debug display
        // must build up within one opening.
        _nClickBtnCount = 0;
    }

    void OpenLanguagePanel()
    {
        _txtTitle.text = Configures.GetInfo(10118);
        _isUpdateToggleList = false;
        _isShowLanguagePanel = true;
        _groupLanguage.SetActive(true);
        _groupSettings.SetActive(false);
        UpdateLanguageList();
    }

    void UpdateToggle()
    {
        _toggleMusic.isOn = Controllers.settings.IsPlayMusic();
        _toggleSound.isOn = Controllers.settings.IsPlaySound();
    }

    public void OnClickMusic()
    {
        bool isOn = _toggleMusic.isOn;
        Controllers.settings.SetMusic(isOn);
        CheckDebugPanel();
    }

    public void OnClickSound()
    {
        bool isOn = _toggleSound.isOn;
        Controllers.settings.SetSound(isOn);
        CheckDebugPanel();
    }

    public void OnClickLanguage()
    {
        _nClickBtnCount++;
        OpenLanguagePanel();
        CheckDebugPanel();
    }

    public void OnClickChangeLanguage(string language)
    {
        Controllers.settings.SetLanguage(language);
        // Reloads the scene so the new language applies everywhere.
        SceneManager.LoadScene("SceneManager");
    }

    PreLanguageCounter GetPrefab()
    {
        // Each call instantiates a new row from the Resources prefab.
        GameObject langObj = Instantiate(Resources.Load("Prefabs/UIPrefab/preSettingLanguage") as GameObject);
        PreLanguageCounter pre = langObj.GetComponent<PreLanguageCounter>();
        return pre;
    }

    void InitLanguageList()
    {
        int i = 0;
        foreach (string idKey in Configures.info.Keys)
        {
            PreLanguageCounter LangPre = GetPrefab();
            // Rows get 0 and 1 in turn by their order.
            LangPre.SetShadow(i % 2);
            LangPre.SetLanguage(idKey);
            LangPre.SetGroup(_content);
            LangPre.transform.SetParent(_content.transform);
            _langList.Add(LangPre);
            i++;
        }
    }

    void UpdateLanguageList()
    {
        string language = Controllers.settings.GetSettingLanguage();
        for (int i = 0; i < _langList.Count; i++)
        {
            _langList[i].UpdateStatus(language);
        }
    }

    /// <summary>
    /// Needs at least 10 language-button clicks in this opening and both toggles off. It runs after
    /// each toggle or language click, so either the tenth click with both off or switching off the
    /// last toggle afterwards triggers it.
    /// </summary>
    void CheckDebugPanel()
    {
        if (_nClickBtnCount < 10)
            return;
        if (_toggleMusic.isOn == true || _toggleSound.isOn == true)
            return;
        (UIManager.GetInstance().GetUI(UIManager.eUIId.top_buttons) as UITopButtons).ShowDebugInfo();
    }
}
