/*
 * Runs Configures.Init under a stored language choice and checks the loaded tables, the localized
 * names and how a missing text id is handled. ErrorsWhile captures the errors and exceptions that
 * Debug logs during one action. All three tests share the static Configures tables and the
 * PlayerPrefs language setting, so each test sets or restores the language it relies on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The configuration layer: the shipped tables and texts, read through Configures.
public class ConfigTests
{
    static string[] ErrorsWhile(System.Action action)
    {
        // The log is cleared first, so only entries logged by this action are counted.
        Debug.Logged.Clear();
        action();
        return Debug.Logged.Where(l => l.Key == LogType.Error || l.Key == LogType.Exception).Select(l => l.Value).ToArray();
    }

    [Fact]
    public void ShippedConfigurationLoadsWithoutErrors()
    {
        PlayerPrefs.SetString("set_language", "English");
        Assert.Empty(ErrorsWhile(Configures.Init));
        Assert.Equal(new[] { 1, 2, 3 }, Configures.planet.Keys);
        // Each track id t needs research id t*100+1: for example, track 11 needs research 1101.
        Assert.All(Configures.track.Keys, id => Assert.True(Configures.research.ContainsKey(id * 100 + 1)));
        Assert.Equal("Moon coin", Configures.GetCoinItemCfgByPlanetId(2).name);
    }

    [Theory]
    [InlineData("English", "Earth", "Earth Road")]
    [InlineData("ChineseSimplified", "地球", "地球公路")]
    public void NamesFollowTheChosenLanguage(string language, string planet, string track)
    {
        PlayerPrefs.SetString("set_language", language);
        Configures.Init();
        Assert.Equal(language, Configures.GetInfoLanguage());
        Assert.Equal(planet, Configures.planet[1].name);
        Assert.Equal(track, Configures.track[11].name);
        // PlayerPrefs outlives the test, so English is put back for the other tests that expect
        // English text.
        PlayerPrefs.SetString("set_language", "English");
    }

    [Fact]
    public void MissingTextIdIsLoggedAndMarked()
    {
        Configures.Init();
        string text = null;
        // The lambda stores the result in text, so the returned string and the errors from the
        // same call can both be checked.
        string[] errors = ErrorsWhile(() => text = Configures.GetInfo(99998));
        Assert.Equal("#99998", text);
        Assert.Single(errors);
    }
}
