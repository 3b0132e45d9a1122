/*
 * Tests the fly box. Its menu button opens a panel where each speed-up tap lifts a car and the car
 * sinks between taps. Reaching the top reports game/flybox/success and opens the reward panel, and
 * claiming the reward posts game/flybox/reward with a mode. Failures and unfinished ads are forced
 * through UnityBridge.FailNext and UnityBridge.AdCompletes. Each test ends by checking that
 * nothing logged an error.
 */
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using Xunit;

public class FlyBoxTests
{
    /// <summary>
    /// F, R and Toast end in a slash so element names can be appended. Shown trims that slash to
    /// find the object itself.
    /// </summary>
    const string Btn = "UICanvas/menu/flyBoxBtn", F = "UI2Canvas/FlyBoxUI/", R = "UI2Canvas/ReceiveUI/", Toast = "UI2Canvas/toastUIPrf(Clone)/";

    /// <summary>
    /// True only if the object exists and is active in the hierarchy; a missing object counts as
    /// hidden.
    /// </summary>
    static bool Shown(string path) => Program.Find(path.TrimEnd('/'))?.activeInHierarchy == true;

    /// <summary>
    /// Car height in anchored space: -60 at rest and 388 at the top.
    /// </summary>
    static float CarY() => ((RectTransform)Program.Find(F + "rtCar").transform).anchoredPosition.y;

    static void Tap(int n)
    {
        // Each tap is followed by 0.3 s, the length of one speed-up, so the n taps push back to
        // back.
        for (int i = 0; i < n; i++) Game.Do("tap " + F + "btnSpeedUp", "wait 0.3");
    }

    // Opens the fly box and climbs to the top (the shell's conf: 600 up for 0.3 s per tap, 200 down), then the reward panel.
    static string Climb()
    {
        Game.Do("tap " + Btn, "wait 0.5");
        Tap(3);
        return Game.Do("wait 1", "screen");
    }

    /// <summary>
    /// Mode posted with the latest reward claim: 0 for the free button, 1 after a finished video
    /// ad.
    /// </summary>
    static int Mode() => (int)JsonNode.Parse(UnityBridge.Calls.FindLast(c => c.Route == "game/flybox/reward").Args)["params_data"]["mode"];

