/*
 * Drives the bomb and rainbow prop balls through the running game: buying them with gold or an ad,
 * readying one at a time, firing, and what each does to the table and the ball count. StartWith
 * writes the fake server's player (gold, prop counts and a saved table of balls) right after
 * Game.Start and only then runs the host, so the game picks that state up before the GameMain
 * instance is taken. Levels, At and Sent then read the result back from the ball group's children
 * and from the bridge's recorded calls. Prop balls carry negative levels, -1 for the bomb and -2
 * for the rainbow, so they sort ahead of normal balls in Levels.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using Xunit;

// Buying and using the bomb and rainbow balls.
public class PropsTests
{
    // Starts the game with the server's player set up first (gold, props, the table it saved).
    static GameMain StartWith(int gold, int bombs, int rainbows, params (int level, float x, float y)[] table)
    {
        Game.Start(seconds: 0);
        PlayerState p = GameServer.Player;
        p.Gold = gold;
        p.Props["bomb"].Count = bombs;
        p.Props["rainbow"].Count = rainbows;
        // Each table entry becomes a saved-ball object with a level and a pos of x, y and a zero
        // z; an empty params array leaves an empty table.
        p.Balls = new JsonArray(table.Select(b => (JsonNode)new JsonObject
            { ["level"] = b.level, ["pos"] = new JsonObject { ["x"] = b.x, ["y"] = b.y, ["z"] = 0 } }).ToArray());
        UnityHost.Run(5);
        return GameMain.GetInstance();
    }

    /// <summary>
    /// Returns the levels of every ball under the ball group in ascending order, so assertions
    /// compare the table as a sorted multiset no matter how the children are ordered.
    /// </summary>
    static int[] Levels(GameMain m) =>
        Enumerable.Range(0, m.desktop.ballGroup.childCount).Select(i => m.desktop.ballGroup.GetChild(i).GetComponent<Ball>().level).OrderBy(l => l).ToArray();

    /// <summary>
    /// First throws if no ball of that level is on the table, which fails the test at the lookup
    /// rather than later.
    /// </summary>
    static Ball At(GameMain m, int level) =>
        Enumerable.Range(0, m.desktop.ballGroup.childCount).Select(i => m.desktop.ballGroup.GetChild(i).GetComponent<Ball>()).First(b => b.level == level);

    /// <summary>
    /// Keeps the bridge's call order, so index 0 is the first request on that route and index 1 the
    /// second.
    /// </summary>
    static string[] Sent(string route) => UnityBridge.Calls.Where(c => c.Route == route).Select(c => c.Args).ToArray();

    /// <summary>
    /// Split on '|' into the three input commands Game.Do takes as separate arguments: press, drag,
    /// release.
    /// </summary>
    const string FireUp = "touch 540 900|move 540 1000|up";

    [Fact]
    public void BuyBothPropsThenUseThemFromTheStart()
    {
        // 1000 gold and no props; the four balls sit at levels 3, 2, 4 and 1.
        GameMain m = StartWith(1000, 0, 0, (3, 0, 200), (2, -170, 150), (4, 300, 300), (1, -300, -100));

        // No bomb held: using it opens the buy panel with both slots; buy a bomb with gold.
        Game.Do("tap UICanvas/bombBallBtn/useBtn", "wait 1");
        string screen = Game.Do("screen");
        Assert.True(GameCtrl.GetInstance().buyPropUI.activeSelf);
        Assert.Contains("UI2Canvas/BuyPropUI/priceTextA0: 300", screen);
        Assert.Contains("UI2Canvas/BuyPropUI/priceTextA1: 200", screen);
        Game.Do("tap UI2Canvas/BuyPropUI/coinRewardBtnA0", "wait 1");
        screen = Game.Do("screen");
        Assert.False(GameCtrl.GetInstance().buyPropUI.activeSelf);
        Assert.Contains("购买道具成功", screen);
        // 1000 minus the 300 bomb price in slot A0 leaves 700.
        Assert.Contains("coinBar/coinText: 700", screen);
        Assert.Contains("UICanvas/bombBallBtn/propNumText: x1", screen);

        // A rainbow through the buy button, after an ad.
        Game.Do("tap UICanvas/rainbowBallBtn/buyBtn", "wait 1", "tap UI2Canvas/BuyPropUI/aDRewardBtnA1", "wait 3");
        screen = Game.Do("screen");
        Assert.Contains("UICanvas/rainbowBallBtn/propNumText: x1", screen);
        // The ad purchase leaves the gold where the gold purchase put it.
        Assert.Contains("coinBar/coinText: 700", screen);
        Assert.Contains(UnityBridge.Calls, c => c.Method == "showReward");
        // The gold buy is the first add request and carries mode 0; the ad buy is the second and
        // carries mode 1.
        Assert.Contains("\"mode\":0,\"item\":\"bomb\",\"pos\":\"base\"", Sent("game/item/add")[0]);
        Assert.Contains("\"mode\":1,\"item\":\"rainbow\",\"pos\":\"base\"", Sent("game/item/add")[1]);
        Assert.Equal(700, GameServer.Player.Gold);

        // Use the bomb; a second prop can't be readied over it.
        Game.Do("tap UICanvas/bombBallBtn/useBtn", "wait 1");
        // Using a held bomb makes it the ready ball at level -1.
        Assert.Equal(-1, m.ReadyBall.level);
        Game.Do("tap UICanvas/rainbowBallBtn/useBtn", "wait 1");
        screen = Game.Do("screen");
        Assert.Contains("请先使用当前道具球！", screen);
        Assert.Contains("UICanvas/bombBallBtn/propNumText: x0", screen);
        Assert.Contains("UICanvas/rainbowBallBtn/propNumText: x1", screen);
        // The refused rainbow sends no use request, so only the bomb's is recorded.
        Assert.Single(Sent("game/item/use"));

        // Fired, it blasts the 3 and the 2 beside it and pushes the rest.
        Game.Do(FireUp.Split('|'));
        Game.Do("wait 3");
        Assert.Equal(new[] { 1, 4 }, Levels(m));
        Assert.Contains("剩18球", Game.Do("screen"));

        // The rainbow, aimed at the 1, merges with it into a 2.
        Game.Do("tap UICanvas/rainbowBallBtn/useBtn", "wait 1");
        Assert.Equal(-2, m.ReadyBall.level);
        Assert.Contains("\"item\":\"rainbow\",\"pos\":\"base\"", Sent("game/item/use")[1]);
        Vector3 one = At(m, 1).transform.position;
        // FormattableString.Invariant keeps a dot as the decimal separator in whatever culture
        // runs the tests; the drag ends on the 1's world position.
        Game.Do("touch 540 900", FormattableString.Invariant($"move {one.x} {one.y}"), "up");
        Game.Do("wait 5");
        screen = Game.Do("screen");
        Assert.Equal(new[] { 2, 4 }, Levels(m));
        Assert.Contains("UICanvas/rainbowBallBtn/propNumText: x0", screen);
        Assert.Contains("剩18球", screen);
        Assert.Equal(0, GameServer.Player.Props["rainbow"].Count);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void BombClearsBallsWithinItsRadiusPushesTheRestAndGivesBallsBack()
    {
        // The bomb meets the 3 at about (0,46): the 2 and the 4 lie within 240 of it, the 1 at about 270.
        GameMain m = StartWith(0, 1, 0, (3, 0, 200), (2, -170, 150), (4, 200, -60), (1, 250, 150));
        Game.Do("tap UICanvas/bombBallBtn/useBtn", "wait 1");
        Game.Do(FireUp.Split('|'));
        // Read straight after the shot, before any frame has cleared a ball.
        Assert.Equal(15, m.BallHasNum);
        // Steps at most 120 frames until the 3 is gone, so a missed shot fails on the next
        // assertion instead of looping forever.
        for (int i = 0; i < 120 && Levels(m).Contains(3); i++) UnityHost.Step();
        // The 3, 2 and 4 are gone while the bomb itself is still on the table beside the surviving
        // 1.
        Assert.Equal(new[] { -1, 1 }, Levels(m));
        Assert.Equal(19, m.BallHasNum);
        Ball pushed = At(m, 1);
        // The 1 at (250,150) lies up and to the right of the blast, so it must be moving away in
        // both x and y.
        Assert.True(pushed.rigidBody.velocity.x > 0 && pushed.rigidBody.velocity.y > 0);
        Game.Do("wait 3");
        Assert.Equal(new[] { 1 }, Levels(m));
        // Started at x 250; the push has to carry it past 260.
        Assert.True(pushed.transform.localPosition.x > 260);
        Assert.Contains("剩19球", Game.Do("screen"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void RainbowDoesNotMergeWithARainbowAndFadesAtRestGivingABallBack()
    {
        // A rainbow already lies on the table as a -2 next to a 2, and one rainbow is held.
        GameMain m = StartWith(0, 0, 1, (-2, 0, 200), (2, 300, 400));
        Game.Do("tap UICanvas/rainbowBallBtn/useBtn", "wait 1");
        Game.Do(FireUp.Split('|'));
        Assert.Equal(17, m.BallHasNum);
        // For 60 frames every ball must stay at -2 or 2: the fired rainbow may neither merge with
        // the lying one nor produce any new level.
        for (int i = 0; i < 60; i++)
        {
            UnityHost.Step();
            Assert.All(Levels(m), l => Assert.Contains(l, new[] { -2, 2 }));
        }
        Assert.Equal(new[] { -2, -2, 2 }, Levels(m));
        Game.Do("wait 5");
        // After five seconds at rest both rainbows are gone and only the 2 remains.
        Assert.Equal(new[] { 2 }, Levels(m));
        Assert.Contains("剩19球", Game.Do("screen"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void BuyRefusalsShowTheirToastAndChangeNothing()
    {
        // 100 gold, no bomb, one rainbow and an empty table.
        GameMain m = StartWith(100, 0, 1);
        // Zeroing both of the rainbow's purchase counts sets up the used-up refusals checked
        // further down.
        GameServer.Player.Props["rainbow"].GoldTimes = 0;
        GameServer.Player.Props["rainbow"].AdTimes = 0;
        Game.Do("tap UICanvas/bombBallBtn/buyBtn", "wait 1");
        string screen = Game.Do("screen");
        // The bomb's gold purchase shows no limit; the rainbow's zeroed gold count hides its times
        // label altogether.
        Assert.Contains("UI2Canvas/BuyPropUI/coinRewardBtnTimesTextA0: 无限制", screen);
        Assert.DoesNotContain("coinRewardBtnTimesTextA1", screen);
        Assert.Contains("UI2Canvas/BuyPropUI/aDRewardBtnTimesTextA0: 今日剩余：5次", screen);

        // Too little gold: the server refuses and the panel stays open.
        Game.Do("tap UI2Canvas/BuyPropUI/coinRewardBtnA0", "wait 1");
        screen = Game.Do("screen");
        Assert.Contains("购买道具失败：金币不足", screen);
        Assert.True(GameCtrl.GetInstance().buyPropUI.activeSelf);
        Assert.Contains("coinBar/coinText: 100", screen);
        Assert.Contains("UICanvas/bombBallBtn/propNumText: x0", screen);
        Assert.Equal(0, GameServer.Player.Props["bomb"].Count);

        // No buys left today: refused before asking the server or showing an ad.
        Game.Do("wait 3", "tap UI2Canvas/BuyPropUI/coinRewardBtnA1", "wait 1");
        Assert.Contains("次数已用完，请明日再试。", Game.Do("screen"));
        Game.Do("wait 3", "tap UI2Canvas/BuyPropUI/aDRewardBtnA1", "wait 1");
        Assert.Contains("次数已用完，请明日再试。", Game.Do("screen"));
        // Only the refused bomb buy reached the server; both rainbow refusals stopped before any
        // add request or ad.
        Assert.Single(Sent("game/item/add"));
        Assert.DoesNotContain(UnityBridge.Calls, c => c.Method == "showReward");
        Assert.Contains("UICanvas/rainbowBallBtn/propNumText: x1", Game.Do("screen"));
        Assert.Empty(UnityHost.Errors);
    }
}
