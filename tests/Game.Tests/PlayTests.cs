/*
 * Plays the merge-ball game through the host with touch commands. Tests check ball levels,
 * counters, posted routes and the screen dump. Most tests load a fixed table: Load writes the
 * stage and balls into the server's player, seeds Random with the stage and reloads the game.
 * Refusals are forced with UnityBridge.FailNext, and posted bodies are read back from
 * UnityBridge.Calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using Xunit;

// Aim and fire through the table, merge, success and its reward, next level, fail, revive, restart, heartbeat.
public class PlayTests
{
    // Aim straight up from the launcher (540,360) and release.
    static readonly string[] FireUp = { "touch 540 900", "move 540 1000", "up" };

    // The server's table (game/info base_balls; desktop positions), loaded on the game's own reload.
    static GameMain Load(int stage, params (int level, int x, int y)[] balls)
    {
        // Stage and MaxStage are set together, so the loaded stage is also the furthest one
        // reached.
        GameServer.Player.Stage = GameServer.Player.MaxStage = stage;
        // Each ball becomes {level, pos:{x,y,z:0}} in desktop coordinates. Before any firing,
        // Levels reads the balls back in this order.
        GameServer.Player.Balls = new JsonArray(balls.Select(b => (JsonNode)new JsonObject
        {
            ["level"] = b.level, ["pos"] = new JsonObject { ["x"] = b.x, ["y"] = b.y, ["z"] = 0 },
        }).ToArray());
        // Checked before the reload, so an error from earlier steps fails here instead of mixing
        // with the reload's errors.
        Assert.Empty(UnityHost.Errors);
        // Seeding with the stage makes the random draws after the reload repeat on every run.
        Random.InitState(stage);
        GameMain.ReloadGame();
        UnityHost.Run(5);
        return GameMain.GetInstance();
    }

    // 19 balls of levels 2 and 3 in four columns clear of the aim line: one ball left to fire.
    static (int, int, int)[] Crowd() =>
        Enumerable.Range(0, 19).Select(n => (2 + (n % 4 + n / 4) % 2, new[] { -400, -250, 250, 400 }[n % 4], -300 + 150 * (n / 4))).ToArray();

    /// <summary>
    /// Levels of the balls on the table, in child order.
    /// </summary>
    static List<int> Levels(GameMain m) => m.desktop.ballGroup.Cast<Transform>().Select(t => t.GetComponent<Ball>().level).ToList();

    /// <summary>
    /// Full posted JSON of the latest request on a route.
    /// </summary>
    static string Last(string route) => UnityBridge.Calls.Last(c => c.Route == route).Args;

    [Fact]
    public void AimFireMergeWinClaimAndPlayOn()
    {
        GameMain main = Game.Start();
        Game.Do("touch 540 900", "move 540 1000");
        Assert.True(main.desktop.launcher.sightLien.gameObject.activeSelf);
        // Releasing hides the sight line. The first shot lands as one level-1 ball, and a next
        // ball is ready.
        Game.Do("up", "wait 3");
        Assert.False(main.desktop.launcher.sightLien.gameObject.activeSelf);
        Assert.Equal(new[] { 1 }, Levels(main));
        Assert.NotNull(main.ReadyBall);

        Game.Do(FireUp);
        string screen = Game.Do("wait 3", "screen");
        // A second level-1 ball merges with the first into level 2. The merge pays 5 gold and 5 to
        // today's pool, and 19 balls are left.
        Assert.Equal(new[] { 2 }, Levels(main));
        Assert.Contains("coinBar/coinText: 5\n", screen);
        Assert.Contains("今日存钱罐:5", screen);
        Assert.Contains("剩19球", screen);

        // After 30 s the server's gold and pool match the client's 5.
        Game.Do("wait 30");
        Assert.Equal(5, GameServer.Player.Gold);
        Assert.Equal(5, GameServer.Player.TodayPool);

        // Two level-5 balls on the aim line make the shot win stage 1, with a free reward of 110.
        main = Load(1, (5, 0, 100), (5, 0, 262));
        Game.Do(FireUp);
        screen = Game.Do("wait 3", "screen");
        Assert.Equal(1, Game.Requests("game/stage/base/success"));
        Assert.Contains("UI2Canvas/SuccessUI/goldNumText: 普通领取110金币", screen);

        Game.Do("tap UI2Canvas/SuccessUI/freeRewardBtn", "wait 2");
        Assert.Contains("\"mode\":0", Last("game/stage/base/reward"));
        screen = Game.Do("tap UI2Canvas/ReceiveCompleteUI/btnOk", "screen");
        Assert.False(GameCtrl.GetInstance().successUI.activeSelf);
        // The free claim closes the success panel. Gold reads 120 on both client and server, and
        // stage 2 starts with one ball on the table and 19 left.
        Assert.Contains("coinBar/coinText: 120\n", screen);
        Assert.Equal(120, GameServer.Player.Gold);
        Assert.Contains("desktopPrf(Clone)/stageNumText: 第<color=#FFFFFF><size=30> 2 </size></color>关", screen);
        Assert.Equal(new[] { 1 }, Levels(main));
        Assert.Equal(19, main.BallHasNum);

        // The next shot on stage 2 merges into a level-2 ball, as it did on stage 1.
        Game.Do(FireUp);
        Game.Do("wait 3");
        Assert.Equal(new[] { 2 }, Levels(main));
        Assert.Equal(19, main.BallHasNum);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void AFailReportIsRetriedThenRevivingAfterAnAdGives20BallsOnTheSameStage()
    {
        Game.Start();
        // On stage 2, 19 crowding balls leave one shot, and nothing on the aim line matches it, so
        // firing ends in a fail.
        GameMain main = Load(2, Crowd());
        Assert.Contains("剩 1 球", Game.Do("screen"));
        // The first fail report errors: the game shows a retry notice, keeps the fail panel closed
        // and posts the report a second time.
        UnityBridge.FailNext("game/stage/base/fail");
        Game.Do(FireUp);
        Assert.Contains("数据更新，准备重试", Game.Do("wait 4", "screen"));
        Assert.False(GameCtrl.GetInstance().failUI.activeSelf);
        string screen = Game.Do("wait 5", "screen");
        Assert.Equal(2, Game.Requests("game/stage/base/fail"));
        Assert.Contains("UI2Canvas/FailUI/stageNumText: 第2关", screen);
        Assert.Contains("剩余次数：<color=#FFEC75>3次", screen);

        Game.Do("tap UI2Canvas/FailUI/reviveBtn", "wait 3");
        Assert.Contains(UnityBridge.Calls, c => c.Method == "showReward");
        string body = Last("game/stage/base/revive");
        // The revive body carries the count before use (3) and a balls array that starts with
        // null.
        Assert.Contains("\"revive_times\":3", body);
        Assert.Contains("\"balls\":[null,", body);
        Assert.False(GameCtrl.GetInstance().failUI.activeSelf);
        Assert.Empty(Levels(main));
        // Reviving clears the table and gives 20 balls on the same stage. The server's revive
        // count drops from 3 to 2.
        Assert.Equal(20, main.BallHasNum);
        Assert.Equal(2, GameServer.Player.ReviveLeft);
        Assert.Contains("剩20球", Game.Do("screen"));
        Assert.Equal(2, main.Stage);
    }

    [Fact]
    public void RestartFromTheFailPanelOrTheSettingsGoesBackToStage1()
    {
        Game.Start();
        // With no revives left, the fail panel shows the used-up text and has no revive button to
        // tap.
        GameServer.Player.ReviveLeft = 0;
        GameMain main = Load(3, Crowd());
        Game.Do(FireUp);
        Assert.Contains("UI2Canvas/FailUI/reviveTimesText: 今日次数已用完，请明日再试。", Game.Do("wait 5", "screen"));
        Assert.Equal("nothing to tap at UI2Canvas/FailUI/reviveBtn\n", Game.Do("tap UI2Canvas/FailUI/reviveBtn"));

        // A restart must be confirmed on RestartUI. It posts one restart and returns to stage 1
        // with an empty table.
        Game.Do("tap UI2Canvas/FailUI/restartBtn", "tap UI2Canvas/RestartUI/restartBtn", "wait 3");
        Assert.Equal(1, Game.Requests("game/stage/base/restart"));
        Assert.False(GameCtrl.GetInstance().restartUI.activeSelf);
        Assert.Equal(1, GameServer.Player.Stage);
        Assert.Empty(Levels(main));
        Assert.Equal(1, main.Stage);

        main = Load(4, (3, 0, 100));
        // Cancelling the confirmation sends nothing and keeps stage 4.
        Game.Do("tap UICanvas/menu/topGroup/topGameInfo/settingBtn", "tap UI2Canvas/SettingUI/restartBtn", "tap UI2Canvas/RestartUI/cancelBtn");
        Assert.Equal(1, Game.Requests("game/stage/base/restart"));
        Assert.Equal(4, main.Stage);
        Game.Do("tap UI2Canvas/SettingUI/restartBtn", "tap UI2Canvas/RestartUI/restartBtn", "wait 3");
        Assert.Equal(2, Game.Requests("game/stage/base/restart"));
        Assert.Equal(1, main.Stage);
        Assert.Empty(Levels(main));
        Assert.False(GameCtrl.GetInstance().settingUI.activeSelf);
    }

    // Wins the stage on a table of two balls one below the target on the aim line.
    static string Win(int stage)
    {
        // The balls are level stage+4, so stage 1 gets two level-5 balls at y 100 and 300.
        Load(stage, (stage + 4, 0, 100), (stage + 4, 0, 300));
        Game.Do(FireUp);
        return Game.Do("wait 3", "screen");
    }

    [Fact]
    public void TheAdAndCloseButtonsClaimWithTheirModesAndFreeClaimsInARowNeedAFullVideo()
    {
        Game.Start();
        Win(1);
        // The ad button shows a rewarded video, then claims with mode 1 and its ecpm. The 330 is
        // three times the 110 free reward.
        Game.Do("tap UI2Canvas/SuccessUI/aDRewardBtn", "wait 2");
        Assert.Contains(UnityBridge.Calls, c => c.Method == "showReward");
        Assert.Contains("\"ecpm\":", Last("game/stage/base/reward"));
        Assert.Contains("\"mode\":1", Last("game/stage/base/reward"));
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +330", Game.Do("screen"));
        Assert.Equal(2, GameServer.Player.Stage);

        Win(2);
        // Closing the success panel still claims, with mode 3, and moves on to stage 3.
        Game.Do("tap UI2Canvas/SuccessUI/closeBtn", "wait 2");
        Assert.Contains("\"mode\":3", Last("game/stage/base/reward"));
        Assert.Equal(3, GameMain.GetInstance().Stage);

        // With no ad claims left, the ad button sends no request and keeps the success panel open
        // with a notice.
        GameServer.Player.AdClaimsLeft = 0;
        Assert.Contains("普通领取130金币", Win(3));
        Game.Do("tap UI2Canvas/SuccessUI/aDRewardBtn", "wait 1");
        Assert.Equal(2, Game.Requests("game/stage/base/reward"));
        Assert.True(GameCtrl.GetInstance().successUI.activeSelf);
        Assert.Contains("观看视频次数已用完", Game.Do("screen"));

        // Three free claims in a row, counted in PlayerPrefs, make the next free claim show a
        // full-screen video before the reward request.
        PlayerPrefs.SetInt("continueClickFreeBtnNum", 3);
        Game.Do("tap UI2Canvas/SuccessUI/freeRewardBtn", "wait 2");
        int ad = UnityBridge.Calls.FindLastIndex(c => c.Method == "showFullVideoAd");
        // Both indexes come from the same Calls list, so the lower index proves the ad came first.
        Assert.True(ad >= 0 && ad < UnityBridge.Calls.FindLastIndex(c => c.Route == "game/stage/base/reward"));
        Assert.Contains("\"mode\":0", Last("game/stage/base/reward"));
        Assert.Equal(4, GameServer.Player.Stage);
    }

    [Fact]
    public void MergeTakesEqualBallsInMotionAndPaysFromMergeRewardByChain()
    {
        Game.Start();
        GameServer.Player.TodayPool = 1500;
        // Two level-3 balls 136 apart at x -300 stay unmerged while at rest. The shot turns the 1
        // into a 2, which then turns the 2 into a 3: a chain of two merges.
        GameMain main = Load(1, (3, -300, 0), (3, -300, 136), (1, 0, 100), (2, 0, 240));
        Game.Do("wait 2");
        Assert.Equal(new[] { 3, 3, 1, 2 }, Levels(main));

        Game.Do(FireUp);
        Assert.Contains("不错", Game.Do("wait 0.8", "screen"));
        Game.Do("wait 3");
        // The table ends with three level-3 balls. The chain pays 8 coins, takes the pool from
        // 1500 to 1507, leaves 17 balls, records hits [1, 2] and calls setVibrator with 50.
        Assert.Equal(new[] { 3, 3, 3 }, Levels(main).OrderBy(l => l));
        Assert.Equal(8, main.CoinNum);
        Assert.Equal(1507, main.TodayPoolGold);
        Assert.Equal(17, main.BallHasNum);
        Assert.Equal(new List<int> { 1, 2 }, main.GameSettlementData.hits);
        Assert.Contains(UnityBridge.Calls, c => c.Method == "setVibrator" && c.Args == "[50]");
    }

    [Fact]
    public void HeartbeatFetchesItsIndexThenBeatsEveryDurationAndEarlyWhenThePoolGrows()
    {
        Game.Start();
        // One beat is sent at start, with index -1.
        Assert.Equal(1, Game.Requests("game/base/heart"));
        Assert.Contains("\"index\":-1", Last("game/base/heart"));
        // The next beat comes between 24.9 and 25.4 s, now with index 1.
        Game.Do("wait 24.9");
        Assert.Equal(1, Game.Requests("game/base/heart"));
        Game.Do("wait 0.5");
        Assert.Equal(2, Game.Requests("game/base/heart"));
        Assert.Contains("\"index\":1,", Last("game/base/heart"));

        // A pool increment of 5 sends a beat early. One merge worth 5 sends one extra beat with
        // hits [1], and the client's hits list is emptied once sent.
        GameServer.ClientConf["heart_gold_increment"] = 5;
        GameMain main = Load(1, (1, 0, 100));
        int beats = Game.Requests("game/base/heart");
        Game.Do(FireUp);
        Game.Do("wait 2");
        Assert.Equal(beats + 1, Game.Requests("game/base/heart"));
        Assert.Contains("\"hits\":[1]", Last("game/base/heart"));
        Assert.Equal(5, GameServer.Player.Gold);
        Assert.Equal(5, GameServer.Player.TodayPool);
        Assert.Empty(main.GameSettlementData.hits);
    }

    [Fact]
    public void NextLevelCarriesTheBallsOverRaisingThoseBelowItsLowestLevel()
    {
        Game.Start();
        // Two level-11 balls on the aim line win stage 7. The side balls, of levels 1 and 4, carry
        // over to the next stage.
        GameMain main = Load(7, (11, 0, 100), (11, 0, 300), (1, -300, -100), (4, 300, -100));
        Game.Do(FireUp);
        Game.Do("wait 3", "tap UI2Canvas/SuccessUI/freeRewardBtn", "wait 2", "tap UI2Canvas/ReceiveCompleteUI/btnOk");
        Assert.Equal(8, main.Stage);
        var carried = main.desktop.ballGroup.Cast<Transform>().ToDictionary(t => (int)t.localPosition.x, t => t.GetComponent<Ball>().level);
        // The level-1 ball is raised to 3 and the level-4 ball kept. The merged level 12 is not
        // carried, and the carried balls are taken from the 20.
        Assert.Equal(3, carried[-300]);
        Assert.Equal(4, carried[300]);
        Assert.DoesNotContain(12, carried.Values);
        Assert.Equal(20 - carried.Count, main.BallHasNum);
    }

    [Fact]
    public void AComboShowsItsTextAtTheBoundaryLine()
    {
        Game.Start();
        GameMain main = Load(1, (1, 0, 100), (2, 0, 250));
        Game.Do(FireUp);
        Assert.Contains("EffectCanvas/continueMergeTextPrf(Clone): 不错", Game.Do("wait 1", "screen"));
        // Finds the combo text among the effect canvas's children by its instance name.
        Transform text = main.effectCanvas.transform.Cast<Transform>().First(t => t.name == "continueMergeTextPrf(Clone)");
        // The boundary line lies 700 below the screen's centre; the text is put within 100 of it.
        Assert.InRange(text.localPosition.y, -800, -600);
    }
}