    [Fact]
    public void FlyBoxFromTheStartClimbsAndPaysTheFreeReward()
    {
        Game.Start();
        Assert.True(Shown(Btn));
        Vector2 at = ((RectTransform)Program.Find(Btn).transform).anchoredPosition;
        Game.Do("wait 1");
        // The button drifts while idle, so its position changes within a second.
        Assert.NotEqual(at, ((RectTransform)Program.Find(Btn).transform).anchoredPosition);

        string s = Climb();
        // getConfig is read only once, even though the box was opened and climbed.
        Assert.Single(UnityBridge.Calls.FindAll(c => c.Method == "getConfig"));
        // Three taps give 3 × 0.3 × 600 = 540 up from -60, more than the climb needs, so the car
        // is held at 388.
        Assert.Equal(388f, CarY());
        Assert.Equal(1, Game.Requests("game/flybox/success"));
        Assert.Contains(R + "textReceiveNum: 100", s);
        // Five boxes a day; this climb leaves 4.
        Assert.Contains(R + "textTimes: 今日剩余：4次", s);

        s = Game.Do("tap " + R + "btnReceiveFree", "wait 1", "screen");
        Assert.Equal(0, Mode());
        Assert.Equal(100, GameServer.Player.Gold);
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +100", s);
        Assert.Contains("coinBar/coinText: 100", s);
        Assert.False(Shown(R));
        Assert.False(Shown(Btn));
        // The button is still gone 3 s after the claim and returns about a minute later.
        Game.Do("wait 2");
        Assert.False(Shown(F));
        Game.Do("wait 58");
        Assert.True(Shown(Btn));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TheCarSinksBetweenTapsReachesTheTopOnlyByTappingAndReportsHalfASecondLater()
    {
        Game.Start();
        Game.Do("tap " + Btn, "wait 2");
        Assert.Equal(-60f, CarY());

        Tap(1);
        float top = CarY();
        // One tap gives 600 × 0.3 = 180 up from -60, so the car peaks at about 120.
        Assert.InRange(top, 100f, 120f);
        Game.Do("wait 0.5");
        // Half a second of sinking at 200 drops the car about 100.
        Assert.InRange(CarY(), top - 110f, top - 90f);
        Game.Do("wait 2");
        Assert.Equal(-60f, CarY());

        Game.Do("tap " + F + "btnBack", "wait 1");
        Assert.False(Shown(F));
        Game.Do("tap " + Btn, "wait 0.1");
        Tap(2);
        Assert.True(CarY() > 200f);
        // Leaving and reopening mid-climb puts the car back at rest.
        Game.Do("tap " + F + "btnBack", "tap " + Btn, "wait 0.1");
        Assert.Equal(-60f, CarY());

        Tap(2);
        Game.Do("tap " + F + "btnSpeedUp", "wait 0.4");
        // The car reaches 388 on the third tap, but no success is reported 0.4 s in. The report
        // comes within the next 0.4 s, and one box is used (5 → 4).
        Assert.Equal(388f, CarY());
        Assert.Equal(0, Game.Requests("game/flybox/success"));
        Game.Do("tap " + F + "btnSpeedUp", "wait 0.4");
        Assert.Equal(388f, CarY());
        Assert.Equal(1, Game.Requests("game/flybox/success"));
        Assert.Equal(4, GameServer.Player.FlyBoxTimes);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TheAdRewardPaysTheRateOnlyForAFinishedVideoAndRefusalsShowTheirToasts()
    {
        Game.Start();
        // A failing success report gives an error toast and no reward panel, and no box is spent.
        UnityBridge.FailNext("game/flybox/success");
        string s = Climb();
        Assert.Contains(Toast + "textContent: 出错了，请稍后再试", s);
        Assert.False(Shown(R));
        Assert.Equal(5, GameServer.Player.FlyBoxTimes);

        Game.Do("tap " + F + "btnBack", "wait 3");
        Climb();
        // An unfinished ad answers is_complete false, so no reward request is sent and the panel
        // stays open.
        UnityBridge.AdCompletes = false;
        Game.Do("tap " + R + "btnReceiveAd", "wait 1");
        Assert.Equal(0, Game.Requests("game/flybox/reward"));
        Assert.True(Shown(R));

        // The server's refusal message is toasted after a prefix, and no gold is paid.
        UnityBridge.FailNext("game/flybox/reward", "奖励已领取");
        s = Game.Do("tap " + R + "btnReceiveFree", "wait 1", "screen");
        Assert.Contains(Toast + "textContent: 领取失败：奖励已领取", s);
        Assert.Equal(0, GameServer.Player.Gold);

        UnityBridge.AdCompletes = true;
        s = Game.Do("wait 3", "tap " + R + "btnReceiveAd", "wait 1", "screen");
        // A finished video claims with mode 1 and pays three times the free 100.
        Assert.Equal(1, Mode());
        Assert.Equal(300, GameServer.Player.Gold);
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +300", s);
        Assert.Contains("coinBar/coinText: 300", s);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TheButtonWaitsOutTheLeftTimeAndStaysHiddenWhenTheBoxesAreUsedUp()
    {
        // FlyReadyAt of 30 keeps the button hidden until 30 s have passed.
        Game.Start(setUp: () => GameServer.Player.FlyReadyAt = 30);
        Assert.False(Shown(Btn));
        Game.Do("wait 20");
        Assert.False(Shown(Btn));
        Game.Do("wait 10");
        Assert.True(Shown(Btn));

        // With no boxes left, the button stays hidden after the item-use request and after a
        // further wait.
        GameServer.Player.FlyBoxTimes = 0;
        Game.Do("tap UICanvas/bombBallBtn/useBtn", "wait 1");
        Assert.Equal(1, Game.Requests("game/item/use"));
        Assert.False(Shown(Btn));
        Game.Do("wait 10");
        Assert.False(Shown(Btn));
        Assert.Empty(UnityHost.Errors);
    }
}
