/*
 * Checks the task panel and the special task by playing the same input lines the start program
 * reads, then reading the screen text, the player state kept by GameServer.Player and the requests
 * counted per route. Each test starts a fresh game, sets player fields, then taps rows, tabs and
 * the reward popup's OK button in the order the game needs. The local Tap calls EventSystem.Tap
 * directly, so a tap that finds no interactable button can be told apart from one that did
 * something. Gold starts at 0, so each coin total is the sum of the claims made so far. Every test
 * ends by checking that no error was reported.
 */
using System.Linq;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The task panel (level, medal and day tabs) and the special task.
public class TaskTests
{
    /// <summary>
    /// Medal points into the first medal group row, which holds the merge2 medal levels; Ok closes
    /// the reward popup that each successful claim opens.
    /// </summary>
    const string Task = "UI2Canvas/TaskUI/", Level = Task + "levelTaskPanel/content/", Medal = Task + "medalTaskPanel/content/prefabMedalTaskGroupItem(Clone)/";
    const string Ok = "tap UI2Canvas/ReceiveCompleteUI/btnOk";

    /// <summary>
    /// A missing object gives null here, and == true turns that into false instead of throwing.
    /// </summary>
    static bool Active(string path) => Program.Find(path)?.activeInHierarchy == true;

    /// <summary>
    /// The i-th row of a list in sibling order; if the list is missing, Find gives null and
    /// .transform throws a NullReferenceException.
    /// </summary>
    static GameObject Row(string list, int i) => Program.Find(Task + list + "/content").transform.GetChild(i).Find("btnReceive").gameObject;

    static string Tap(GameObject go)
    {
        // Kept apart from Program.Run so the result is visible: false when the first object up the
        // parents that takes clicks is not interactable, or when none takes clicks.
        bool t = EventSystem.Tap(go);
        UnityHost.Run(1);
        return t ? Program.Screen() : "nothing tapped";
    }

