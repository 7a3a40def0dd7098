// The start: the Player's own scenes and commands in a fresh save folder, read through the game's Text.
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class PlayerTests : PlayerRun
{
    // A new player starts on the first track with config_default.json's coins and cash, nothing logged as an error.
    [Fact]
    public void NewPlayerStartsOnTheFirstTrack()
    {
        // The count is taken before starting, so only this start's logs are checked.
        int logged = Debug.Logged.Count;
        Player.Start(NewFolder());
        Assert.DoesNotContain(Debug.Logged.Skip(logged), l => l.Key == LogType.Error || l.Key == LogType.Exception);
        Assert.Equal("50", Text(COINS));
        Assert.Equal("0", Text(CASH));
        Assert.Equal("Res/Scene/11", Player.Find("JTDHSceneManager/MainBg").GetComponent<SpriteRenderer>().sprite.name);
    }

    // A bought vehicle is in the autosave (the run is cut off), in the save made on quitting, and in the backup.
    [Fact]
    public void NextRunResumesTheSave()
    {
        string folder = NewFolder();
        Player.Start(folder);
        Player.Command("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy");
        Player.Command("wait 2");
        // A reset without Player.Stop cuts the run off, so only the autosave can carry the vehicle
        // over.
        Engine.Reset();
        Player.Start(folder);
        // 50 coins minus the vehicle's 10 leaves 40.
        Assert.Equal("40", Text(COINS));
        Assert.NotNull(Player.Find("ParkingLot/Lot0/prePlane(Clone)"));
        Player.Stop();
        // Player.Stop saved again, so with the main file deleted, the 40 comes from the backup.
        File.Delete(Path.Combine(folder, "mt.d0"));
        Player.Start(folder);
        Assert.Equal("40", Text(COINS));
    }

    // Back an hour later with a vehicle on the track: the offline panel shows at the start, after the panels it
    // closes have run their Start (the exit panel stays, so Escape shows it over the offline panel and after):
    // the big map and the adventure cards open clean; the exit panel hides by itself, a quick second Escape quits.
    [Fact]
    public void AResumedGameWithOfflineEarningsOpensItsPanels()
    {
        string folder = Start();
        Do("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "drag ParkingLot/Lot0 StartBelt");
        Player.Stop();
        string save = Path.Combine(folder, "mt.d0");
        JsonData data = MTUtils.LoadJsonFromFile(save, true);
        // 3600 seconds back makes the track's last online time one hour earlier.
        data["planets"][0]["tracks"][0]["lastOnline"] = (long)data["planets"][0]["tracks"][0]["lastOnline"] - 3600;
        MTUtils.SaveJsonToFile(data, save, true);
        Player.Start(folder);
        // Counted after start, so only the steps below are checked for exceptions.
        int logged = Debug.Logged.Count;
        Assert.True(UIManager.GetInstance().GetUI(UIManager.eUIId.offline_profit).IsVisible());
        // Held once, so its active state can be read again after the panels change.
        GameObject exitTitle = Player.Find("UI(Activity)/_containerUI/UI_ExitGame(Clone)/_containerUI/_txtExitTitle");
        Do("key Escape");
        Assert.True(exitTitle.activeInHierarchy);
        Do("wait 3", "tap UI(Activity)/_containerUI/UI_OfflineProfit_Main(Clone)/_containerUI/btnCollect", "wait 2");
        Do("tap UI(Activity)/Bottom/_containerUI/btnBigMap", "wait 1", "tap UI(Activity)/_containerUI/UI_BigMap_Main(Clone)/_containerUI/btnAdventure");
        string cards = "UI(Activity)/_containerUI/UI_Adventure_Main(Clone)/_containerUI/List/Card0/";
        Assert.True(Player.Find(cards + "btnBegin").activeInHierarchy);
        Do("key Escape");
        Assert.Equal("Exit the game?", exitTitle.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(exitTitle.activeInHierarchy);
        // Five seconds lets the exit panel hide by itself.
        Do("wait 5");
        Assert.False(exitTitle.activeInHierarchy);
        // The first Escape shows the panel again; the second, right after it, quits.
        Do("key Escape");
        Assert.False(Player.Command("key Escape"));
        Assert.DoesNotContain(Debug.Logged.Skip(logged), l => l.Key == LogType.Exception);
    }
}
