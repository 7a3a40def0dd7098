// Jobs "Vehicles on the lots": shop, boxes, merging, the track, recycling, level-ups, research; through the Player.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the Player from the constructor on a fresh save folder. The folder is kept so
/// that FreeBoxesDrop can restart the Player on the same save.
/// </summary>
public class JobsLotsTests : PlayerRun
{
    const string SHOP = "UI(Activity)/_containerUI/UI_TanGeChe_Main(Clone)";
    const string BUY = SHOP + "/_containerUI/_objScrollView/_viewPort/_goCounterList/preVehicleCounter(Clone)/btnBuy";
    const string MSG = "UI(Activity)/_containerUI/MsgBox/_containerUI/OnlyOk/_txtMsgOnlyOk";

    /// <summary>
    /// The folder Start returned; only FreeBoxesDrop reuses it, to restart the Player on the same
    /// save.
    /// </summary>
    readonly string m_Folder;

    public JobsLotsTests()
    {
        m_Folder = Start();
    }

    /// <summary>
    /// Returns null when no vehicle object sits on the lot, so Assert.Null(PlaneOn(n)) checks for
    /// an empty lot.
    /// </summary>
    static Plane PlaneOn(int lot)
    {
        GameObject go = Player.Find("ParkingLot/Lot" + lot + "/prePlane(Clone)");
        return go == null ? null : go.GetComponent<Plane>();
    }

    // Buys n vehicles of the first level in the shop, closes it and lets the boxes open.
    static void Buy(int n)
    {
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe");
        for (int i = 0; i < n; i++)
        {
            Do("tap " + BUY);
        }
        // The wait after closing lets every bought box open by itself, so callers can drag idle
        // vehicles. One box alone needs about 8 s from its buy (BoxOpensByItself).
        Do("tap " + SHOP + "/_containerUI/btnClose", "wait 7");
    }

    // Taps the named button inside the n-th row of type T of the open shop.
    static void TapRow<T>(int n, string button) where T : Component
    {
        // Rows are indexed in hierarchy order, and only active ones count. Index n throws past the
        // last row, and First throws when the row has no button of that name.
        Engine.Tap(Player.Find(SHOP).GetComponentsInChildren<T>()[n].GetComponentsInChildren<Button>().First(b => b.name == button).gameObject);
    }

    // Four level-1 vehicles merged into one of level 3 (track level 3, on Lot3), sent round the track to earn coins
    // (or not); then the shop opens.
    static void ReachLevel3(bool earn = true)
    {
        Buy(4);
        // Lot0 onto Lot1 and Lot2 onto Lot3 make two level-2 vehicles. Lot1 onto Lot3 then makes
        // the level-3 one on Lot3. Each wait lets a merge finish before the next drag.
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2", "drag ParkingLot/Lot2 ParkingLot/Lot3", "wait 2", "drag ParkingLot/Lot1 ParkingLot/Lot3", "wait 2");
        if (earn)
        {
            // Without these laps a run ends with 4 coins (ResearchRefusedWhenCoinsAreShort), short
            // of the 60 a research costs.
            Do("drag ParkingLot/Lot3 StartBelt", "wait 40");
        }
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe");
    }