    [Fact]
    public void LevelMedalAndDayTasksAreClaimedFromTheStart()
    {
        // No time is run after loading, so the player fields set below are in place before the
        // first Do runs the game's first five seconds of frames.
        Game.Start(seconds: 0);
        PlayerState p = GameServer.Player;
        p.MaxStage = 3;
        p.Stage = 2;
        // Sixty two-merges with medal level 1 already claimed leave medalTaskItemArray1 as the row
        // to claim, which raises MedalClaimed to 2.
        p.MedalCounts["merge2"] = 60;
        p.MedalClaimed["merge2"] = 1;
        Game.Do("wait 5");
        Assert.True(Active("UICanvas/menu/topGroup/topButtonGroup/taskBtn/redDot"));

        string s = Game.Do("tap UICanvas/menu/topGroup/topButtonGroup/taskBtn", "wait 1", "screen");
        Assert.Contains(Level + "prefabTaskItem(Clone)/textTitle: 到达第3关", s);
        Assert.Contains(Level + "prefabTaskItem(Clone)/textProgress: 3/3", s);
        // With MaxStage 3 the reach-stage-3 task is complete (3/3) and a later one shows 3 of 5.
        Assert.Contains(Level + "prefabTaskItem(Clone)/textProgress: 3/5", s);
        s = Game.Do("tap " + Level + "prefabTaskItem(Clone)/btnReceive", "wait 1", "screen");
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +100", s);
        Assert.Contains("coinBar/coinText: 100", s);
        Assert.Contains(3, p.StageTasksClaimed);

        // the medal icon on the main screen opens the medal tab
        s = Game.Do(Ok, "tap UI2Canvas/TaskUI/closeBtn", "wait 1", "tap UICanvas/menu/topGroup/topGameInfo/medalGroup/medal0", "wait 1", "screen");
        Assert.True(Active(Task + "medalTaskPanel"));
        Assert.Contains(Medal + "titleText: 二连合成(当前60次)", s);
        s = Game.Do("tap " + Medal + "medalTaskItemArray1/btnReceive", "wait 1", "screen");
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +300", s);
        Assert.Equal(2, p.MedalClaimed["merge2"]);

        s = Game.Do(Ok, "tap UI2Canvas/TaskUI/dayTaskBtn", "wait 1", "screen");
        Assert.True(Active(Task + "dayTaskPanel") && !Active(Task + "medalTaskPanel"));
        Assert.Contains(Task + "dayTaskPanel/content/prefabTaskItem(Clone)/textTitle: 到达第2关", s);
        s = Game.Do("tap " + Task + "dayTaskPanel/content/prefabTaskItem(Clone)/btnReceive", "wait 1", "screen");
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +50", s);
        // 100 from the level task, 300 from the medal and 50 from the day task: 450.
        Assert.Contains("coinBar/coinText: 450", s);
        Assert.Equal(new[] { 2 }, p.DayTasksClaimed);
        Assert.Equal(1, Game.Requests("game/day/task/reward"));
        Assert.Equal(1, Game.Requests("game/stage/task/reward"));
        Assert.Equal(450, p.Gold);

        // closing refreshes the red dot from game/info: nothing left to claim
        int info = Game.Requests("game/info");
        Game.Do(Ok, "tap UI2Canvas/TaskUI/closeBtn", "wait 1");
        Assert.False(Active("UI2Canvas/TaskUI"));
        Assert.Equal(info + 1, Game.Requests("game/info"));
        Assert.False(Active("UICanvas/menu/topGroup/topButtonGroup/taskBtn/redDot"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void ClaimsFollowOrderStatusAndServerAnswers()
    {
        Game.Start();
        PlayerState p = GameServer.Player;
        p.MaxStage = 3;
        p.Stage = 4;
        p.MedalCounts["merge2"] = 60;
        Game.Do("tap UICanvas/menu/topGroup/topButtonGroup/taskBtn", "wait 1");

        // a failed claim adds nothing and shows no reward; the row stays claimable
        UnityBridge.FailNext("game/stage/task/reward");
        // The failed request still counts in Requests, which is why two stage-reward requests are
        // expected below.
        Assert.DoesNotContain("ReceiveCompleteUI", Tap(Row("levelTaskPanel", 0)));
        Assert.Equal(0, p.Gold);
        Assert.Contains("ReceiveCompleteUI/textReward: +100", Tap(Row("levelTaskPanel", 0)));
        Game.Do(Ok);
        // claimed (status 2): the button no longer answers; still running (status 0): the panel closes to play
        Assert.Equal("nothing tapped", Tap(Row("levelTaskPanel", 0)));
        // Row 1 is not finished, so the tap closes the panel and sends no request.
        Tap(Row("levelTaskPanel", 1));
        Assert.False(Active("UI2Canvas/TaskUI"));
        Assert.Equal(2, Game.Requests("game/stage/task/reward"));

        // reopened: one tab tap loads once (no listeners left from before); medal levels are claimed in order
        Game.Do("tap UICanvas/menu/topGroup/topButtonGroup/taskBtn", "wait 1", "tap UI2Canvas/TaskUI/medalTaskBtn", "wait 1");
        // No wait is needed: the refusal message appears at once and no medal request is sent.
        string s = Game.Do("tap " + Medal + "medalTaskItemArray1/btnReceive", "screen");
        Assert.Contains("textContent: 请先领取上一份奖励", s);
        Assert.Equal(0, Game.Requests("game/medal/task/reward"));
        // Level 0 first, then level 1. The two medal claims add 400, and level 1 paid 300 in the
        // first test, so level 0 paid 100: 100 + 400 = 500.
        Game.Do("tap " + Medal + "medalTaskItemArray0/btnReceive", "wait 1", Ok, "tap " + Medal + "medalTaskItemArray1/btnReceive", "wait 1");
        Assert.Equal(1, Game.Requests("game/medal/task/info"));
        Assert.Equal(2, Game.Requests("game/medal/task/reward"));
        Assert.Equal(2, p.MedalClaimed["merge2"]);
        Assert.Equal(500, p.Gold);

        // the day tab claims on the day route with a body naming no task: all done day tasks are claimed
        Game.Do(Ok, "tap UI2Canvas/TaskUI/dayTaskBtn", "wait 1");
        Tap(Row("dayTaskPanel", 0));
        Assert.Equal(1, Game.Requests("game/day/task/info"));
        // Sorted because only which day tasks were claimed is checked, not their order.
        Assert.Equal(new[] { 2, 4 }, p.DayTasksClaimed.OrderBy(x => x));
        Assert.Contains("\"params_data\":{\"\":\"\"}", UnityBridge.Calls.Last(c => c.Route == "game/day/task/reward").Args);
        // The one tap above claimed both day rows, so row 1 no longer answers.
        Assert.Equal("nothing tapped", Tap(Row("dayTaskPanel", 1)));
        // 500 plus 150 from the two day tasks.
        Assert.Equal(650, p.Gold);
        Assert.Equal(2, Game.Requests("game/stage/task/reward"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void SpecialTaskRunsFromItsOpener()
    {
        Game.Start();
        const string Ui = "GameMain/taskSpecialUI";
        // Only the tips differ between jumps; non-empty tips stop the jump and show as a message.
        JSONObject Info(string tips) => new JSONObject("{\"pos\":\"sp1\",\"tips\":\"" + tips + "\",\"cycle_count\":3,\"reward\":{\"gold\":50},\"config\":{\"action_type\":\"app\",\"action\":\"special\"}}");

        // tips block the task; without the app's ad permission the opener only asks for it
        TaskJumpController.GetInstance().Jump(Info("明日再来"));
        Assert.Contains("textContent: 明日再来", Game.Do("screen"));
        UnityBridge.ActiveAppAdPermission = false;
        TaskJumpController.GetInstance().Jump(Info(""));
        Game.Do("wait 1");
        Assert.False(Active(Ui));
        // Exactly one permission request, made by the jump with no tips while the permission is
        // off.
        Assert.Equal("[\"sp1\"]", UnityBridge.Calls.Single(c => c.Method == "requestActivePersmission").Args);

        TaskJumpController.GetInstance().Jump(Info(""));
        string s = Game.Do("wait 1", "screen");
        Assert.Contains(Ui + "/textTimes: 今日剩余3次", s);
        Assert.Contains(Ui + "/textReward: <size=46>金币：+50</size>", s);
        // done in the app: the shell answers on the lasting handler and the panel closes
        Game.Do("tap " + Ui + "/btnToRun", "wait 1");
        // The task data is a JSON string nested inside the call's JSON args, hence the escaped
        // quotes.
        Assert.Contains("\\\"action\\\":\\\"special\\\",\\\"pos\\\":\\\"sp1\\\"", UnityBridge.Calls.Last(c => c.Method == "taskJump").Args);
        Assert.False(Active(Ui));

        // not clicked in the app: task/special/watchad pays, the incomplete popup shows it and its close shows the reward
        TaskJumpController.GetInstance().Jump(Info(""));
        // The next taskJump call is answered with noclick.
        UnityBridge.FailNext("taskJump", "noclick");
        s = Game.Do("wait 1", "tap " + Ui + "/btnToRun", "wait 1", "screen");
        Assert.Equal(1, Game.Requests("task/special/watchad"));
        Assert.Contains("GameMain/taskSpecialInCompleteUI/rewardNumText: 金币： +50", s);
        s = Game.Do("tap GameMain/taskSpecialInCompleteUI/closeBtn", "wait 1", "screen");
        Assert.Contains("UI2Canvas/ReceiveCompleteUI/textReward: +50", s);
        Assert.Contains("coinBar/coinText: 50", s);
        // Gold started at 0, so the earlier run completed in the app added no gold; the 50 comes
        // from the watchad path alone.
        Assert.Equal(50, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }
}
