// The start: the Player's own scenes and commands in a fresh save folder, read through the game's Text.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : IDisposable
{
    const string COINS = "UI_LOW(Activity)/Dps/_txtCurTotalCoin";
    const string CASH = "UI(Activity)/Top/Cash/Text";

    // A run ends as the app does: the SDK's static events forget the game's handlers (other tests use them).
    public void Dispose()
    {
        Engine.Reset();
        foreach (Type t in new[] { typeof(BELNERENIronSourceManager), typeof(IronSourceEvents) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                f.SetValue(null, null);
            }
        }
    }

    static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    }

    static string Text(string path)
    {
        return Player.Find(path).GetComponent<Text>().text;
    }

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
        Player.Stop();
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
        Player.Stop();
    }
}
