/*
 * Starts the game against the test server and checks the main screen it settles on, the first-run
 * tutorial path, and the retry when the client configuration or game info request fails once.
 */
using com.evvotro.brigde;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainScreen()
    {
        GameMain main = Game.Start();
        string screen = Game.Do("screen");
        // The loading panel hides only after the configuration and game info have both arrived.
        Assert.False(GameCtrl.GetInstance().loadingUI.activeSelf);
        Assert.Contains("UICanvas/menu/topGroup/topGameInfo/coinBar/coinText: 0", screen);
        Assert.Contains("历史最高1关", screen);
        Assert.Contains("今日存钱罐:0", screen);
        Assert.Contains("UICanvas/bombBallBtn/propNumText: x1", screen);
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Assert.NotNull(main.ReadyBall);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void FirstRunOpensTheTutorialWithoutAReadyBall()
    {
        GameMain main = Game.Start(firstRun: true);
        Assert.True(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        Assert.Null(main.ReadyBall);
        // The first run shows the tutorial and sends no heartbeat.
        Assert.Equal(0, Game.Requests("game/base/heart"));
    }

    [Fact]
    public void ConfigErrorAndGameInfoErrorRetry()
    {
        // With client/conf failing, game/info is never sent; the retry within 6 s sends the
        // configuration again and loading finishes.
        Game.Start(seconds: 1, setUp: () => UnityBridge.FailNext("client/conf"));
        Assert.True(GameCtrl.GetInstance().loadingUI.activeSelf);
        Assert.Equal(0, Game.Requests("game/info"));
        UnityHost.Run(6);
        Assert.Equal(2, Game.Requests("client/conf"));
        Assert.False(GameCtrl.GetInstance().loadingUI.activeSelf);

        // Here the configuration succeeds, so game/info is sent once, fails, and is sent a second
        // time before loading hides.
        Game.Start(seconds: 1, setUp: () => UnityBridge.FailNext("game/info"));
        Assert.Equal(1, Game.Requests("game/info"));
        Assert.True(GameCtrl.GetInstance().loadingUI.activeSelf);
        UnityHost.Run(6);
        Assert.Equal(2, Game.Requests("game/info"));
        Assert.False(GameCtrl.GetInstance().loadingUI.activeSelf);
    }
}
