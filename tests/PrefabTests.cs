// Prefabs (Resources/Prefabs): panels opened through the buttons' prefab listeners, as the Player taps them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrefabTests : PlayerRun
{
    // Settings (top button) → Language: one row per language of the texts, built from preSettingLanguage.
    [Fact]
    public void SettingsButtonOpensTheLanguageList()
    {
        Player.Start(NewFolder());
        Player.Command("tap UI(Activity)/Top/_containerUI/btnSettings");
        Player.Command("tap UI(Activity)/_containerUI/UI_Setting_Main(Clone)/_containerUI/Settings/btnLanguage");
        // Only active texts inside preSettingLanguage clones count, so no other _txtLanguage text
        // is listed. The order is the list's order.
        string[] rows = Engine.AllObjects().Where(g => g.activeInHierarchy && g.name == "_txtLanguage" && g.transform.parent.name == "preSettingLanguage(Clone)")
            .Select(g => g.GetComponent<Text>().text).ToArray();
        Assert.Equal(new[] { "English", "简体中文" }, rows);
        Player.Stop();
    }
}
