// Progress systems: science tree, adventure cards, UFO, admins, item bag and buffs, tasks,
// played through the Player in a fresh save folder and read through the game's Text and models.
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobsProgressTests : PlayerRun
{
    const string UI = "UI(Activity)/_containerUI/";

    /// <summary>
    /// Several objects can share one path, such as rows of a list; all active ones are returned in
    /// AllObjects order. An object there without a Text throws.
    /// </summary>
    static string[] Texts(string path)
    {
        return Engine.AllObjects().Where(g => g.activeInHierarchy && Engine.PathOf(g) == path).Select(g => g.GetComponent<Text>().text).ToArray();
    }

    const string ADMIN = UI + "UI_Admin_Main(Clone)/_containerUI/";
    const string COUNTER = ADMIN + "_containerNotUsing/preAdminCounter(Clone)/";

    /// <summary>
    /// Lists each worker as id:using:status, followed by the coins text.
    /// </summary>
    static string Admins()
    {
        return string.Join(",", MapManager.GetInstance().GetCurDistrict().GetWorkerList().Select(w => w.GetId() + ":" + w.GetUsing() + ":" + w.GetStatus()))
            + " coins " + Text("UI_LOW(Activity)/Dps/_txtCurTotalCoin");
    }

    const string BIGMAP = "tap UI(Activity)/Bottom/_containerUI/btnBigMap";
    const string MAP = UI + "UI_BigMap_Main(Clone)/_containerUI/";

    // Two recommended vehicles merged: the track reaches level 2 (admins, UFO and free offers unlock).
    static void ReachLevel2()
    {
        // The wait lets the merge and the level-up finish.
        Do("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "wait 1",
            "drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 3");
    }

    // Hire an admin (10 coins), assign it, cast its skill, dismiss it, and sell it for half its price.
    [Fact]
    public void AdminIsHiredAssignedCastDismissedAndSold()
    {
        Start();
        ReachLevel2();
        Do("tap UI_LOW(Activity)/CPos/AdminButton/btnOpenAdminMain", "tap " + ADMIN + "btnBuy", "wait 0.5");
        // 50 − 10 − 11 for the two vehicles = 29, and 29 − 10 for the admin = 19.
        Assert.Equal("19", Text(COINS));
        Assert.Equal("Ace", Text(COUNTER + "_txtName"));
        WorkerInfo admin = MapManager.GetInstance().GetCurDistrict().GetWorkerList().Single();
        Do("tap " + COUNTER + "btnAssign", "wait 2");
        Assert.True(admin.GetUsing());
        Do("tap UI_LOW(Activity)/CPos/AdminButton/btnCastSkill", "wait 2");
        Assert.Equal(WorkStatus.Casting, admin.GetStatus());
        Assert.NotEmpty(Text("UI_LOW(Activity)/CPos/AdminButton/_txtLeftTime"));
        Do("tap " + ADMIN + "_containerUsing/preAdminCounter(Clone)/btnCancel", "wait 2");
        Assert.False(admin.GetUsing());
        Do("tap " + COUNTER + "btnSell", "wait 0.5", "tap " + UI + "UI_Common_Confirm(Clone)/_containerUI/Admin/btnHalfSell", "wait 1");
        Assert.Empty(MapManager.GetInstance().GetCurDistrict().GetWorkerList());
        // Half the 10-coin price comes back: 19 + 5 = 24.
        Assert.Equal("24", Text(COINS));
        Player.Stop();
    }

    // A UFO comes once the track is at level 2 and its first interval has passed (the interval is on the
    // machine's clock, so its start is set back); caught and rewarded by an ad, it drops a free vehicle.
    [Fact]
    public void UfoIsCaughtAndRewardedByAnAd()
    {
        Start();
        ReachLevel2();
        Models.GetInstance().GetUserInfo().GetUFO().SetLastTimestamp(SystemTime.GetInstance().GetTimestamp() - 60);
        Do("wait 2", "tap AirlineManager/UfoAnimationController(Clone)/Ufo", "wait 0.5");
        Assert.Equal("A UFO brings a gift", Text(UI + "UI_UFO_Main(Clone)/_containerUI/_txtDesc"));
        Do("tap " + UI + "UI_UFO_Main(Clone)/_containerUI/btnWatchAds", "wait 7");
        // The merged vehicle plus the UFO's free one.
        Assert.Equal(2, MapManager.GetInstance().GetCurModelTrackInfo().GetAutomobiles().Count);
        Assert.Empty(Models.GetInstance().GetUserInfo().GetUFO().GetRewards());
        Player.Stop();
    }

    // An adventure card begins, an ad takes 30 s off its 10 s, its reward (cash) is collected with the reward panel; the list is refreshed, and not again during its cooldown.
    [Fact]
    public void AdventureBeginsIsSpedUpByAnAdAndCollected()
    {
        Start();
        string adv = UI + "UI_Adventure_Main(Clone)/_containerUI/";
        Do(BIGMAP, "tap " + MAP + "btnAdventure");
        string reward = Text(adv + "List/Card0/Rewards/Reward0/_txtNum");
        Do("tap " + adv + "List/Card0/btnBegin", "wait 0.5");
        Assert.NotEqual("Done", Text(adv + "Adventuring/Card/_txtTotalTime"));
        Do("tap " + adv + "Adventuring/Card/btnWatchAds", "wait 1");
        Assert.Equal("Done", Text(adv + "Adventuring/Card/_txtTotalTime"));
        Do("tap " + adv + "Adventuring/Card/btnCollect", "wait 1");
        Assert.Equal(reward, Text(CASH));
        Assert.Equal("x" + reward, Text(UI + "UI_CommonReward_Main(Clone)/_containerUI/_txtRewardNum"));
        Assert.True(Player.Find(adv + "List/Card0/btnBegin").activeInHierarchy);
        Do("tap " + adv + "List/btnRefresh", "wait 1.5");
        Assert.NotEqual("Refresh", Text(adv + "List/btnRefresh/_txtResetLeftTime"));    // its cooldown runs
        Do("tap " + adv + "List/btnRefresh");
        Assert.Equal("Not ready yet, please wait", UIMsgBox.GetInstance()._txtMsgOnlyOk.text);
        Player.Stop();
    }

    // Taps the bag's counter of the named item.
    static void UseItem(string name)
    {
        Engine.Tap(Engine.AllObjects().First(g => g.name == "preShopItemCounter(Clone)" && g.activeInHierarchy && g.transform.Find("_txtName").GetComponent<Text>().text == name));
    }

    // The income boost in the save, the coin bag and speed boost bought in the mall; with a vehicle on the track:
    // the coin boost and speed boost run (their buff icons and detail panel show), the coin bag pays 60 s of
    // income at once.
    [Fact]
    public void ItemsAreUsedFromTheBagAndShownAsBuffs()
    {
        Start(save =>
        {
            save["items"].Add(JsonMapper.ToObject("{\"id\": 140101, \"state\": 0}"));
            // Cash for the two mall purchases.
            save["cash"] = 10;
        });
        string mall = UI + "UI_ShoppinMall_Main(Clone)/_containerUI/";
        Do("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", "drag ParkingLot/Lot0 StartBelt", "tap UI(Activity)/Bottom/_containerUI/btnShoppinMall");
        foreach (string row in new[] { "#2", "#3" })
        {
            Do("tap " + mall + "_objGroupScrollView/_viewPort/_objContent/1/5011/preShopItemCounter(Clone)" + row, "tap " + UI + "UI_Shop_Confirm(Clone)/_containerUI/btnConfirm", "wait 1");
        }
        Do("tap " + mall + "btnClose", "tap UI(Activity)/Bottom/_containerUI/btnItemBag", "wait 0.5");
        UseItem("Income boost");
        // Read just before the coin bag, so the difference is its payout alone.
        double coins = AccountSystem.GetInstance().GetCoin(1);
        UseItem("Coin bag");
        double cps = MapManager.GetInstance().GetCurDistrict().GetCPS();
        Assert.InRange(AccountSystem.GetInstance().GetCoin(1) - coins, 60 * cps, 60 * cps + 5);    // a lap may pay in the tap's frame
        UseItem("Speed boost");
        Assert.Equal(new[] { "Income boost", "Speed boost" }, Texts(UI + "UI_ItemBag_Main(Clone)/_containerUI/_objGroupScrollView/_objContent/_objContentWorking/preUsedItemCounter(Clone)/_txtName"));
        // Every item in the save has been used; none is left idle.
        Assert.DoesNotContain(Models.GetInstance().GetUserInfo().GetItems(), i => i.GetStaus() == ItemStaus.Idle);
        Do("wait 1.5", "tap " + UI + "UI_ItemBag_Main(Clone)/_containerUI/btnClose", "wait 1.5");
        Assert.Equal(new[] { "x2.0", "x2.0" }, Texts("UI(Activity)/Buffs/Buff1/_txtValue").Concat(Texts("UI(Activity)/Buffs/Buff2/_txtValue")));
        Do("tap UI(Activity)/Buffs/Buff1", "wait 1.5");
        Assert.Equal("2.0x Income\n\n2.0x Income", Text(UI + "UI_BuffDetails_Main(Clone)/_containerUI/_groupUp/_groupCoin/_txtCoin_Value"));
        Assert.Equal("2.0x Speed\n\n2.0x Speed", Text(UI + "UI_BuffDetails_Main(Clone)/_containerUI/_groupDown/_groupSpeed/_txtSpeed_Value"));
        Do("tap " + UI + "UI_BuffDetails_Main(Clone)/_containerUI/btnExit");
        Assert.Null(Player.Find(UI + "UI_BuffDetails_Main(Clone)"));
        Player.Stop();
    }

    // Two merges fill the merge task (2/2, the task button's flag shows); its reward (5 cash) is collected
    // with the reward panel.
    [Fact]
    public void TaskProgressesAndItsRewardIsCollected()
    {
        Start();
        string row = UI + "UI_Task_Main(Clone)/_containerUI/Content/UI_Task_Counter(Clone)/";
        Do(Enumerable.Repeat("tap UI_LOW(Activity)/CPos/RecommendButton/btnRecommendBuy", 4).ToArray());
        Do("wait 1", "drag ParkingLot/Lot0 ParkingLot/Lot1", "wait 2", "drag ParkingLot/Lot2 ParkingLot/Lot3", "wait 2", "tap UI(Activity)/Bottom/_containerUI/btnTask", "wait 1");
        Assert.Equal("Task done", Text("UI(Activity)/Bottom/FlagTask/Text"));
        // Only the first row, the merge task, has progressed.
        Assert.Equal(new[] { "2/2", "0/2", "0/2", "0/2" }, Texts(row + "_progressbar/_txtContent"));
        int cash = int.Parse(Text(CASH));
        Do("tap " + row + "btnCollect", "wait 1");
        Assert.Equal(cash + 5, int.Parse(Text(CASH)));
        Assert.Equal("x5", Text(UI + "UI_CommonReward_Main(Clone)/_containerUI/_txtRewardNum"));
        long now = SystemTime.GetInstance().GetTimestamp();
        Assert.Equal(TaskStatus.Received, Models.GetInstance().GetUserInfo().GetTask(101, now).GetStatus(now));
        Player.Stop();
    }

    // With the science button open (track level 2; its unlock flies in) and 2 talent points of the first
    // link in the save: the first talent is unlocked for 1 point, and its next level (2 points) is refused
    // with the 1 point left (toast).
    [Fact]
    public void TalentIsUpgradedWithPointsAndRefusedWithout()
    {
        // The save puts track 11 at level 2, so the science button is open. It also gives 2 points
        // of skill 1.
        Start(save => { save["planets"][0]["tracks"][0]["lv"] = 2; save["science"] = JsonMapper.ToObject("{\"links\": {\"1\": [{\"id\": 101, \"lv\": 0}, {\"id\": 102, \"lv\": 0}], \"2\": [{\"id\": 201, \"lv\": 0}], "
            + "\"3\": [{\"id\": 301, \"lv\": 0}]}, \"skills\": [{\"id\": 1, \"count\": 2, \"buy\": 0}, {\"id\": 2, \"count\": 0, \"buy\": 0}, {\"id\": 3, \"count\": 0, \"buy\": 0}]}"); });
        string tree = UI + "UI_ScienceTree_Main(Clone)/_containerUI/";
        Do(BIGMAP, "wait 2", "tap " + MAP + "btnTalent", "tap " + tree + "Tree/Link0/Leaf0/_btn");
        Assert.Equal("Locked", Text(tree + "UpgradePanel/_containerUI/_txtLevel"));
        Do("tap " + tree + "UpgradePanel/_containerUI/btnUpgrade");
        Assert.Equal("Level: 1", Text(tree + "UpgradePanel/_containerUI/_txtLevel"));
        Assert.Equal(1, ScienceTree.GetInstance().GetSkillPoint(1));
        // Compared to 3 decimal places, since the value is a float.
        Assert.Equal(0.1f, ScienceTree.GetInstance().GetValue(1, SkillPointType.TrackCoinAdd, -1), 3);
        Do("tap " + tree + "UpgradePanel/_containerUI/btnUpgrade");
        Assert.Equal("Level: 1", Text(tree + "UpgradePanel/_containerUI/_txtLevel"));
        Assert.Equal(1, ScienceTree.GetInstance().GetSkillPoint(1));
        Assert.Equal("Not enough talent points", UIMsgBox.GetInstance()._txtMsgOnlyOk.text);
        Player.Stop();
    }

    // A second UFO's reward is paid with the 5 cash of the level-up (a free vehicle), a third UFO is closed
    // (no reward, the UFO counted).
    [Fact]
    public void UfoIsPaidWithCashOrClosed()
    {
        Start();
        ReachLevel2();
        UFOInfo ufo = Models.GetInstance().GetUserInfo().GetUFO();
        ufo.SetLastTimestamp(SystemTime.GetInstance().GetTimestamp() - 60);
        // The 5 cash of the level-up pay the UFO's reward, leaving 0.
        Do("wait 2", "tap AirlineManager/UfoAnimationController(Clone)/Ufo", "tap " + UI + "UI_UFO_Main(Clone)/_containerUI/btnUseCash", "wait 7");
        Assert.Equal("0", Text(CASH));
        Assert.Equal(2, MapManager.GetInstance().GetCurModelTrackInfo().GetAutomobiles().Count);
        ufo.SetLastTimestamp(SystemTime.GetInstance().GetTimestamp() - 60);
        Do("wait 2", "tap AirlineManager/UfoAnimationController(Clone)/Ufo", "tap " + UI + "UI_UFO_Main(Clone)/_containerUI/btnClose", "wait 7");
        Assert.Equal(UFOStatus.Empty, ufo.GetState());
        // The count includes the closed UFO.
        Assert.Equal(2, ufo.GetCount());
        Assert.Empty(Models.GetInstance().GetUserInfo().GetItems());
        Player.Stop();
    }

    // The second admin (20 coins) is refused with 19 coins: a toast, no admin, no coins taken.
    [Fact]
    public void AdminHireRefusedWhenCoinsAreShort()
    {
        Start();
        ReachLevel2();
        // The first buy leaves 19 coins; the second admin costs 20 and is refused.
        Do("tap UI_LOW(Activity)/CPos/AdminButton/btnOpenAdminMain", "tap " + ADMIN + "btnBuy", "tap " + ADMIN + "btnBuy");
        Assert.Equal("Not enough coins", UIMsgBox.GetInstance()._txtMsgOnlyOk.text);
        Assert.Single(MapManager.GetInstance().GetCurDistrict().GetWorkerList());
        Assert.Equal("19", Text(COINS));
        Player.Stop();
    }
}