    // Job 5: the shop sells with planet coins at a rising price; with every lot taken it refuses with a message.
    [Fact]
    public void ShopBuysWithCoinsUntilTheLotsAreFull()
    {
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "tap " + BUY);
        // A new player's 50 coins less the first price of 10 leave 40; the next price shows 11.
        Assert.Equal("40", Text(COINS));
        Assert.Equal("11", Text(SHOP + "/_containerUI/_objScrollView/_viewPort/_goCounterList/preVehicleCounter(Clone)/btnBuy/_containerPrice/_txtPrice"));
        Assert.Equal(Main.ePlaneStatus.treasure_box, PlaneOn(0).GetPlaneStatus());
        Do("tap " + BUY, "tap " + BUY, "tap " + BUY, "tap " + BUY);
        // 40 − 11 − 12 − 13 = 4: three more buys fill Lot1 to Lot3, and the fourth tap finds all
        // four lots taken.
        Assert.Equal("4", Text(COINS));
        Assert.Equal("No free parking lot", Text(MSG));
    }

    // Job 5: coins short: refused with a message, nothing bought.
    [Fact]
    public void ShopRefusesWhenCoinsAreShort()
    {
        Buy(4);
        // Buy(4) leaves 4 coins. Recycling frees Lot0 without refund, so the refusal is for coins
        // and not for lots.
        Do("drag ParkingLot/Lot0 RecycleBox", "tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "tap " + BUY);
        Assert.Equal("4", Text(COINS));
        Assert.Equal("Not enough coins", Text(MSG));
        Assert.Null(PlaneOn(0));
    }

    // Job 9: the recommended buy places a vehicle on a lot for its coins.
    [Fact]
    public void RecommendedBuyPlacesAVehicle()
    {
        Do("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "wait 1");
        Assert.Equal("40", Text(COINS));
        Assert.Equal(Main.ePlaneStatus.idle, PlaneOn(0).GetPlaneStatus());
        Assert.Equal("11", Text("UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy/_objGroupPrice/_txtPrice"));
    }

    // Job 9: on a level-3 track the recommended row sells for cash, but the quick buy charges coins: with cash 1
    // it buys for the shown coin price, and with too few coins it is refused for coins.
    [Fact]
    public void RecommendedBuyOfACashRowPaysCoins()
    {
        // Track level 3 makes the recommended row a cash row; 1 cash is too little to pay for it
        // in cash.
        MapManager.GetInstance().GetCurDistrict().UpdateTrackLevel(3, false);
        AccountSystem.GetInstance().SetGreenCash(1, Def.eUseCashType.none);
        // The wait lets the button refresh with the new level and cash.
        Do("wait 1.5");
        // 39 is one coin short of the 40 the level-2 quick buy takes (100 → 60 below).
        AccountSystem.GetInstance().SetCoin(1, 39);
        UnityEngine.Object.FindObjectOfType<UICPosButtonsContainer>().OnClickButton_RecommendBuy();    // a tap before the button's next 1-s check
        Assert.Equal("Not enough coins", Text(MSG));
        Assert.Null(PlaneOn(0));
        AccountSystem.GetInstance().SetCoin(1, 100);
        // The wait lets the button's check see the 100 coins before the tap.
        Do("wait 1.5", "tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "wait 1");
        Assert.Equal(2, PlaneOn(0).GetLevel());
        Assert.Equal("60", Text(COINS));
        // Cash is untouched: the quick buy charged coins only.
        Assert.Equal("1", Text(CASH));
    }

    // Job 10: a bought box opens when tapped, long before it would open by itself.
    [Fact]
    public void TappedBoxOpens()
    {
        // 1.5 s is well short of the self-opening time, so the box is still closed when tapped.
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "tap " + BUY, "wait 1.5");
        Assert.Equal(Main.ePlaneStatus.treasure_box, PlaneOn(0).GetPlaneStatus());
        Do("tap ParkingLot/Lot0", "wait 1");
        Assert.Equal(Main.ePlaneStatus.idle, PlaneOn(0).GetPlaneStatus());
    }

    // Job 10: a box left alone opens by itself.
    [Fact]
    public void BoxOpensByItself()
    {
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "tap " + BUY, "wait 8");
        Assert.Equal(Main.ePlaneStatus.idle, PlaneOn(0).GetPlaneStatus());
    }

    // Jobs 11 and 15: two level-1 vehicles merge into level 2; the track levels up (new lot, cash bonus, panel closed
    // by a tap once its 3 s on the clock are over, then the new lot's flag).
    [Fact]
    public void MergeLevelsUpTheTrack()
    {
        // Three boxes keep Lot3 empty, so the tap below that closes the level-up panel lands on an
        // empty lot.
        Buy(3);
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 1.5");
        Assert.Null(PlaneOn(0));
        Assert.Equal(2, PlaneOn(1).GetLevel());
        Assert.Equal(2, MapManager.GetInstance().GetCurDistrict().GetLevel());
        Assert.NotNull(Player.Find("ParkingLot/Lot4"));
        // Cash starts at 0 here, so 5 is the level-up bonus shown as "+5" below.
        Assert.Equal("5", Text(CASH));
        Assert.Equal("+5", Text("UI(Activity)/_containerUI/UI_NewLevel(Clone)/_containerUI/Gains/Cash/_txtNum"));
        // A real sleep and not a Player wait, because the panel's 3 s run on the machine's clock.
        System.Threading.Thread.Sleep(3000);
        Do("wait 1.1", "tap ParkingLot/Lot3");
        Assert.False(Player.Find("UI(Activity)/_containerUI/UI_NewLevel(Clone)/_containerUI").activeSelf);
        Assert.NotNull(Player.Find("ParkingLot/Lot4").GetComponentInChildren<LotFlag>());
    }

    // Job 11: a vehicle moves to an empty lot, and two of different levels swap.
    [Fact]
    public void MoveAndSwap()
    {
        Buy(3);
        // The first merge leaves a level-2 vehicle on Lot1. Lot2 onto the empty Lot0 is a plain
        // move.
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 1.5", "drag ParkingLot/Lot2 ParkingLot/Lot0", "wait 1.5");
        Assert.Null(PlaneOn(2));
        Assert.Equal(1, PlaneOn(0).GetLevel());
        // Level 1 dropped on level 2 swaps the two instead of merging.
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 1.5");
        Assert.Equal(2, PlaneOn(0).GetLevel());
        Assert.Equal(1, PlaneOn(1).GetLevel());
    }

    // Job 12: a vehicle sent onto the track earns coins each lap; tapping its lot calls it back.
    [Fact]
    public void VehicleOnTheTrackEarnsAndComesBack()
    {
        Buy(1);
        Do("drag ParkingLot/Lot0 StartBelt", "wait 1");
        Assert.Equal(Main.ePlaneStatus.running_on_airline, Player.Find("RunningPlanes/prePlane(Clone)").GetComponent<Plane>().GetPlaneStatus());
        Assert.Equal("1/2", Player.Find("StartBelt/RunningNum").GetComponent<TextMesh>().text);
        Do("wait 10");
        Assert.True(int.Parse(Text(COINS)) > 40);
        Do("wait 2"); // a lap takes the vehicle's speed, 4 s: laps end at 2, 6 and 10 s, none by 13 s
        // The three laps paid 6 coins on top of 40.
        Assert.Equal("46", Text(COINS));
        Do("tap ParkingLot/Lot0", "wait 2");
        Assert.Equal(Main.ePlaneStatus.idle, PlaneOn(0).GetPlaneStatus());
        Assert.Equal("0/2", Player.Find("StartBelt/RunningNum").GetComponent<TextMesh>().text);
    }

    // Job 12: the track takes only its capacity; one more is refused with a message.
    [Fact]
    public void FullTrackRefuses()
    {
        Buy(3);
        // The track holds 2 ("x/2"); the third drag is refused, and that vehicle stays idle on
        // Lot2.
        Do("drag ParkingLot/Lot0 StartBelt", "drag ParkingLot/Lot1 StartBelt", "drag ParkingLot/Lot2 StartBelt", "wait 1");
        Assert.Equal("2/2", Player.Find("StartBelt/RunningNum").GetComponent<TextMesh>().text);
        Assert.Equal(Main.ePlaneStatus.idle, PlaneOn(2).GetPlaneStatus());
        Assert.Equal("The track is full", Text(MSG));
    }

    // Job 13: a vehicle dropped on the recycle box is gone, without refund.
    [Fact]
    public void RecycleRemovesAVehicle()
    {
        Buy(1);
        Do("drag ParkingLot/Lot0 RecycleBox", "wait 1");
        Assert.Null(PlaneOn(0));
        Assert.Empty(MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles());
        Assert.Equal("40", Text(COINS));
    }

    // Job 14: once the first guide is over (it holds the drops back), free boxes drop on their own onto free lots.
    [Fact]
    public void FreeBoxesDrop()
    {
        // A guide count of -1 marks the first guide over. The Player is then stopped, the engine
        // reset and the same save folder restarted, so the drops are checked from a fresh start
        // with the guide over.
        Models.GetInstance().GetUserInfo().GetGuide().SetGuideCount((int)UnityEngine.Object.FindObjectOfType<UIGuideFirstIn>().m_eGuidId, -1);
        Player.Stop();
        Engine.Reset();
        Player.Start(m_Folder);
        // Opening and closing the shop buys nothing, so the 50 coins checked below are untouched.
        // 12 s gives a free box time to drop.
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "tap " + SHOP + "/_containerUI/btnClose", "wait 12");
        Assert.Equal(Main.ePlaneStatus.treasure_box, PlaneOn(0).GetPlaneStatus());
        Assert.Equal("50", Text(COINS));
    }

    // Job 6: the two highest vehicles sell for cash.
    [Fact]
    public void ShopSellsTheHighestForCash()
    {
        Buy(2);
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2", "tap UI_LOW(Activity)/CPos/btnOpenTanGeChe");
        // Row 1 is the level-2 row, sold for cash: 5 cash from the level-up less 2 leaves 3.
        TapRow<UIVehicleCounter>(1, "btnBuy");
        Assert.Equal("3", Text(CASH));
        Assert.Equal(2, PlaneOn(0).GetLevel());
    }

    // Job 6: cash short: refused with a message, nothing bought.
    [Fact]
    public void CashBuyRefusedWhenCashIsShort()
    {
        Buy(2);
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2", "tap UI_LOW(Activity)/CPos/btnOpenTanGeChe");
        TapRow<UIVehicleCounter>(1, "btnBuy");
        TapRow<UIVehicleCounter>(1, "btnBuy");
        // 5 − 2 − 2 = 1; the third buy is refused. The two bought vehicles took Lot0 and Lot2, so
        // Lot3 stays empty.
        TapRow<UIVehicleCounter>(1, "btnBuy");
        Assert.Equal("1", Text(CASH));
        Assert.Equal("Not enough cash", Text(MSG));
        Assert.Null(PlaneOn(3));
    }

    // Job 7: buying the highest coin vehicle (level 1: level 2 sells for cash, 3 waits for research) offers a free
    // level-up; paying cash lifts the new vehicle a level, once: the offer's buttons are gone and a further tap
    // changes nothing.
    [Fact]
    public void RandomLevelUpWithCash()
    {
        ReachLevel3();
        // Row 0 is the level-1 coin row.
        TapRow<UIVehicleCounter>(0, "btnBuy");
        string useCash = "tap UI(Activity)/_containerUI/UI_RandomLevelUp_Main(Clone)/_containerUI/_groupButtons/btnUseCash";
        // The second tap comes after the offer's buttons are gone and must change nothing.
        Do(useCash, "wait 2", useCash, "wait 2");
        Assert.Equal(2, PlaneOn(0).GetLevel());
        // 15 cash after ReachLevel3 (see RandomLevelUpWithAnAd) less 5 for the level-up gives 10.
        Assert.Equal("10", Text(CASH));
    }

    // Job 16: an energy-lock research row: the box asks first (and stays when a message before it ends its move;
    // Cancel starts nothing), begun for coins, shortened by an ad, finished with cash, completed.
    [Fact]
    public void ResearchBeginsSpeedsUpAndCompletes()
    {
        ReachLevel3();
        EnergyLockInfo info = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetEnergyLockInfos()[2];
        Assert.Equal(EnergyLockStatus.can_operate, info.GetStaus());
        // A message box shown first must end before the confirm box, and the YesNo box has to stay
        // up after it.
        NotificationCenter.s_Instance.ShowMsgBox(Configures.GetInfo(10012), NotificationCenter.eCallBackEventType.none, 1.0f);
        TapRow<ResearchCounter>(0, "btnBeginUnlocking");
        Do("wait 2");
        Assert.True(Player.Find("UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo").activeInHierarchy);
        Assert.Equal("Start the research?", Text("UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/_txtMsgYesNo"));
        int coins = int.Parse(Text(COINS));
        Do("tap UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/btnNo");
        Assert.Equal(EnergyLockStatus.can_operate, info.GetStaus());
        Assert.Equal(coins, int.Parse(Text(COINS)));
        TapRow<ResearchCounter>(0, "btnBeginUnlocking");
        Do("tap UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/btnYes");
        Assert.Equal(EnergyLockStatus.unlocking, info.GetStaus());
        // The research costs 60 coins.
        Assert.Equal(coins - 60, int.Parse(Text(COINS)));
        DateTime end = info.GetUnlockEndTime();
        TapRow<ResearchCounter>(0, "btnWatchAds");
        Do("wait 1");
        // The ad takes 5 s off the end time.
        Assert.Equal(end.AddSeconds(-5), info.GetUnlockEndTime());
        TapRow<ResearchCounter>(0, "btnUseCash");
        Assert.Equal(EnergyLockStatus.can_complete, info.GetStaus());
        TapRow<ResearchCounter>(0, "btnFinallyCompleted");
        Assert.Equal(EnergyLockStatus.completed, info.GetStaus());
        // 15 cash after ReachLevel3 less 1 for finishing with cash gives 14.
        Assert.Equal("14", Text(CASH));
    }

    // Job 8: on a level-2 track a vehicle turns free for an ad 10 s (clock) after the start; the ad drops it and its
    // panel shows.
    [Fact]
    public void FreeVehicleForAnAd()
    {
        Buy(2);
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2");
        // A real sleep, because the 10 s before the free offer run on the machine's clock.
        System.Threading.Thread.Sleep(10000);
        Do("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe");
        int level = TanGeChe.GetInstance().GetFreeAutoLevel();
        // Rows start at level 1, so level n is row n − 1.
        TapRow<UIVehicleCounter>(level - 1, "btnBuy");
        Do("wait 1");
        Assert.True(Player.Find("UI(Activity)/_containerUI/UI_GetFreeAuto_Main(Clone)/_containerUI").activeInHierarchy);
        Do("tap UI(Activity)/_containerUI/UI_GetFreeAuto_Main(Clone)/_containerUI/btnClose", "wait 2");
        Assert.False(Player.Find("UI(Activity)/_containerUI/UI_GetFreeAuto_Main(Clone)/_containerUI").activeInHierarchy);
        Assert.Equal(level, PlaneOn(0).GetLevel());
        // 50 − 10 − 11 = 29: the free vehicle took no coins.
        Assert.Equal("29", Text(COINS));
    }

    // Job 7: the offer taken by watching an ad lifts the vehicle for no cash.
    [Fact]
    public void RandomLevelUpWithAnAd()
    {
        ReachLevel3();
        TapRow<UIVehicleCounter>(0, "btnBuy");
        Do("tap UI(Activity)/_containerUI/UI_RandomLevelUp_Main(Clone)/_containerUI/_groupButtons/btnWatchAds", "wait 2");
        Assert.Equal(2, PlaneOn(0).GetLevel());
        Assert.Equal("15", Text(CASH));
    }

    // Job 7: the offer closed leaves the vehicle as bought and closes the shop too.
    [Fact]
    public void RandomLevelUpClosed()
    {
        ReachLevel3();
        TapRow<UIVehicleCounter>(0, "btnBuy");
        Do("tap UI(Activity)/_containerUI/UI_RandomLevelUp_Main(Clone)/_containerUI/btnClose", "wait 2");
        Assert.Equal(1, PlaneOn(0).GetLevel());
        Assert.False(Player.Find(SHOP + "/_containerUI").activeInHierarchy);
        Assert.False(Player.Find("UI(Activity)/_containerUI/UI_RandomLevelUp_Main(Clone)").activeSelf);
    }

    // Job 16: a research begun with too few coins is refused with a message; the row stays as it was.
    [Fact]
    public void ResearchRefusedWhenCoinsAreShort()
    {
        // Without the laps only 4 coins remain, short of the 60 the research costs.
        ReachLevel3(false);
        TapRow<ResearchCounter>(0, "btnBeginUnlocking");
        Do("tap UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/btnYes");
        Assert.Equal(EnergyLockStatus.can_operate, MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetEnergyLockInfos()[2].GetStaus());
        Assert.Equal("4", Text(COINS));
        Assert.Equal("Not enough coins", Text(MSG));
    }

    // Job 11: two level-3 vehicles do not merge while the energy lock above them is not researched; a box says so,
    // and its button opens the shop.
    [Fact]
    public void MergeBlockedByEnergyLock()
    {
        ReachLevel3();
        Do("tap ParkingLot/Lot3", "wait 2");
        for (int i = 0; i < 4; i++)
        {
            TapRow<UIVehicleCounter>(0, "btnBuy");
        }
        Do("tap " + SHOP + "/_containerUI/btnClose", "wait 7");
        // With Lot3 taken, the boxes fill Lot0, Lot1, Lot2 and Lot4. The merges build the second
        // level-3 vehicle on Lot4.
        Do("drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2", "drag ParkingLot/Lot2 ParkingLot/Lot4", "wait 2", "drag ParkingLot/Lot1 ParkingLot/Lot4", "wait 2");
        Do("drag ParkingLot/Lot4 ParkingLot/Lot3", "wait 2");
        Assert.Equal(3, PlaneOn(3).GetLevel());
        Assert.Equal(3, PlaneOn(4).GetLevel());
        Assert.Equal("Research this energy lock before merging", Text("UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/Common/_txtDesc"));
        Do("tap UI(Activity)/_containerUI/UI_Common_Confirm(Clone)/_containerUI/Common/btnConfirm");
        Assert.True(Player.Find(SHOP + "/_containerUI").activeInHierarchy);
    }
}
