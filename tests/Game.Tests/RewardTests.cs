/*
 * Covers the menu's reward flows against the fake server and bridge: the lucky wheel, the gold
 * pool with its cap and its daily rollover, merges filling today's pool, the timed online red
 * envelopes and the task walls opened in the native shell. Most rewards go ad first, then a server
 * request carrying the ad's ecpm, then a receive popup and a coin bar update, and the tests check
 * that order and both the UI and the server's player. Screen, IsOpen and Coins read state straight
 * from the scene, and Restart reloads through the game's own path so a changed server state, such
 * as a saved table, is loaded from scratch. Times are driven by "wait" commands, by the server's
 * day and midnight hooks, and by Constant.serverTSSub, which shifts the client's idea of server
 * time.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's rewards (lucky wheel, gold pool, online red envelopes, task walls).
public class RewardTests
{
    const string Top = "UICanvas/menu/topGroup/", Wheel = "UI2Canvas/TurntableUI/", Pool = "UI2Canvas/PoolGoldUI/";
    const string RE1 = Top + "topGameInfo/onlienREBtn";

    static string Screen() => Game.Do("screen");
    /// <summary>
    /// Checks the panel's own active flag, not whether its parents are active.
    /// </summary>
    static bool IsOpen(string panel) => Program.Find("UI2Canvas/" + panel).activeSelf;
    /// <summary>
    /// Reads the top bar's coin text as shown, not the server's gold.
    /// </summary>
    static string Coins() => Program.Find(Top + "topGameInfo/coinBar/coinText").GetComponent<Text>().text;

    // The next start after the server state changed (as after a new day), through the game's own reload.
    static void Restart()
    {
        // Reloads through GameMain so the saved table and pool are read again, then runs the host
        // so the new instance is ready before the test goes on.
        GameMain.ReloadGame();
        UnityHost.Run(5);
    }

    [Fact]
    public void LuckyWheelDrawSpinsToTheEcpmSlotAndPaysTheReward()
    {
        Game.Start();
        // Seeds Unity's random generator before the draw so the slot picked among matching
        // candidates is fixed.
        Random.InitState(1);
        Game.Do("tap " + Top + "topButtonGroup/turntableBtn", "wait 1");
        Assert.Contains(Wheel + "timerText: 点击按钮开始抽奖", Screen());
        // Five seconds covers the ad, the lottery request and the whole spin.
        Game.Do("tap " + Wheel + "btnLottery", "wait 5");
        // the ad first, then the draw with the ad's ecpm
        Assert.True(UnityBridge.Calls.FindIndex(c => c.Method == "showReward") < UnityBridge.Calls.FindIndex(c => c.Route == "task/wheel/lottery"));
        Assert.Contains("\"ecpm\":50", UnityBridge.Calls.Last(c => c.Route == "task/wheel/lottery").Args);
        // ecpm 50 lies in the second range of ecpm_conf: slot 1 or 4 (seed 1 gives 1), 60 degrees, reward 100
        var plate = GameCtrl.GetInstance().luckyTurntableUI.GetComponent<TurntableUI>().objTurntablePlate.transform;
        // Rounding removes float drift left by the spin animation.
        Assert.Equal(60f, Mathf.Round(plate.localRotation.eulerAngles.z));
        string screen = Screen();
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +100", screen);
        Assert.Contains("后可抽奖", screen);
        // The coin bar and the server's gold both go from 0 to 100.
        Assert.Equal("100", Coins());
        Assert.Equal(100, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void WheelStatesAndGuards()
    {
        Game.Start();
        // An unfinished ad must not lead to a lottery request.
        UnityBridge.AdCompletes = false;
        Game.Do("tap " + Top + "topButtonGroup/turntableBtn", "wait 1", "tap " + Wheel + "btnLottery");
        Game.Do("wait 2");
        Assert.Equal(0, Game.Requests("task/wheel/lottery"));
        UnityBridge.AdCompletes = true;
        // Back is tapped mid-spin; the wheel is expected to stay open until the spin ends.
        Game.Do("tap " + Wheel + "btnLottery", "wait 1", "tap " + Wheel + "btnBack");
        Assert.True(IsOpen("TurntableUI"));
        Game.Do("wait 4", "tap UI2Canvas/ReceiveCompleteUI/btnOk");
        // cooling down: a countdown and a grey button, then ready again
        Assert.Contains(Wheel + "timerText: 00:5", Screen());
        Assert.Contains("nothing to tap", Game.Do("tap " + Wheel + "btnLottery"));
        Game.Do("wait 61");
        Assert.Contains(Wheel + "timerText: 点击按钮开始抽奖", Screen());
        // the last draw of the day leaves the wheel used up, also when it opens again
        GameServer.Player.WheelTimes = 1;
        Game.Do("tap " + Wheel + "btnLottery", "wait 5", "tap UI2Canvas/ReceiveCompleteUI/btnOk");
        Assert.Contains(Wheel + "timerText: 今日次数已用完，请明日再来", Screen());
        Game.Do("tap " + Wheel + "btnBack", "tap " + Top + "topButtonGroup/turntableBtn", "wait 1");
        Assert.Contains(Wheel + "timerText: 今日次数已用完，请明日再来", Screen());
        Assert.Contains("nothing to tap", Game.Do("tap " + Wheel + "btnLottery"));
        // Two lottery requests in all, since the attempt with the unfinished ad sent none.
        Assert.Equal(2, Game.Requests("task/wheel/lottery"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void PoolGoldRaisesItsCapUntilTheMaximum()
    {
        Game.Start();
        Game.Do("tap " + Top + "topButtonGroup/poolGoldBtn", "wait 1");
        // The pool starts at a cap of 3000 with three raises left today.
        Assert.Contains(Pool + "poolGoldText: 0/3000\n" + Pool + "btnInfoText: 今日剩余次数：3", Screen());
        Game.Do("tap " + Pool + "rewardBtn", "wait 1");
        string screen = Screen();
        Assert.Contains("存钱容量+1000", screen);
        // Each raise adds 1000: 3000 becomes 4000, and three raises reach 6000.
        Assert.Contains(Pool + "poolGoldText: 0/4000", screen);
        Assert.Contains("\"ecpm\":50", UnityBridge.Calls.Last(c => c.Route == "game/poolgold/scale").Args);
        Game.Do("tap " + Pool + "rewardBtn", "wait 1", "tap " + Pool + "rewardBtn", "wait 1");
        // at the cap the button is off and its text hidden
        Assert.Contains(Pool + "poolGoldText: 0/6000", Screen());
        // At the maximum the button's info text is hidden and drops out of the screen dump.
        Assert.DoesNotContain("btnInfoText", Screen());
        Assert.Contains("nothing to tap", Game.Do("tap " + Pool + "rewardBtn"));
        Assert.Equal(6000, GameServer.Player.PoolMax);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void YesterdaysPoolOpensAtStartAndAtMidnightAndIsReceived()
    {
        Game.Start();
        // Today's 700 becomes yesterday's pool after the day change.
        GameServer.Player.TodayPool = 700;
        Game.Do("day", "wait 5");
        Assert.Equal(700, GameServer.Player.YesterdayPool);
        Assert.True(IsOpen("PoolGoldUI"));
        // Collecting yesterday's pool needs no ad.
        Assert.Contains(Pool + "poolGoldText: 700/3000\n" + Pool + "btnInfoText: 无需观看广告", Screen());
        Game.Do("tap " + Pool + "rewardBtn", "wait 1");
        Assert.False(IsOpen("PoolGoldUI"));
        // Collecting closes the pool panel and pays the full 700.
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +700", Screen());
        Assert.Equal("700", Coins());
        Game.Do("tap UI2Canvas/ReceiveCompleteUI/btnOk");

        // the clock reaches local midnight while playing: heartbeat, then the pool opens with today's pool
        GameServer.Player.TodayPool = 300;
        // Moves the server to the next local midnight; the heartbeat count is taken beforehand so
        // a new heartbeat can be detected.
        GameServer.ToNextMidnight();
        int hearts = Game.Requests("game/base/heart");
        long midnight = GameServer.Now;
        for (int i = 0; i < 3 && !IsOpen("PoolGoldUI"); i++)
        {
            // Before each check, the offset is set so the client clock reads exactly the midnight
            // second; up to three 1.5-second waits give the game's periodic check room to run.
            Constant.serverTSSub = midnight - Constant.GetTimeStamp();
            Game.Do("wait 1.5");
        }
        Assert.True(IsOpen("PoolGoldUI"));
        Assert.True(Game.Requests("game/base/heart") > hearts);
        Assert.Contains(Pool + "poolGoldText: 300/3000", Screen());
        // The popup now shows today's 300 rather than yesterday's 700.
        Assert.Contains("更新成功", Screen());

        // the next midnight opens it again, also when no check lands on its first second
        Game.Do("tap " + Pool + "closeBtn");
        GameServer.ToNextMidnight();
        // Puts the client clock three seconds past midnight, so the check must still open the pool
        // after its first second has gone.
        Constant.serverTSSub = GameServer.Now + 3 - Constant.GetTimeStamp();
        Game.Do("wait 2");
        Assert.True(IsOpen("PoolGoldUI"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void MergesFillTodaysPoolUpToItsMaximum()
    {
        Game.Start();
        // Two short of the 3000 cap, so any merge gain fills the pool.
        GameServer.Player.TodayPool = 2998;
        var balls = new JsonArray();
        for (int lv = 1; lv <= 5; lv++)
            balls.Add(new JsonObject { ["level"] = lv, ["pos"] = new JsonObject { ["x"] = -480 + 160 * lv, ["y"] = 350, ["z"] = 0 } });
        GameServer.Player.Balls = balls;
        // A restart is needed because the table is read when the game loads.
        Restart();
        GameMain main = GameMain.GetInstance();
        // Finds the table ball whose level matches the ready ball, so the shot merges with it.
        Vector3 at = main.desktop.ballGroup.Cast<Transform>().First(t => t.GetComponent<Ball>().level == main.ReadyBall.level).position;
        // Invariant culture keeps a dot as the decimal separator in the command.
        string xy = at.x.ToString(CultureInfo.InvariantCulture) + " " + at.y.ToString(CultureInfo.InvariantCulture);
        Game.Do("touch 540 960", "move " + xy, "up", "wait 3");
        string screen = Screen();
        Assert.Contains(Top + "todayGoldPoolText: 今日存钱罐:3000", screen);
        Assert.Contains("今日存钱罐内的金币已达最大值", screen);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void OnlineRedEnvelopeCountsDownAndPaysAfterTheAd()
    {
        Game.Start();
        // The first envelope starts counting down from somewhere in the twenties and cannot be
        // tapped yet.
        Assert.Contains(RE1 + "/timerText: 00:2", Screen());
        Assert.Contains("nothing to tap", Game.Do("tap " + RE1));
        Game.Do("wait 26");
        Assert.Contains(RE1 + "/timerText: 可领取", Screen());
        Game.Do("tap " + RE1, "wait 1");
        Assert.True(IsOpen("RedEnvelopeUI"));
        Game.Do("tap UI2Canvas/RedEnvelopeUI/rewardBtn", "wait 1");
        // The ad and the receive request both name the first envelope's position.
        Assert.Contains("\"pos\":\"RedPacket1\"", UnityBridge.Calls.Last(c => c.Method == "showReward").Args);
        Assert.Contains("\"pos\":\"RedPacket1\"", UnityBridge.Calls.Last(c => c.Route == "game/redpacket/receive").Args);
        string screen = Screen();
        Assert.False(IsOpen("RedEnvelopeUI"));
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +100", screen);
        Assert.Equal("100", Coins());
        // Receiving starts the next countdown for the same envelope at just under five minutes.
        Assert.Contains(RE1 + "/timerText: 04:5", screen);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void RedEnvelopeHidesWhenUsedUpOrRefused()
    {
        Game.Start();
        // The first envelope has one receive left today and the second three.
        GameServer.Player.RedTimes = new[] { 1, 3 };
        Game.Do("wait 26", "tap " + RE1, "tap UI2Canvas/RedEnvelopeUI/rewardBtn", "wait 1", "tap UI2Canvas/ReceiveCompleteUI/btnOk");
        // Its single receive used, the first envelope's button is hidden.
        Assert.False(Program.Find(RE1).activeSelf);
        // a refusal shows the server's message, closes the popup and hides the button
        string re2 = Top + "topGameInfo/onlienRE2Btn";
        Game.Do("wait 90");
        // The second envelope's count is zeroed only after its timer has run, so the server
        // refuses the receive.
        GameServer.Player.RedTimes[1] = 0;
        Game.Do("tap " + re2, "tap UI2Canvas/RedEnvelopeUI/rewardBtn", "wait 1");
        Assert.Contains("\"pos\":\"RedPacket2\"", UnityBridge.Calls.Last(c => c.Route == "game/redpacket/receive").Args);
        Assert.Contains("今日红包已领完", Screen());
        Assert.False(IsOpen("RedEnvelopeUI"));
        Assert.False(Program.Find(re2).activeSelf);
        // Only the first envelope's 100 was paid.
        Assert.Equal(100, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TaskWallsOpenInTheShellAndReturningRefreshesTheGame()
    {
        Game.Start();
        // The limited-reward, high-reward and coin-task buttons each open a native task list.
        Game.Do("tap " + Top + "topGameInfo/limitedRewardBtn", "tap " + Top + "topButtonGroup/highRewardBtn",
            "tap " + Top + "topButtonGroup/coinTaskBtn");
        // The shell records the three calls in tap order, each with empty arguments.
        Assert.Equal("showCbdTaskList []\nshowXW []\nshowMG []", Game.Do("shell").Trim());
        int infos = Game.Requests("game/info");
        // Gold earned in the wall while away; the next second must refresh the game info and show
        // it.
        GameServer.Gain(500, "任务墙");
        Game.Do("wait 1");
        Assert.True(Game.Requests("game/info") > infos);
        Assert.Equal("500", Coins());
        // the refresh waits for the next wall: a later return alone asks nothing
        infos = Game.Requests("game/info");
        // Returning to the app without a wall opened in between requests nothing.
        UnityHost.Broadcast("OnApplicationFocus", true);
        Game.Do("wait 1");
        Assert.Equal(infos, Game.Requests("game/info"));
        Assert.Empty(UnityHost.Errors);
    }
}
