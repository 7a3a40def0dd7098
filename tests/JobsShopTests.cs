// Jobs of the shop, settings, messages and ads: the started game, tapped through
// the Player, read through the game's Text and models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JobsShopTests : PlayerRun
{
    /// <summary>
    /// Shop entries hang under this root by their ids: 5011 holds the item and talent-point
    /// counters and 5021 holds the cash packs.
    /// </summary>
    const string MALL = "UI(Activity)/_containerUI/UI_ShoppinMall_Main(Clone)/_containerUI/_objGroupScrollView/_viewPort/_objContent/1/";
    const string SETTINGS = "UI(Activity)/_containerUI/UI_Setting_Main(Clone)/_containerUI/";

    public JobsShopTests()
    {
        // xUnit makes a new instance for each test, so every test gets its own new player in a
        // fresh folder, with both guides already ended.
        Start();
    }

    static double Cash()
    {
        return AccountSystem.GetInstance().GetGreenCash();
    }

    static string Toast()
    {
        // Null when the box is hidden, so a test can assert that a toast has gone away.
        return UIMsgBox.GetInstance().IsVisible() ? UIMsgBox.GetInstance()._txtMsgOnlyOk.text : null;
    }

    // Back after an hour away (the phone paused): the panel shows the hour's gain, Collect pays it.
    [Fact]
    public void OfflineProfitIsShownAndCollectedOnReturn()
    {
        Player.Command("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy");
        Player.Command("drag ParkingLot/Lot0 StartBelt");
        // Both clocks go back an hour while paused, so resuming sees the hour away rather than a
        // few frames.
        Engine.Pause(true);
        District track = MapManager.GetInstance().GetCurDistrict();
        track.SetLastTime(track.GetLastTime().AddHours(-1));
        // The field is read by name through reflection. If it is renamed, GetField returns null
        // and SetValue throws.
        FieldInfo lostFocus = typeof(MainController).GetField("m_dtLostFocusTime", BindingFlags.Instance | BindingFlags.NonPublic);
        lostFocus.SetValue(MainController.GetInstance(), DateTime.Now.AddHours(-1));
        Engine.Pause(false);
        // The gain is read one frame after resuming, once the resume has been handled.
        Engine.Step();
        double gain = track.GetCurGainToCollect();
        // A range, not an exact sum, because the hour's gain depends on the track's rate.
        Assert.InRange(gain, 100, 1e6);
        UIOfflineProfit panel = UIManager.GetInstance().GetUI(UIManager.eUIId.offline_profit) as UIOfflineProfit;
        Assert.True(panel.IsVisible());
        Assert.Equal("Offline earnings", panel._txtTitle.text);
        // Formatted by the same call the panel uses, so only the shown text is compared, not a
        // hand-written amount.
        Assert.Equal(GalsaRelMath.GetFormatMoney(gain, true), panel._txtGain.text);
        Assert.StartsWith("You were away for ", panel._txtTime.text);
        double coins = AccountSystem.GetInstance().GetCoin(1);
        Tap("UI(Activity)/_containerUI/UI_OfflineProfit_Main(Clone)/_containerUI/btnCollect");
        Player.Command("wait 2");
        Assert.False(panel.IsVisible());
        Assert.Equal(0, track.GetCurGainToCollect());
        // At least, not equal, because the running belt can add coins during the wait.
        Assert.True(AccountSystem.GetInstance().GetCoin(1) >= coins + gain);
    }

    // An item for cash: the entry shows its price, the confirm box buys it; the cash goes, the item comes.
    [Fact]
    public void ShopSellsAnItemForCashAfterConfirm()
    {
        // 8 cash against a price of 5 leaves 3 after the purchase.
        AccountSystem.GetInstance().SetGreenCash(8, Def.eUseCashType.none);
        Tap("UI(Activity)/Bottom/_containerUI/btnShoppinMall");
        Assert.Equal("5", Text(MALL + "5011/preShopItemCounter(Clone)/_txtPrice"));
        Tap(MALL + "5011/preShopItemCounter(Clone)");
        // Tapping the entry only opens the confirm box; cash is taken on confirm.
        Assert.Equal(8, Cash());
        Tap("UI(Activity)/_containerUI/UI_Shop_Confirm(Clone)/_containerUI/btnConfirm");
        Assert.Equal(3, Cash());
        Assert.NotNull(ItemSystem.GetInstance().GetOneIdleItem(140101));
    }

    // Short of cash, the confirmed item is refused with a message, and nothing is given.
    [Fact]
    public void ShopRefusesAnItemWhenCashIsShort()
    {
        // No cash is set here; a new player starts with 0.
        Tap("UI(Activity)/Bottom/_containerUI/btnShoppinMall");
        Tap(MALL + "5011/preShopItemCounter(Clone)");
        Tap("UI(Activity)/_containerUI/UI_Shop_Confirm(Clone)/_containerUI/btnConfirm");
        Assert.Equal("Not enough cash", Toast());
        Assert.Null(ItemSystem.GetInstance().GetOneIdleItem(140101));
    }

    // Talent points for planet coins: the entry shows the price and points owned; short of coins it
    // refuses (message) and gives nothing; with the coins it sells one point.
    [Fact]
    public void ShopSellsTalentPointsOnlyWhenAffordable()
    {
        Tap("UI(Activity)/Bottom/_containerUI/btnShoppinMall");
        string entry = MALL + "5011/preShopSkillPointCounter(Clone)";
        Assert.Equal("100", Text(entry + "/_txtPrice"));
        Assert.Equal("0", Text(entry + "/_txtOwned"));
        Tap(entry);
        Assert.Equal("Not enough coins", Toast());
        Assert.Equal(0, ScienceTree.GetInstance().GetSkillPoint(1));
        // The refused tap shows the player had under 100 coins. Then 50 + 100 − 100 leaves the 50
        // asserted below.
        AccountSystem.GetInstance().IncCoin(1, 100);
        Tap(entry);
        Assert.Equal(1, ScienceTree.GetInstance().GetSkillPoint(1));
        Assert.Equal(50, AccountSystem.GetInstance().GetCoin(1));
    }

    // A cash pack goes to billing: unpaid, the player gets nothing; paid (the test's switch), the pack.
    [Fact]
    public void CashPackIsGrantedOnlyWhenPaid()
    {
        Tap("UI(Activity)/Top/_containerUI/btnRecharge");
        string pack = MALL + "5021/preRechargeCashCounter(Clone)";
        Assert.Equal("$1", Text(pack + "/_txtMoney"));
        // The count is taken before the tap, so only logs from this tap are searched.
        int logged = Debug.Logged.Count;
        Tap(pack);
        Player.Command("wait 1");
        Assert.Contains(Debug.Logged.Skip(logged), l => l.Value == "Recharge Fail!!!");
        Assert.Equal(0, Cash());
        MallItemInfo item = Models.GetInstance().GetUserInfo().GetMall().GetItemInfo(50201);
        Assert.Equal(0, item.GetBuyCount());
        try
        {
            // The switch is static, and finally turns it off even when the tap throws, so no later
            // test gets paid packs.
            BillingTest.SetPaidForTest(true);
            Tap(pack);
            Player.Command("wait 1");
        }
        finally
        {
            BillingTest.SetPaidForTest(false);
        }
        // The $1 pack gives 10 cash and counts one purchase of 50201.
        Assert.Equal(10, Cash());
        Assert.Equal(1, item.GetBuyCount());
    }

    // Settings: music off stops the music; Chinese reloads the scene with Chinese texts.
    [Fact]
    public void SettingsTurnMusicOffAndChangeTheLanguage()
    {
        Tap("UI(Activity)/Top/_containerUI/btnSettings");
        Assert.True(AudioManager.s_Instance._BMG.isPlaying);
        Tap(SETTINGS + "Settings/toggleMusic");
        Assert.False(Controllers.settings.IsPlayMusic());
        Assert.False(AudioManager.s_Instance._BMG.isPlaying);
        Tap(SETTINGS + "Settings/btnLanguage");
        string row = SETTINGS + "Language/Content/preSettingLanguage(Clone)/";
        // The rows share one name. #2 is the second row, 简体中文, as PrefabTests lists them English
        // then 简体中文.
        Assert.Equal("简体中文", Text(row + "_txtLanguage#2"));
        Tap(row + "Toggle#2");
        // At most 600 frames for the reload, so a reload that never ends fails instead of hanging.
        // The 2.5 s after lets the new texts load.
        for (int i = 0; i < 600 && Engine.SceneName != "MainScene"; i++)
        {
            Engine.Step();
        }
        Engine.RunSeconds(2.5f);
        Assert.Equal("车辆商店", Text("UI_LOW(Activity)/CPos/btnOpenTanGeChe/_txtBuyName"));
    }

    // The scene's music button moves to the next background music.
    [Fact]
    public void MusicButtonPlaysTheNextMusic()
    {
        AudioSource[] bgm = AudioManager.s_Instance.m_aryBGM;
        Tap("AudioManager/btnChangeMusic");
        // Music starts on index 0; the button moves to index 1.
        Assert.False(bgm[0].isPlaying);
        Assert.True(bgm[1].isPlaying);
    }

    // Toasts: the activity button's "not open" shows and goes; the yes/no box waits for an answer. Each kind
    // shows only its own text: the box not the last toast, the next toast not the last question.
    [Fact]
    public void ActivityToastAndYesNoBox()
    {
        Tap("UI(Activity)/Bottom/_containerUI/btnActivity");
        Assert.Equal("Coming soon", Toast());
        Player.Command("wait 2.5");
        Assert.Null(Toast());
        NotificationCenter.GetInstance().ShowMsgBox("Sure?", NotificationCenter.eCallBackEventType.refresh_adventrue);
        // The box text is checked only after one frame.
        Engine.Step();
        Assert.Equal("Sure?", UIMsgBox.GetInstance()._txtMsgYesNo.text);
        Assert.False(UIMsgBox.GetInstance()._txtMsgOnlyOk.gameObject.activeInHierarchy);
        Tap("UI(Activity)/_containerUI/MsgBox/_containerUI/YesNo/btnNo");
        Assert.False(UIMsgBox.GetInstance().IsVisible());
        Tap("UI(Activity)/Bottom/_containerUI/btnActivity");
        Assert.Equal("Coming soon", Toast());
        Assert.False(UIMsgBox.GetInstance()._txtMsgYesNo.gameObject.activeInHierarchy);
    }

    // Escape once shows the exit panel; again within 120 frames quits.
    [Fact]
    public void EscapeTwiceQuits()
    {
        Player.Command("key Escape");
        Assert.Equal("Exit the game?", Text("UI(Activity)/_containerUI/UI_ExitGame(Clone)/_containerUI/_txtExitTitle"));
        Player.Command("wait 1");
        // A false return from the key is how the quit shows. The wait stays inside the window the
        // first Escape opened.
        Assert.False(Player.Command("key Escape"));
    }

    // A rewarded video: the spinner shows while it plays; the game's callback gets Rewarded, then Close.
    [Fact]
    public void RewardedVideoShowsSpinnerAndRewards()
    {
        var states = new List<AdsState>();
        Controllers.ads.Show(102, s => states.Add(s));
        UIBase spinner = UIManager.GetInstance().GetUI(UIManager.eUIId.juhua_main);
        Assert.True(spinner.IsVisible());
        // Two seconds covers every state of the video; the spinner hides once it closes.
        Engine.RunSeconds(2);
        Assert.Equal(new[] { AdsState.Open, AdsState.Rewarded, AdsState.Close }, states);
        Assert.False(spinner.IsVisible());
    }
}
