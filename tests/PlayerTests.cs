// The start: the Player's own scenes and commands in a fresh save folder, read through the game's Text.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : PlayerRun
{
    // A new player starts on the first track with config_default.json's coins and cash, nothing logged as an error.
    [Fact]
    public void NewPlayerStartsOnTheFirstTrack()
    {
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
        Engine.Reset();
        Player.Start(folder);
        Assert.Equal("40", Text(COINS));
        Assert.NotNull(Player.Find("ParkingLot/Lot0/prePlane(Clone)"));
        Player.Stop();
        File.Delete(Path.Combine(folder, "mt.d0"));
        Player.Start(folder);
        Assert.Equal("40", Text(COINS));
    }
}
