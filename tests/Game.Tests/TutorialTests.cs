/*
 * Covers the first-run tutorial: the paged how-to-play dialog, the five guided help steps that lay
 * out table balls from the bundled help map files, and the final score page. Table contents are
 * compared to the JSON files as sorted "level@position" strings, so order does not matter. Also
 * checks the idle hint hand, skipping the tutorial when is_approve is set, and reopening the
 * dialog from the settings.
 */
using System.Collections.Generic;
using System.IO;
using Server;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Group takes the step number as a suffix to name each help panel.
    /// </summary>
    const string H2 = "UI2Canvas/HowToPlay2UI/", Group = "UI2Canvas/HelpManager/helpInfoGroup/helpInfoPanelArray";

    static bool On(string path) => Program.Find(path) != null && Program.Find(path).activeInHierarchy;

    /// <summary>
    /// Sorted so the comparison with TableBalls ignores the order of balls in the file.
    /// </summary>
    static List<string> Balls(JSONObject balls)
    {
        var l = new List<string>();
        for (int i = 0; i < balls.Count; i++) l.Add(balls[i]["level"].ToInt() + "@" + JSONTemplates.ToVector3(balls[i]["pos"]));
        l.Sort();
        return l;
    }

    static List<string> TableBalls()
    {
        var l = new List<string>();
        foreach (Transform t in GameMain.GetInstance().desktop.ballGroup)
            if (t.gameObject.activeSelf) l.Add(t.GetComponent<Ball>().level + "@" + t.localPosition);
        l.Sort();
        return l;
    }

    [Fact]
    public void NewPlayerWatchesTheHelpPagesAndGoesOnToPlay()
    {
        GameMain main = Game.Start(firstRun: true);
        Assert.Equal(HelpManager.HelpState.HelpStep1, HelpManager.StepNum);
        Assert.True(On(H2 + "nextBtn"));
        Assert.False(On(H2 + "btnClose"));
        // The start button is hidden on the first page, so the tap finds nothing to press.
        Assert.Equal("nothing to tap at " + H2 + "startGameBtn", Game.Do("tap " + H2 + "startGameBtn").Trim());
        Assert.True(On(H2 + "rawImage"));
        Assert.Null(main.ReadyBall);

        // Three nexts reach the fourth page and last goes back to the third; two more nexts reach
        // the fifth page, the only one with the start button and without next.
        Game.Do("tap " + H2 + "nextBtn", "tap " + H2 + "nextBtn", "tap " + H2 + "nextBtn", "tap " + H2 + "lastBtn");
        Assert.False(On(H2 + "startGameBtn"));
        Game.Do("tap " + H2 + "nextBtn", "tap " + H2 + "nextBtn");
        Assert.True(On(H2 + "startGameBtn"));
        Assert.False(On(H2 + "nextBtn"));
        // Paging alone does not finish the tutorial.
        Assert.Equal(0, Game.Requests("game/tutorial/finish"));

        Game.Do("tap " + H2 + "startGameBtn", "wait 5");
        main = GameMain.GetInstance();
        Assert.Equal(HelpManager.HelpState.HelpOver, HelpManager.StepNum);
        // The finished state is stored as helpStepNum 7.
        Assert.Equal(7, PlayerPrefs.GetInt("helpStepNum"));
        Assert.Equal(1, Game.Requests("game/tutorial/finish"));
        Assert.True(GameServer.Player.TutorialDone);
        Assert.False(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        Assert.False(GameCtrl.GetInstance().loadingUI.activeSelf);
        Assert.Equal(GameMain.GameState.START, main.GAME_STATE);
        Assert.NotNull(main.ReadyBall);
        // Heartbeats begin once the tutorial is over; none were sent on the first-run start.
        Assert.True(Game.Requests("game/base/heart") > 0);
        Assert.Contains("剩20球", Game.Do("screen"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void HelpStepsFromTheBackgroundTapLoadTheHelpMapsAndEndAtHelpOver()
    {
        Game.Start(firstRun: true);
        HelpManager help = HelpManager.GetInstance();
        // The background tap starts the guided steps and drops the shield.
        Game.Do("tap UI2Canvas/HelpManager/helpInfoGroupBgBtn", "wait 1");
        Assert.False(help.shieldBg.activeSelf);
        string[] titles = { "合成小球", "连续合成", "看准目标", "连消加分", "炸弹球" };
        // The ready ball level for each step; step 5 expects -1.
        int[] readyLevels = { 1, 2, 3, 3, -1 };
        for (int step = 1; step <= 5; step++)
        {
            Assert.Equal((HelpManager.HelpState)step, HelpManager.StepNum);
            string panel = Group + step;
            Assert.True(On(panel));
            Assert.False(help.helpInfoGroupBgBtn.gameObject.activeSelf);
            Assert.Contains(panel + "/titleText: " + titles[step - 1], Game.Do("screen"));
            // Each step must lay out exactly the base_balls of data/helpMapData{step}.json.
            string file = Path.Combine(UnityHost.DataPath, "data", "helpMapData" + step + ".json");
            Assert.Equal(Balls(new JSONObject(File.ReadAllText(file))["base_balls"]), TableBalls());
            Assert.Equal(readyLevels[step - 1], GameMain.GetInstance().ReadyBall.level);

            // The guide mask shows and the hand points at the panel's help button.
            GameObject btn = Program.Find(panel + "/helpBtn");
            Guide guide = GameCtrl.GetInstance().guideMask.GetComponent<Guide>();
            Assert.True(guide.gameObject.activeSelf);
            Assert.True(help.Hand.activeSelf);
            // The hand sits at the help button's local point (50,-50) converted to world space.
            Assert.Equal(btn.transform.TransformPoint(new Vector3(50, -50, 0)), help.Hand.transform.position);

            Game.Do("tap " + panel + "/helpBtn");
            Assert.False(On(panel));
            Assert.False(guide.gameObject.activeSelf);
            Assert.False(help.Hand.activeSelf);
            Assert.True(help.shieldBg.activeSelf);
            // Step 5 needs a shorter wait before the next state.
            Game.Do("wait " + (step == 5 ? 3 : 5), "wait 1");
        }

        // The last step explains the score and any tap on the background ends the tutorial.
        Assert.Equal(HelpManager.HelpState.HelpStep7, HelpManager.StepNum);
        Assert.True(On(Group + "6"));
        Assert.Contains("得分与过关", Game.Do("screen"));
        // The last page has no guide mask.
        Assert.False(GameCtrl.GetInstance().guideMask.activeSelf);
        Game.Do("tap UI2Canvas/HelpManager/helpInfoGroupBgBtn", "wait 5");
        Assert.Equal(HelpManager.HelpState.HelpOver, HelpManager.StepNum);
        Assert.False(On("UI2Canvas/HelpManager/helpInfoGroup"));
        Assert.False(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        Assert.NotNull(GameMain.GetInstance().ReadyBall);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void IdleHandShowsAfterTheTimeoutOnlyWithFewerThanTwoBalls()
    {
        GameMain main = Game.Start();
        HelpManager help = HelpManager.GetInstance();
        // With fewer than two balls the hand is a child of the desktop.
        Assert.True(help.Hand.activeSelf);
        Assert.Same(main.desktop.transform, help.Hand.transform.parent);

        // A touch hides it; it comes back once the game has been left alone for HELP_TIME_OUT (1 s).
        Game.Do("touch 540 100");
        Assert.False(help.Hand.activeSelf);
        // 0.8 s after release is still under the timeout; 0.4 s more (1.2 s) brings the hand back.
        Game.Do("up", "wait 0.8");
        Assert.False(help.Hand.activeSelf);
        Game.Do("wait 0.4");
        Assert.True(help.Hand.activeSelf);

        // With two saved balls the hand is not placed under the desktop.
        main = Game.Start(setUp: () =>
        {
            GameServer.Player.Balls.Add(JsonBall(1, -200));
            GameServer.Player.Balls.Add(JsonBall(2, 200));
        });
        Assert.Equal(2, main.desktop.ballGroup.childCount);
        Assert.NotSame(main.desktop.transform, HelpManager.GetInstance().Hand.transform.parent);
        Assert.Empty(UnityHost.Errors);
    }

    /// <summary>
    /// A saved ball record with x and z at 0 and the given y.
    /// </summary>
    static System.Text.Json.Nodes.JsonNode JsonBall(int level, int y) =>
        System.Text.Json.Nodes.JsonNode.Parse("{\"level\":" + level + ",\"pos\":{\"x\":0,\"y\":" + y + ",\"z\":0}}");

    [Fact]
    public void ReviewBuildSkipsTheTutorial()
    {
        // is_approve set to 1 skips the tutorial even on a first run, hides the withdraw button
        // and sends no tutorial finish.
        GameMain main = Game.Start(firstRun: true, setUp: () => GameServer.ClientConf["is_approve"] = 1);
        Assert.Equal(HelpManager.HelpState.HelpOver, HelpManager.StepNum);
        Assert.False(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        Assert.False(main.withdrawBtn.gameObject.activeSelf);
        Assert.NotNull(main.ReadyBall);
        Assert.Equal(0, Game.Requests("game/tutorial/finish"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void HelpFromTheSettingsOpensAgainOnItsFirstPage()
    {
        Game.Start();
        HowToPlay2UI help = GameCtrl.GetInstance().howToPlay2UI.GetComponent<HowToPlay2UI>();
        Game.Do("tap UICanvas/menu/topGroup/topGameInfo/settingBtn", "wait 0.5", "tap UI2Canvas/SettingUI/aboutBtn", "wait 0.5");
        // Closing on the third page and reopening must reset to the first page's video.
        Game.Do("tap " + H2 + "nextBtn", "tap " + H2 + "nextBtn", "tap " + H2 + "btnClose", "tap UI2Canvas/SettingUI/aboutBtn", "wait 0.5");
        Assert.Same(help.videoPlayerA[0].texture, help.rawImage.texture);
        Game.Do("tap " + H2 + "nextBtn", "wait 0.5");
        // One next then shows the second page's title image and video.
        Assert.Same(help.titleImageSA[1], help.titleImage.sprite);
        Assert.Same(help.videoPlayerA[1].texture, help.rawImage.texture);
        Assert.Empty(UnityHost.Errors);
    }
}
