/*
 * Tests the rank panel against real HTTP endpoints. The endpoints are either a RankServer child
 * process fed a JSON player file, or an in-process HttpListener that returns canned bodies and
 * records each path it is asked for. Console output is captured to check the "Event:", "Toast:"
 * and "Error:" lines the game writes. View reports which of the four content groups are active.
 * Until pumps simulated time while real requests complete. Dispose runs every registered cleanup
 * and restores the console, reachability and device id that the tests change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RankPanelTests : IDisposable
{
    private readonly StringWriter log = new();
    private readonly TextWriter oldOut = Console.Out;
    private readonly NetworkReachability oldNet = Application.internetReachability;
    private readonly string oldId = SystemInfo.deviceUniqueIdentifier;
    /// <summary>
    /// Holds the kill and close actions for servers and listeners started by the test, run in order
    /// by Dispose.
    /// </summary>
    private readonly List<Action> cleanup = new();

    public RankPanelTests()
    {
        World.Start();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(oldOut);
        cleanup.ForEach(a => a());
        Application.internetReachability = oldNet;
        SystemInfo.deviceUniqueIdentifier = oldId;
    }

    /// <summary>
    /// The "waiting" state: the network and reconnect groups are shown, the disconnect and rank
    /// groups are hidden.
    /// </summary>
    private static readonly (bool, bool, bool, bool) Waiting = (true, true, false, false);
    private static RankPanel P => RankPanel.Instance;
    private static (bool, bool, bool, bool) View =>
        (P.NetContent.activeSelf, P.ReconnectContent.activeSelf, P.DisconnectContent.activeSelf, P.RankContent.activeSelf);
    private static RankItem[] Rows => Find<RankItem>().ToArray();
    private static IEnumerable<T> Find<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
    private bool Logged(string text) => log.ToString().Contains(text);

    /// <summary>
    /// Advances the world 0.02 s and sleeps 5 ms of real time per step until done holds or ms real
    /// milliseconds pass. It returns the last check, so Until(() =&gt; false, n) works as a plain
    /// delay.
    /// </summary>
    private static bool Until(Func<bool> done, int ms = 10000)
    {
        for (var clock = Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < ms; Thread.Sleep(5))
        {
            World.Wait(0.02f);
        }

        return done();
    }

    private static string FreeUrl()
    {
        // Binding port 0 makes the OS choose a free port. The listener is then stopped so the
        // returned URL can be bound by a server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        return url;
    }

    private string StartServer(string players)
    {
        string url = FreeUrl(), file = Path.GetTempFileName();
        File.WriteAllText(file, players);
        // The server gets the port and the path of the player file as arguments. It must print a
        // first stdout line containing "listening" within 20 s.
        var server = Process.Start(new ProcessStartInfo("dotnet", $"RankServer.dll {new Uri(url).Port} {file}")
            { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory });
        cleanup.Add(() => { server.Kill(); File.Delete(file); });
        var ready = Task.Run(server.StandardOutput.ReadLine);
        Assert.True(ready.Wait(20000) && ready.Result.Contains("listening"));
        return url;
    }

    private string Canned(Dictionary<string, string> bodies, List<string> hits)
    {
        string url = FreeUrl();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        cleanup.Add(listener.Close);
        // Each request path, trimmed of slashes, is recorded in hits and answered with
        // bodies[path]. The entry is read per request, so a test can change a body between
        // reconnects.
        Task.Run(() =>
        {
            for (var c = listener.GetContext(); ; c = listener.GetContext())
            {
                string api = c.Request.Url.AbsolutePath.Trim('/');
                hits.Add(api);
                c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(bodies[api]));
                c.Response.Close();
            }
        });
        return url;
    }

    [Fact]
    public void ShowReportsTheRecordThenListsTheTopAndTheOwnRow()
    {
        // Builds 32 players p0..p31 with achievement i*100.
        BuildSetting.Instance.serverUrl = StartServer("{" + string.Join(",",
            Enumerable.Range(0, 32).Select(i => $"\"p{i}\":{{\"nickName\":\"n{i}\",\"achievement\":{i * 100}}}")) + "}");
        // As p0 with a local record of 4200, the panel first reports the score, which becomes p0's
        // ranked value. p0 is then first and n31 (3100) second, and rank 30 falls to n3 (300).
        SystemInfo.deviceUniqueIdentifier = "p0";
        PlayerData.Instance.ScoreRecord = 4200;

        UIManager.Instance.ShowPanel(PanelType.RankPanel, null);
        Assert.True(Logged("Event: UI_Rank"));
        Assert.Equal(Waiting, View);
        Assert.True(Until(() => P.RankContent.activeSelf && !P.NetContent.activeSelf));
        Assert.Equal(new[] { "1 n0 4200", "2 n31 3100", "30 n3 300" },
            new[] { 0, 1, 29 }.Select(i => $"{Rows[i].serialText.text} {Rows[i].nickNameText.text} {Rows[i].achievementText.text}"));
        // Rows start at scale 0 and all reach 1 within 1.2 s.
        Assert.Equal(0f, Rows[0].transform.localScale.x);
        World.Wait(1.2f);
        Assert.All(Rows, r => Assert.Equal(1f, r.transform.localScale.x));
        Assert.Equal(("n0", "4200", "icon-diyi", true, false), (P.nameText.text, P.scoreText.text, P.myRankIcon.sprite.name,
            P.myRankIcon.gameObject.activeSelf, P.rankText.gameObject.activeSelf));
        // 4200 lies between the 3000 and 5000 thresholds, so the current tier icon is 4 and the
        // next tier needs 5000.
        Assert.Equal(("icon-duanwei4", "icon-duanwei5", "5000", "积分达到                   分晋升为钻石段位"),
            (P.danImage.sprite.name, P.nextDanImage.sprite.name, P.nextScoreText.text, P.descText.text));

        SystemInfo.deviceUniqueIdentifier = "p1";
        PlayerData.Instance.ScoreRecord = 0;
        // As p1 with no local record, the server's 100 is shown. The player is off the list, so
        // rankText replaces the rank icon, and the tier is the lowest with 500 as the next
        // threshold.
        P.ReconnectOnClick();
        Assert.Equal(Waiting, View);
        Assert.True(Until(() => P.RankContent.activeSelf));
        Assert.Equal(("未上榜", true, false, "100"),
            (P.rankText.text, P.rankText.gameObject.activeSelf, P.myRankIcon.gameObject.activeSelf, P.scoreText.text));
        Assert.Equal(("icon-duanwei1", "icon-duanwei2", "500"), (P.danImage.sprite.name, P.nextDanImage.sprite.name, P.nextScoreText.text));
    }

    [Fact]
    public void ScoreAndRankErrorsAndASilentServerKeepTheNetworkView()
    {
        var bodies = new Dictionary<string, string> { ["score"] = "{\"error\":10006}", ["rank"] = "{\"error\":1}" };
        var hits = new List<string>();
        BuildSetting.Instance.serverUrl = Canned(bodies, hits);
        var nickName = Find<BasePanel>().First(p => p.panelType == PanelType.NickNamePanel);
        UIManager.Instance.ShowPanel(PanelType.RankPanel, null);
        // A score response of error 10006 opens the nickname panel.
        Assert.True(Until(() => nickName.gameObject.activeSelf));

        bodies["score"] = "{\"error\":5}";
        P.ReconnectOnClick();
        // A score error of 5 stops the flow before any rank request. Only two score hits are seen,
        // the view stays waiting and nothing is logged as an error.
        Until(() => false, 300);
        Assert.Equal(new[] { "score", "score" }, hits);
        Assert.Equal(Waiting, View);
        Assert.False(Logged("Error"));

        bodies["score"] = "{\"error\":0}";
        P.ReconnectOnClick();
        // A successful score leads to a rank request. A rank error of 1, or a body that is not
        // JSON, gives the maintenance toast and leaves the view waiting.
        Assert.True(Until(() => Logged("Toast: 亲，服务器正在维护哦！")));
        Assert.Equal("rank", hits.Last());
        bodies["rank"] = "oops";
        log.GetStringBuilder().Clear();
        P.ReconnectOnClick();
        Assert.True(Until(() => Logged("Toast: 亲，服务器正在维护哦！")));
        Assert.Equal(Waiting, View);

        // Nothing listens on a fresh free URL, so the score GET fails and logs an error.
        BuildSetting.Instance.serverUrl = FreeUrl();
        P.ReconnectOnClick();
        Assert.True(Until(() => Logged("Error: GET " + BuildSetting.Instance.serverUrl + "score?")));
        Assert.Equal(Waiting, View);
    }

    [Fact]
    public void WithoutNetworkTheDisconnectViewShowsUntilReconnectFindsIt()
    {
        // When offline, reconnecting shows the disconnect group next to the network group and
        // sends no request.
        Application.internetReachability = NetworkReachability.NotReachable;
        BuildSetting.Instance.serverUrl = FreeUrl();
        UIManager.Instance.ShowPanel(PanelType.RankPanel, null);
        P.ReconnectOnClick();
        Until(() => false, 200);
        Assert.Equal((true, false, true, false), View);
        Assert.False(Logged("Error"));

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        P.ReconnectOnClick();
        Assert.Equal(Waiting, View);
        Assert.True(Until(() => Logged("Error: GET")));

        P.RuleOnClick();
        Assert.True(Find<RankRulePanel>().Single().gameObject.activeSelf);
    }
}
