/*
 * Keeps music, sound and language settings in PlayerPrefs, loading them lazily on the first getter
 * call and writing each change back at once.
 */
using UnityEngine;

public class SettingsController
{
    public static string MUSIC_KEY = "set_music";
    public static string SOUND_KEY = "set_sound";
    public static string LANGUAGE_KEY = "set_language";

    private bool _isInit = false;
    private bool _isMusic = true;
    private bool _isSound = true;
    private string _language = "";

    public void Init()
    {
        // Runs once. Stored music and sound flags are ints where 1 means on, and a missing
        // language key is filled from Configures.GetInfoLanguage and saved.
        if (_isInit) return;
        if (PlayerPrefs.HasKey(MUSIC_KEY)) _isMusic = PlayerPrefs.GetInt(MUSIC_KEY) == 1;
        if (PlayerPrefs.HasKey(SOUND_KEY)) _isSound = PlayerPrefs.GetInt(SOUND_KEY) == 1;
        if (PlayerPrefs.HasKey(LANGUAGE_KEY))
            _language = PlayerPrefs.GetString(LANGUAGE_KEY);
        else
            SetLanguage(Configures.GetInfoLanguage());
        _isInit = true;
    }

    public bool IsPlayMusic()
    {
        Init();
        return _isMusic;
    }

    public bool IsPlaySound()
    {
        Init();
        return _isSound;
    }

    public string GetSettingLanguage()
    {
        Init();
        return _language;
    }

    public void SetMusic(bool isOn)
    {
        if (isOn != _isMusic)
        {
            _isMusic = isOn;
            var music = isOn ? 1 : 0;
            PlayerPrefs.SetInt(MUSIC_KEY, music);
            // Called only on an actual change, so the background music toggle stays in step with
            // the flag.
            AudioManager.s_Instance.ToggleBMG();
        }
    }

    public void SetSound(bool isOn)
    {
        if (isOn != _isSound)
        {
            _isSound = isOn;
            var sound = isOn ? 1 : 0;
            PlayerPrefs.SetInt(SOUND_KEY, sound);
        }
    }

    public void SetLanguage(string lang)
    {
        // An empty language is ignored, leaving the current value and the stored key unchanged.
        if (lang != "")
        {
            _language = lang;
            PlayerPrefs.SetString(LANGUAGE_KEY, lang);
        }
    }
}
