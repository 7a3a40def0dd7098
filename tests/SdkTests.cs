using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The SDK glue: BELNERENSdkHelper's login, which reaches the stand-in server only where the host map
// points the publisher's host at this machine; its purchases; BELNERENIronSourceManager's rewarded video.
public class SdkTests : IDisposable
{
    readonly string m_szDir = Path.Combine(Path.GetTempPath(), "sdk_" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // Dropping the mapping keeps it from reaching the test that expects the publisher's host
        // to be unreachable.
        HostMap.Map.Remove("gameapi.example");
        if (Directory.Exists(m_szDir)) Directory.Delete(m_szDir, true);
    }

    // Starts the helper as DataManager does and runs frames until the login is answered (or the time is up).
    static void Login(int nWaitMs)
    {
        Engine.Reset();
        Debug.Logged.Clear();
        // Clearing both ids makes the loop below wait for this run's answer rather than a previous
        // test's token.
        ClientData.m_playerid = null;
        ClientData.m_token = null;
        Configures.Init();
        Engine.Build(() => BELNERENSdkHelper.GetInstance().Init());
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // With nWaitMs at 0 no frame is stepped; only the Init inside Build runs, which is all the
        // purchase test needs.
        while (ClientData.m_token == null && clock.ElapsedMilliseconds < nWaitMs)
        {
            Engine.Step();
            // The sleep spaces the frames out in real time so the server's reply can arrive during
            // the wait.
            System.Threading.Thread.Sleep(5);
        }
    }

    [Fact]
    public void LoginGetsPlayerIdAndTokenFromTheMappedServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The using block shuts the server down before the asserts, which read only what the login
        // stored in ClientData.
        using (HttpListener server = StandInServer.Start(port, m_szDir))
        {
            HostMap.Map["gameapi.example"] = "127.0.0.1:" + port;
            Login(5000);
        }
        Assert.Matches("^[0-9]+$", ClientData.m_playerid);
        Assert.Matches("^[0-9a-f]{64}$", ClientData.m_token);
        Assert.Equal(10, ClientData.m_secenid.Length);
        Assert.DoesNotContain(Debug.Logged, l => l.Key == LogType.Error || l.Key == LogType.Exception);
    }

    [Fact]
    public void LoginWithoutTheMappingEndsAsANetworkError()
    {
        Login(500);
        Assert.NotNull(ClientData.m_secenid);
        Assert.Null(ClientData.m_playerid);
        Assert.Null(ClientData.m_token);
    }

    // MallController's recharge path: the helper's pay callback gets an unpaid order unless a test pays.
    [Fact]
    public void PurchaseIsUnpaidUnlessATestPays()
    {
        Login(0);
        var orders = new List<BELNERENOrderInfo>();
        BELNERENSdkHelper.GetInstance().Pay("cash_1", orders.Add);
        BillingTest.SetPaidForTest(true);
        BELNERENSdkHelper.GetInstance().Pay("cash_1", orders.Add);
        BillingTest.SetPaidForTest(false);
        // No frame is stepped between the Pay calls and this check, so both callbacks must already
        // have run inside Pay.
        Assert.Equal(new[] { false, true }, orders.ConvertAll(o => o.isSuccess));
        Assert.All(orders, o => Assert.Equal("cash_1", o.productId));
    }

    // AdsController's video path: shown, the video opens, rewards and closes, each on a later frame.
    [Fact]
    public void RewardedVideoOpensRewardsAndClosesOnLaterFrames()
    {
        Engine.Reset();
        var events = new List<string>();
        Action opened = () => events.Add("open"), rewarded = () => events.Add("reward"), closed = () => events.Add("close");
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdOpening += opened;
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdRewarded += rewarded;
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClosed += closed;
        try
        {
            Engine.Build(() => BELNERENIronSourceManager.Initialize("key", true));
            Engine.Step();
            Assert.True(BELNERENIronSourceManager.Instance.IsRewardedVideoReady());
            Assert.True(BELNERENIronSourceManager.Instance.ShowRewardedVideoAd(1, 0, 0, 0));
            // Nothing fires within ShowRewardedVideoAd itself; two frames bring open and reward,
            // and one more frame brings close.
            Assert.Empty(events);
            Engine.RunFrames(2);
            Assert.Equal(new[] { "open", "reward" }, events);
            Engine.Step();
            Assert.Equal(new[] { "open", "reward", "close" }, events);
        }
        finally
        {
            BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdOpening -= opened;
            BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdRewarded -= rewarded;
            BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClosed -= closed;
        }
    }
}
