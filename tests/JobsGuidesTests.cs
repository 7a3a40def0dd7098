// Jobs "Guides and debug": the fresh-player guides (first-in, free vehicle), trigger tips and feature unlock,
// the cheat panel; through the Player from a new player's start.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobsGuidesTests : PlayerRun
{
    const string TAP_DIALOG = "tap UI(Activity)/_containerUI/UI_Dialog_Main(Clone)/_containerUI/btnTapMe";
    const string DIALOG_TEXT = "UI(Activity)/_containerUI/UI_Dialog_Main(Clone)/_containerUI/_groupDialog/_basescaleDialog/_txtDialogContent";

    /// <summary>
    /// The recommend button is tapped twice, with a wait between the taps.
    /// </summary>
    static readonly string[] FIRST_IN_BUY = { "tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "wait 1", "tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "wait 2" };
    static readonly string[] FIRST_IN_MERGE = { TAP_DIALOG, "wait 1", "drag ParkingLot/Lot1 ParkingLot/Lot0", CELEBRATE, "wait 2", TAP_DIALOG, "wait 1", "drag ParkingLot/Lot0 StartBelt", "wait 8" };
    static readonly string[] FIRST_IN_RECALL = { TAP_DIALOG, "wait 1", "tap ParkingLot/Lot0", "wait 3", "drag ParkingLot/Lot3 ParkingLot/Lot0", CELEBRATE, "wait 2", "drag ParkingLot/Lot0 StartBelt", "wait 2", TAP_DIALOG, "wait 2" };

    // A new player who has played the first-in guide through.
    static void StartAfterFirstIn()
    {
        Player.Start(NewFolder());
        Run(FIRST_IN_BUY);
        Run(FIRST_IN_MERGE);
        Run(FIRST_IN_RECALL);
    }

    /// <summary>
    /// Reads the saved step of a guide; it is UIGuideBase.END_VALUE once the guide is done.
    /// </summary>
    static int GuideStep(Def.eGuideId id) { return Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)id); }

    /// <summary>
    /// Assumes one UIFreshGuideMain is in the scene; with none, the call throws.
    /// </summary>
    static bool FingerShown() { return UnityEngine.Object.FindObjectOfType<UIFreshGuideMain>()._Finger.gameObject.activeInHierarchy; }

    const string CELEBRATE = "celebrate";

    // Runs commands; CELEBRATE leaves the level-up panel as a player does (it takes a tap only after 3 s
    // of the phone's clock, Main.GetSystemTime: the test waits in real time and taps), then lets a
    // feature unlock fly.
    static void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            if (c != CELEBRATE)
            {
                Player.Command(c);
                continue;
            }
            UIBase panel = UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_new_level);
            // The panel gets a frame to open before the loop starts tapping.
            Player.Command("wait 1");
            // The loop makes at most 100 tries 100 ms apart, which is about 10 s of real time for
            // the panel's 3 s tap delay to pass.
            for (int i = 0; i < 100 && panel.IsVisible(); i++)
            {
                System.Threading.Thread.Sleep(100);
                Player.Command("tap RecycleBox");
            }
            // The loop waits at most 20 × 0.5 s = 10 s of game time for the unlock panel to leave.
            for (int i = 0; i < 20 && UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_main).IsVisible(); i++)
            {
                Player.Command("wait 0.5");
            }
        }
    }

    // A new player is led through buying, merging, the track, a box and the recall, with the finger and
    // the dialogs, until the guide ends (its step saved as done).
    [Fact]
    public void FirstInGuideLeadsANewPlayerToTheEnd()
    {
        Player.Start(NewFolder());
        Player.Command("wait 1");
        Assert.True(FingerShown());
        Run(FIRST_IN_BUY);
        Assert.Equal(Configures.GetInfo(20004), Player.Find(DIALOG_TEXT).GetComponent<Text>().text);
        Run(FIRST_IN_MERGE);
        Assert.Equal((int)UIGuideFirstIn.eFirstInGuideStepId.dialog_merge_level_2_to_3, GuideStep(Def.eGuideId.first_in));
        Run(FIRST_IN_RECALL);
        Assert.Equal(UIGuideBase.END_VALUE, GuideStep(Def.eGuideId.first_in));
        // The vehicle merged through the guide stands in lot 0 at level 3.
        Assert.Equal(3, Main.GetInstance().GetAutoByLotId(0).GetLevel());
        Player.Stop();
    }

    // Next, the free-vehicle guide masks the field and points at the shop, then at its free vehicle: the
    // tap there (taken by the mask) gets the vehicle and ends the guide.
    [Fact]
    public void FreeAutoGuideLeadsToTheFreeVehicle()
    {
        StartAfterFirstIn();
        Player.Command("wait 1");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIGuideFreeAuto>().IsDoing() && FingerShown());
        Run("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "wait 1", "tap UI(Activity)/_containerUI/UI_TanGeChe_Main(Clone)/_containerUI/_objScrollView/_viewPort/_goCounterList/preVehicleCounter(Clone)/btnBuy", "wait 1");
        Assert.Equal(UIGuideBase.END_VALUE, GuideStep(Def.eGuideId.free_auto));
        Assert.True(Player.Find("UI(Activity)/_containerUI/UI_GetFreeAuto_Main(Clone)/_containerUI/_groupUpAuto/_txtUpName").activeInHierarchy);
        Player.Stop();
    }

    const string SHOP_ROW = "UI(Activity)/_containerUI/UI_TanGeChe_Main(Clone)/_containerUI/_objScrollView/_viewPort/_goCounterList/preVehicleCounter(Clone)";

    // Under the free-vehicle guide's mask, Buy on another row (the Sedan's) than the free one is refused:
    // nothing is bought and the guide goes on.
    [Fact]
    public void FreeAutoGuideRefusesATapOnAnotherRow()
    {
        StartAfterFirstIn();
        Run("wait 1", "tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "wait 1");
        // Counted before the refused tap, so the count can be compared with the one after it.
        int vehicles = MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles().Count;
        Run("tap " + SHOP_ROW + "/btnBuy#2", "wait 1");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIGuideFreeAuto>().IsDoing());
        Assert.Equal(vehicles, MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetAutomobiles().Count);
        Player.Stop();
    }

    // At track level 2 the watch-ads guide points at the ads button, then at the panel's watch button: the
    // tap there (a UI tap, no mask) ends the guide, saved as done.
    [Fact]
    public void WatchAdsGuideEndsOnTheWatchTap()
    {
        // The save is edited before the start; track level 2 is what brings on the watch-ads
        // guide.
        Start(save => save["planets"][0]["tracks"][0]["lv"] = 2);
        Run("wait 1", "tap UI(Activity)/Bottom/_containerUI/btnAds", "wait 1");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIGuideWatchMainAds>().IsDoing());
        Run("tap UI(Activity)/_containerUI/UI_Ads_Main(Clone)/_containerUI/btnWatchAds");
        Assert.Equal(UIGuideBase.END_VALUE, GuideStep((Def.eGuideId)801));
        Player.Stop();
    }

    const string BIGMAP = "tap UI(Activity)/Bottom/_containerUI/btnBigMap";

    // The talent button is hidden until track level 2 (viewOpen), then flies in after the level-up; the
    // big-map button's tip arrow (triggerTips) shows once no guide runs, and a tap on it finishes the tip.
    [Fact]
    public void TipArrowAndFeatureUnlock()
    {
        Player.Start(NewFolder());
        Run(BIGMAP, "wait 1", "tap UI(Activity)/_containerUI/UI_BigMap_Main(Clone)/_containerUI/btnClose");
        GameObject talent = Player.Find("UI(Activity)/_containerUI/UI_BigMap_Main(Clone)/_containerUI/btnTalent");
        Assert.False(talent.activeSelf);
        Run(FIRST_IN_BUY);
        Run(FIRST_IN_MERGE);
        Assert.True(talent.activeSelf);
        Run(FIRST_IN_RECALL);
        Run("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "wait 1", "tap UI(Activity)/_containerUI/UI_TanGeChe_Main(Clone)/_containerUI/_objScrollView/_viewPort/_goCounterList/preVehicleCounter(Clone)/btnBuy", "wait 1");
        GameObject arrow = Player.Find("UI(Activity)/Bottom/_containerUI/btnBigMap/Guide/Arrow");
        Assert.True(arrow.activeInHierarchy);
        Player.Command(BIGMAP);
        Assert.False(arrow.activeInHierarchy);
        // The tip's step 1 is counted once, which marks it finished.
        Assert.Equal(1, Models.GetInstance().GetUserInfo().GetTriggerTips().GetStep(1).GetCount());
        Player.Stop();
    }

    // With the coins for a first prestige, the prestige guide points at the top button, then at the panel's
    // prestige button; the tap there ends the guide.
    [Fact]
    public void PrestigeGuideLeadsToTheFirstPrestige()
    {
        Player.Start(NewFolder());
        // The earlier guides are ended first, so the prestige guide can be the one that runs.
        UnityEngine.Object.FindObjectOfType<UIGuideFirstIn>().EndGuide();
        UnityEngine.Object.FindObjectOfType<UIGuideFreeAuto>().EndGuide();
        // Gives the coins that a first prestige asks for.
        AccountSystem.GetInstance().SetCoin(1, 250);
        Player.Command("wait 1");
        Assert.True(UnityEngine.Object.FindObjectOfType<UIGuidePrestige>().IsDoing() && FingerShown());
        Run("tap UI(Activity)/Top/_containerUI/btnPrestige", "wait 1", "tap UI(Activity)/_containerUI/UI_Prestige(Clone)/_containerUI/_groupNotMaxLevel/btnDoPrestige", "wait 1");
        Assert.Equal(UIGuideBase.END_VALUE, GuideStep((Def.eGuideId)501));
        Assert.Equal(1, MapManager.GetInstance().GetTrackById(11).GetPrestigeTimes());
        Player.Stop();
    }

    // When the track's first research can be begun, the energy-begin guide points at the shop, then at the
    // research's begin button; the research begun there (yes in its box) ends the guide.
    [Fact]
    public void EnergyBeginGuideLeadsToTheFirstResearch()
    {
        Start();
        UIGuideEnergyBeginUnlock guide = UnityEngine.Object.FindObjectOfType<UIGuideEnergyBeginUnlock>();
        foreach (UIGuideBase other in UnityEngine.Object.FindObjectsOfType<UIGuideBase>().Where(g => g != guide && !(g is UIGuideEnergyUnlock)))
        {
            other.EndGuide();   // a player who has done the others (the energy-unlock guide leads the next lock)
        }
        // Level 3 and 100 coins make the first research beginnable; CELEBRATE then clears the
        // level-up panels.
        MapManager.GetInstance().GetCurDistrict().UpdateTrackLevel(3, false);
        AccountSystem.GetInstance().SetCoin(1, 100);
        Run(CELEBRATE, "wait 1");
        Assert.True(guide.IsDoing() && FingerShown());
        Run("tap UI_LOW(Activity)/CPos/btnOpenTanGeChe", "wait 1");
        Assert.True(FingerShown());
        string begin = "UI(Activity)/_containerUI/UI_TanGeChe_Main(Clone)/_containerUI/_objScrollView/_viewPort/_goCounterList/preResearchCounter(Clone)/BeforePreUnlock/btnBeginUnlocking";
        Run("tap " + begin, "wait 1", "tap UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/btnYes", "wait 1");
        Assert.Equal(UIGuideBase.END_VALUE, GuideStep((Def.eGuideId)1101));
        // The research's lock (index 2) is now unlocking.
        Assert.Equal(EnergyLockStatus.unlocking, MapManager.GetInstance().GetCurDistrict().GetModelTrackInfo().GetEnergyLockInfos()[2].GetStaus());
    }

    const string CHEAT = "DebugCanvas/DebugPanel/";

    // A double tap shows the debug buttons, which open the cheat panel, as the UI's cheat button does again
    // after a close; its buttons drop a box, add the typed coins, set the typed start arrows and upload the
    // save to the server the host map points at; a typed track level is set (a level past the top is refused).
    [Fact]
    public void CheatPanelActs()
    {
        string uploads = NewFolder();
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Player.Start(NewFolder());
        Run("tap DebugCanvas/btnShowMeTheCheat", "tap DebugCanvas/btnShowMeTheCheat", "tap DebugCanvas/DebugButtons/btnOpenCheat");
        Assert.StartsWith("UID: ", Player.Find(CHEAT + "_FileId").GetComponent<Text>().text);
        Run("tap " + CHEAT + "btnOnClick_Close", "tap UI(Activity)/btnCheat", "type " + CHEAT + "_inputTrackId 100", "type " + CHEAT + "_inputStartArrowNum 5");
        Run("tap " + CHEAT + "btnOnClick_IncCoin", "tap " + CHEAT + "btnOnClickButton_DoDrop", "tap " + CHEAT + "btnOnClickButton_ReArrangeStartBelt", "wait 1");
        Assert.Equal("150", Player.Find("UI_LOW(Activity)/Dps/_txtCurTotalCoin").GetComponent<Text>().text);
        Assert.NotNull(Player.Find("ParkingLot/Lot0/prePlane(Clone)"));
        // Five start arrows show, matching the 5 typed into the field.
        Assert.Equal(5, Player.Find("StartBelt/Arrows").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        // The log count is taken here, so only errors from the level typing below are checked.
        int logged = Debug.Logged.Count;
        // Level 3 is accepted; 99 is past the top and is refused with "invalid track level".
        Run("type " + CHEAT + "_txtUIAnchorIndex 3", "wait 1", "type " + CHEAT + "_txtUIAnchorIndex 99");
        Assert.Equal(3, MapManager.s_Instance.GetCurDistrict().GetLevel());
        Assert.Equal("10", Player.Find(CASH).GetComponent<Text>().text);
        Assert.Contains(Debug.Logged.Skip(logged), l => l.Key == LogType.Error && l.Value == "invalid track level");
        using (System.Net.HttpListener server = StandInServer.Start(port, uploads))
        {
            UnityEngine.Networking.HostMap.Map["203.0.113.10"] = "127.0.0.1:" + port;
            Player.Command("tap " + CHEAT + "btnOnClickButton_UploadSave");
            // The loop waits at most 200 × 0.05 s = 10 s of game time for the upload to arrive.
            for (int i = 0; i < 200 && Directory.GetFiles(uploads).Length == 0; i++)
            {
                Player.Command("wait 0.05");
            }
            UnityEngine.Networking.HostMap.Map.Remove("203.0.113.10");
        }
        // Single requires exactly one upload, and that upload holds this player's save id.
        Assert.Contains(Models.GetInstance().GetSaveFileId(), File.ReadAllText(Directory.GetFiles(uploads).Single()));
        Player.Stop();
    }
}
