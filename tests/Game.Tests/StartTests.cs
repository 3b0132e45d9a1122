using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainScreen()
    {
        GameMain main = Game.Start();
        string screen = Game.Do("screen");
        Assert.False(GameCtrl.GetInstance().loadingUI.activeSelf);
        Assert.Contains("UICanvas/menu/topGroup/topGameInfo/coinBar/coinText: 0", screen);
        Assert.Contains("历史最高1关", screen);
        Assert.Contains("UICanvas/bombBallBtn/propNumText: x1", screen);
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Assert.NotNull(main.ReadyBall);
        Assert.True(Game.Requests("game/base/heart") >= 1);
        Assert.Empty(UnityEngine.UnityHost.Errors);
    }
}
