/*
 * Plays the timed ranking mode from the ranking list's start button through to its score screen
 * and back. The tests read the route arguments sent over the bridge to check the start and finish
 * signatures and the scores. Rounds end when time runs out or balls run out, a later round of the
 * day costs gold, and a failed finish is not sent again. Leaving through the quit dialog or losing
 * focus mid-round returns to normal mode.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using Xunit;

public class TimeModeTests
{
    const string Start = "tap UI2Canvas/ReadyUI/startGameBtn";

    // From the start: the ranking list's start button opens the time mode and its ReadyUI.
    static GameMain OpenTimeMode()
    {
        GameMain main = Game.Start();
        // Seeding Unity's random generator after Start keeps the ball sequence the same between
        // runs.
        Random.InitState(5);
        Game.Do("tap DesktopCanvas/desktopGroup/desktop/rankingListBtn", "wait 2", "tap UI2Canvas/RankingListUI/startTimeGameBtn", "wait 1");
        return main;
    }

    /// <summary>
    /// params_data of the last bridge call on that route, so later calls replace earlier ones.
    /// </summary>
    static JsonNode Sent(string route) => JsonNode.Parse(UnityBridge.Calls.Last(c => c.Route == route).Args)["params_data"];

    /// <summary>
    /// Lowercase hex of the MD5 of the UTF-8 bytes, the format compared with the sent sign.
    /// </summary>
    static string Md5(string s) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));

    /// <summary>
    /// A missing object counts as inactive rather than throwing.
    /// </summary>
    static bool Active(string path) => Program.Find(path)?.activeInHierarchy == true;

    static void NoErrors() => Assert.Empty(UnityHost.Errors);

    [Fact]
    public void RoundFromTheRankingListToItsScoreScreenAndBack()
    {
        GameMain main = OpenTimeMode();
        string ready = Game.Do("screen");
        Assert.Contains("UICanvas/timeModeMenu/timeText: 60秒", ready);
        // The ready panel's combo table matches GetScore for 1 to 5 merges; bombs are shown as 20
        // per ball.
        foreach (string s in new[] { "infoTexts0: 10", "infoTexts1: 30", "infoTexts2: 70", "infoTexts3: 150", "infoTexts4: 310", "infoTexts5: 20*N" })
            Assert.Contains("UI2Canvas/ReadyUI/" + s, ready);
        Assert.Contains("timeModeDesktopPrf(Clone)", ready);
        // The first round of the day is free, so no coin cost is shown.
        Assert.False(Active("UI2Canvas/ReadyUI/coinInfo"));

        Game.Do(Start, "wait 4");
        JsonNode start = Sent("game/race/start");
        // The start sign is the MD5 of start_ts followed by "time_race".
        Assert.Equal(Md5((string)start["start_ts"] + "time_race"), (string)start["sign"]);
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Assert.False(Active("UI2Canvas/ReadyUI"));
        // x runs 300, 380, …, 780: seven shots, two seconds apart.
        for (int x = 300; x <= 780; x += 80) Game.Do("touch 540 960", "move " + x + " 1200", "up", "wait 2");
        int score = TimeModeGame.GetInstance().TimeModeScore;
        Assert.True(score > 0);
        // No finish is sent while time remains.
        Assert.Equal(0, Game.Requests("game/race/finish"));

        // Waiting 52 more seconds runs past the 60 s round, which sends exactly one finish
        // carrying the score reached.
        string end = Game.Do("wait 52", "screen");
        Assert.Equal(1, Game.Requests("game/race/finish"));
        Assert.Equal(score, (int)Sent("game/race/finish")["score"]);
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/topScoreText: 今日最高得分：" + score + "分", end);
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/scoreText: " + score + "分", end);
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/rankingText: 当前排名：", end);
        // Cost -0 confirms the free first round.
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/costGoldText: -0", end);
        Assert.Equal(score, GameServer.Player.BestScoreToday);

        Game.Do("tap UI2Canvas/ScoreStatisticsUI/backBtn", "wait 3");
        Assert.Equal(Constant.GameRunMode.normal, Constant.GAME_RUN_MODE_STATE);
        Assert.True(Active("UICanvas/menu") && Active("UI2Canvas/RankingListUI"));
        Assert.False(Active("UICanvas/timeModeMenu"));
        NoErrors();
    }

    [Fact]
    public void ScoreRuleCombosRainbowsAndBombs()
    {
        OpenTimeMode();
        Game.Do(Start, "wait 4");
        TimeModeGame t = TimeModeGame.GetInstance();
        // Combos over five are capped: GetScore(6) equals GetScore(5) = 310.
        Assert.Equal(new[] { 10, 30, 70, 150, 310, 310 }, Enumerable.Range(1, 6).Select(t.GetScore));
        t.SettlementTimeModeScore(3);
        t.SettlementTimeModeScore(4, true);
        t.AddBombTimeModeScore(3);
        // 3 merges give 70, the flagged 4-merge gives 50 rather than GetScore(4) = 150, and 3 bomb
        // balls give 3*20 = 60, totalling 180.
        Assert.Equal(70 + 50 + 3 * 20, t.TimeModeScore);
        Assert.Contains("UICanvas/timeModeMenu/scoreText: 180分", Game.Do("screen"));
        // The server checks the finish sign over its key, the score and end_ts before it answers.
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/scoreText: 180分", Game.Do("wait 66", "screen"));
        Assert.Equal(180, (int)Sent("game/race/finish")["score"]);
        NoErrors();
    }

    [Fact]
    public void TimeUpOrNoBallsEndOnceRestartCostsGoldRefusalsToast()
    {
        GameMain main = OpenTimeMode();
        Game.Do(Start, "wait 4");
        TimeModeGame t = TimeModeGame.GetInstance();
        // With time and balls left, CheckOver does not end the round.
        t.CheckOver();
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Game.Do("wait 60");
        Assert.Equal(GameMain.GameState.FAIL, main.GAME_STATE);
        main.BallHasNum = 0;
        // The round already ended at time-up; running out of balls afterwards sends no second
        // finish.
        t.CheckOver();
        Assert.Contains("UI2Canvas/ScoreStatisticsUI/scoreText: 0分", Game.Do("wait 6", "screen"));
        Assert.Equal(1, Game.Requests("game/race/finish"));

        // The second round of the day costs gold; the ready dialog opens at full size again.
        Assert.Contains("UI2Canvas/ReadyUI/coinText: -100", Game.Do("tap UI2Canvas/ScoreStatisticsUI/restartBtn", "wait 1", "screen"));
        Assert.True(Active("UI2Canvas/ReadyUI/coinInfo") && !Active("UI2Canvas/ScoreStatisticsUI"));
        Assert.Equal(1f, Program.Find("UI2Canvas/ReadyUI/dlg").transform.localScale.x);
        // With too little gold, starting shows a toast and the countdown group never opens.
        Assert.Contains("金币不足", Game.Do(Start, "wait 1", "screen"));
        Assert.True(Active("UI2Canvas/ReadyUI/startGameBtn") && !Active("UI2Canvas/ReadyUI/readyNumGroup"));

        GameServer.Player.Gold = 150;
        Game.Do(Start, "wait 4");
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        // 150 gold less the 100 cost leaves 50.
        Assert.Equal(50, GameServer.Player.Gold);
        UnityBridge.FailNext("game/race/finish");
        main.BallHasNum = 0;
        t.CheckOver();
        // A failed finish shows an error toast instead of the score screen.
        Assert.Contains("数据更新，请尝试重启游戏。 code -1", Game.Do("wait 6", "screen"));
        Assert.False(Active("UI2Canvas/ScoreStatisticsUI"));
        Game.Do("wait 60");
        // Two finishes in all: the first round's and the failed one, which is not retried during
        // the next 60 s.
        Assert.Equal(2, Game.Requests("game/race/finish"));
        NoErrors();
    }

    [Fact]
    public void CloseThroughQuitUIAndReturningFocusLeaveTheRound()
    {
        GameMain main = OpenTimeMode();
        Game.Do(Start, "wait 4", "tap UICanvas/timeModeMenu/closeBtn");
        Assert.True(Active("UI2Canvas/QuitUI"));
        Game.Do("tap UI2Canvas/QuitUI/continueBtn");
        Assert.False(Active("UI2Canvas/QuitUI"));
        // Continuing from the quit dialog keeps the round running.
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Game.Do("tap UICanvas/timeModeMenu/closeBtn", "tap UI2Canvas/QuitUI/quitBtn", "wait 3");
        Assert.Equal(Constant.GameRunMode.normal, Constant.GAME_RUN_MODE_STATE);
        Assert.True(Active("UICanvas/menu") && Active("UI2Canvas/RankingListUI"));
        // Quitting sends no finish.
        Assert.Equal(0, Game.Requests("game/race/finish"));

        // Again from the reopened ranking list; leaving the app mid-round restarts the game.
        GameServer.Player.Gold = 100;
        Game.Do("tap UI2Canvas/RankingListUI/startTimeGameBtn", "wait 1", Start, "wait 4");
        Assert.Equal(GameMain.GameState.START, GameMain.GetInstance().GAME_STATE);
        // Regaining focus during a round shows a restart toast, and after 4 s the game is back in
        // normal mode.
        UnityHost.Broadcast("OnApplicationFocus", true);
        Assert.Contains("游戏退出中断，准备重启游戏。", Game.Do("screen"));
        Game.Do("wait 4");
        Assert.Equal(Constant.GameRunMode.normal, Constant.GAME_RUN_MODE_STATE);
        Assert.True(Active("UICanvas/menu") && !Active("UICanvas/timeModeMenu"));
        NoErrors();
    }
}
