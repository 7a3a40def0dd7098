// Map, planets, prestige: the big map, unlocking and entering tracks and planets, the loading bar,
// offline profit collected in bulk, ad boosts and prestige, through the Player.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls Start itself. Coins are currency 1 (Earth coins) and read formatted with group
/// separators.
/// </summary>
public class JobsMapTests : PlayerRun
{
    const string MAP = "UI(Activity)/_containerUI/UI_BigMap_Main(Clone)/_containerUI/";
    const string CONFIRM = "UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/UnlockPlanet/btnUnlock";
    const string TOAST = "UI(Activity)/_containerUI/MsgBox/_containerUI/OnlyOk/_txtMsgOnlyOk";
    const string LOADING = "UILoading/_containerUI/_imgProgressBar";
    const string PRESTIGE = "UI(Activity)/_containerUI/UI_Prestige(Clone)/_containerUI/";

    static District Track(int id)
    {
        return MapManager.GetInstance().GetTrackById(id);
    }

    // Track 12 is paid for on the map (confirm box) with the loading bar, then planet 2 in Earth coins.
    [Fact]
    public void UnlockTheNextTrackThenTheNextPlanet()
    {
        Start();
        // 2500 − 300 for track 12 = 2200, then − 2000 for planet 2 = 200.
        AccountSystem.GetInstance().SetCoin(1, 2500);
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Player.Command("wait 1");
        Tap(MAP + "PageView/Planets/Planet1/Tracks/Track12/_containerMainContent/_groupLock/_btnLock");
        Assert.Equal("300", Text("UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/UnlockPlanet/_txtCoinCost"));
        // The Admin group of the shared confirm box stays hidden when it is used for a track.
        Assert.False(Player.Find("UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/Admin").activeInHierarchy);
        Tap(CONFIRM);
        Assert.True(Player.Find(LOADING).activeInHierarchy);
        Player.Command("wait 2");
        Assert.False(Player.Find(LOADING).activeInHierarchy);
        Assert.Equal("2,200", Text(COINS));
        Assert.Equal(12, MapManager.GetInstance().GetCurDistrict().GetId());
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Tap(MAP + "btnToRight");
        Tap(MAP + "PageView/Planets/Planet2/btnClickMe");
        // The short wait lets the confirm box fill in its cost.
        Player.Command("wait 0.1");
        Assert.Equal("2,000", Text("UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/UnlockPlanet/_txtCoinCost"));
        Tap(CONFIRM);
        Player.Command("wait 2");
        Assert.Equal("Res/Scene/21", Player.Find("JTDHSceneManager/MainBg").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(200, AccountSystem.GetInstance().GetCoin(1));
    }

    // With 50 coins track 12 is refused after the confirm box; planet 2 is refused before it, Earth's tracks not all open.
    [Fact]
    public void UnlockRefusedWhenCoinsShortOrTracksLeft()
    {
        Start();
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        // Tapping the track itself, not only its lock, opens the same confirm box.
        Tap(MAP + "PageView/Planets/Planet1/Tracks/Track12");
        Tap(CONFIRM);
        Assert.Equal("Not enough Earth coin", Text(TOAST));
        Assert.Equal(11, MapManager.GetInstance().GetCurDistrict().GetId());
        Assert.Equal("50", Text(COINS));
        Player.Command("wait 2");
        Tap(MAP + "PageView/Planets/Planet2/btnClickMe");
        Assert.Equal("Unlock every track of Earth first", Text(TOAST));
        Assert.False(Player.Find(CONFIRM).activeInHierarchy);
    }

    // The map pages to the Moon and back; the unlocked track 12 is entered through its Enter button.
    [Fact]
    public void BigMapSwitchesPlanetsAndEntersAnotherTrack()
    {
        // Counted before Start, so only exceptions logged during this test fail it.
        int logged = Debug.Logged.Count;
        Start();
        Track(12).DoUnlock();
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Player.Command("wait 1");
        // Track 31 is still locked, so its Enter button is hidden.
        Assert.False(Player.Find(MAP + "PageView/Planets/Planet3/Tracks/Track31/btnEnter").activeInHierarchy);
        Tap(MAP + "btnToRight");
        Player.Command("wait 1");
        Assert.Equal("Moon", Text(MAP + "_txtPlanetName"));
        Tap(MAP + "btnToLeft");
        Player.Command("wait 1");
        Assert.Equal("Earth", Text(MAP + "_txtPlanetName"));
        Tap(MAP + "PageView/Planets/Planet1/Tracks/Track12");
        Tap(MAP + "PageView/Planets/Planet1/Tracks/Track12/btnEnter");
        Assert.True(Player.Find(LOADING).activeInHierarchy);
        Player.Command("wait 2");
        Assert.Equal("Res/Scene/12", Player.Find("JTDHSceneManager/MainBg").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Player.Find(MAP + "PageView").activeInHierarchy);
        Assert.DoesNotContain(Debug.Logged.Skip(logged), l => l.Key == LogType.Exception);
    }

    // Bulk collect needs two open tracks; a vehicle earns on track 11 while the player is on 12, an hour later the map's bulk collect (ad) pays it.
    [Fact]
    public void BulkCollectAPlanetsOfflineProfit()
    {
        Start();
        Tap("UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy");
        Player.Command("wait 1");
        Player.Command("drag ParkingLot/Lot0 StartBelt");
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Tap(MAP + "btnBatCollect");
        Assert.False(Player.Find(MAP + "BatCollect").activeInHierarchy);
        Assert.Equal("Unlock two tracks first", Text(TOAST));
        Tap(MAP + "btnClose");
        Track(12).DoUnlock();
        MapManager.GetInstance().EnterDistrict(1, 12);
        // Moving track 11's last calculation an hour back gives it an hour of offline gain to
        // collect.
        Track(11).SetLastCalculateTime(DateTime.Now.AddHours(-1));
        Player.Command("wait 1.5");
        double gain = Track(11).GetCurGainToCollect();
        Assert.True(gain > 0);
        double coins = AccountSystem.GetInstance().GetCoin(1);
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Tap(MAP + "btnBatCollect");
        Player.Command("wait 1");
        Assert.True(Track(11).GetCurGainToCollect() < 1);
        // >= because the running vehicle may pay more between the reads.
        Assert.True(AccountSystem.GetInstance().GetCoin(1) >= coins + gain);
        // The panel's total must match the coins actually gained, in the game's money format.
        Assert.Equal(Text(MAP + "BatCollect/_txtTotalGain"), GalsaRelMath.GetFormatMoney(AccountSystem.GetInstance().GetCoin(1) - coins, true));
    }

    // The ad panel boosts the current track; the map's bulk boost is refused until all Earth's tracks are open, then boosts both.
    [Fact]
    public void AdsBoostTheTrackThenThePlanet()
    {
        Start();
        Tap("UI(Activity)/Bottom/_containerUI/btnAds");
        Tap("UI(Activity)/_containerUI/UI_Ads_Main(Clone)/_containerUI/btnWatchAds");
        Player.Command("wait 1");
        Assert.True(Track(11).GetAdsLeftTime() > 0);
        Tap("UI(Activity)/_containerUI/UI_Ads_Main(Clone)/_containerUI/btnClose");
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Tap(MAP + "btnBulkAds");
        Assert.Equal("Unlock every track of Earth first", Text(TOAST));
        Player.Command("wait 1");
        Assert.Equal(0, Track(12).GetAdsLeftTime());
        Track(12).DoUnlock();
        Tap(MAP + "btnBulkAds");
        Player.Command("wait 1");
        Assert.True(Track(12).GetAdsLeftTime() > 0);
    }

    // Prestige of the current track from the top button, then again from the map's track list; then it is at its max.
    [Fact]
    public void PrestigeATrackTwice()
    {
        Start();
        // 1000 − 10 for the vehicle − 200 for the prestige = 790; the second prestige costs 600,
        // leaving 190.
        AccountSystem.GetInstance().SetCoin(1, 1000);
        Tap("UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy");
        Player.Command("wait 1");
        Tap("UI(Activity)/Top/_containerUI/btnPrestige");
        Assert.Equal("200", Text(PRESTIGE + "_groupNotMaxLevel/_txtCost"));
        Tap(PRESTIGE + "_groupNotMaxLevel/btnDoPrestige");
        Player.Command("wait 1");
        Assert.Equal(1, Track(11).GetPrestigeTimes());
        Assert.Equal(790, AccountSystem.GetInstance().GetCoin(1));
        // Prestige clears the track's lots.
        Assert.Null(Player.Find("ParkingLot/Lot0/prePlane(Clone)"));
        Tap("UI(Activity)/Bottom/_containerUI/btnBigMap");
        Tap(MAP + "btnTrackManage");
        Tap("UI(Activity)/_containerUI/UI_TrackManage_Main(Clone)/_containerUI/_objGroupScrollView/_viewPort/_objContent/preZengShouCounter(Clone)/btnRebuild");
        Assert.Equal("600", Text(PRESTIGE + "_groupNotMaxLevel/_txtCost"));
        Tap(PRESTIGE + "_groupNotMaxLevel/btnDoPrestige");
        Player.Command("wait 1");
        Assert.Equal(2, Track(11).GetPrestigeTimes());
        Assert.Equal(190, AccountSystem.GetInstance().GetCoin(1));
        Tap("UI(Activity)/Top/_containerUI/btnPrestige");
        Assert.True(Player.Find(PRESTIGE + "_groupMaxLevel/btnOK").activeInHierarchy);
        Assert.False(Player.Find(PRESTIGE + "_groupNotMaxLevel").activeInHierarchy);
    }

    // A new player's 50 coins are short of the 200 the prestige costs: the button is off, the track stays.
    [Fact]
    public void PrestigeRefusedWhenCoinsShort()
    {
        Start();
        Tap("UI(Activity)/Top/_containerUI/btnPrestige");
        Assert.Equal("200", Text(PRESTIGE + "_groupNotMaxLevel/_txtCost"));
        Tap(PRESTIGE + "_groupNotMaxLevel/btnDoPrestige");
        Assert.Equal(0, Track(11).GetPrestigeTimes());
        Assert.Equal("50", Text(COINS));
    }
}
