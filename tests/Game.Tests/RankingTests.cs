/*
 * Exercises the ranking-list panel against the fake server: the time-race and advance boards,
 * praising rows, paging by dragging, yesterday's board, the gold-record history and the
 * how-to-play popup that opens by itself. The constants build scene paths from the panel root, and
 * Row points into a board's scroll content at a cloned ranking item. Drag ends a drag on a board's
 * scroll view and runs one host step, which is what requests the next page; Pages reads the page
 * numbers back out of the recorded bridge requests. Open and Close tap the panel's own buttons, so
 * each test moves through the UI the way a player would.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RankingTests
{
    /// <summary>
    /// R ends with a slash so the other paths can be appended directly.
    /// </summary>
    const string R = "UI2Canvas/RankingListUI/", TimeBest = R + "timeGameGroup/timeGameBestPanel", AdvBest = R + "advanceListGroup/advanceListBestPanel";
    const string Row = "/scrollView/Viewport/Content/rankingListItemPrf(Clone)/", Help = "UI2Canvas/HowToPlayUI/", Toast = "UI2Canvas/toastUIPrf(Clone)/";
    const string Record = "UI2Canvas/RankingGoldRecordUI/";

    /// <summary>
    /// One child of the scroll content per loaded row, so this counts rows across all pages loaded
    /// so far.
    /// </summary>
    static int Rows(string panel) => Program.Find(panel + "/scrollView/Viewport/Content").transform.childCount;

    /// <summary>
    /// Parses params_data.page out of each recorded request's JSON arguments in send order; a
    /// request on that route without a page would throw here rather than be skipped.
    /// </summary>
    static List<int> Pages(string route) =>
        UnityBridge.Calls.FindAll(c => c.Route == route).ConvertAll(c => (int)JsonNode.Parse(c.Args)["params_data"]["page"]);

    static void Drag(string panel)
    {
        // Only the end of the drag is sent, then one host step lets the page request and its reply
        // land before rows are counted.
        EventSystem.EndDrag(Program.Find(panel + "/scrollView"));
        UnityHost.Run(1);
    }

    /// <summary>
    /// TrimEnd lets the slash-ended prefixes such as Help be passed as they stand;
    /// activeInHierarchy is false whenever any parent is hidden.
    /// </summary>
    static bool Shown(string path) => Program.Find(path.TrimEnd('/')).activeInHierarchy;

    /// <summary>
    /// Returns the screen dump taken two seconds after the tap, which covers the board's info
    /// request.
    /// </summary>
    static string Open() => Game.Do("tap DesktopCanvas/desktopGroup/desktop/rankingListBtn", "wait 2", "screen");

    static void Close() => Game.Do("tap " + R + "closeBtn", "wait 1");

    [Fact]
    public void RankingListPraisePagingRecordsAndHelpFromTheStart()
    {
        Game.Start();
        // 2500 is recorded and then moved into a past day by NewDay, so it shows up in the
        // gold-record history below while today's best becomes 2600.
        GameServer.Player.BestScoreToday = 2500;
        GameServer.NewDay();
        GameServer.Player.BestScoreToday = 2600;

        string s = Open();
        // The first opening shows the how-to-play popup by itself, on the time-race text.
        Assert.Contains(Help + "textContent: 1. 限时赛", s);
        Assert.Contains(TimeBest + Row + "numText: 3000分", s);
        // 2600 against a top score of 3000 is expected at rank 6.
        Assert.Contains(R + "userInfoBar/rankText: 6", s);
        Assert.Contains(R + "userInfoBar/numText: 2600分", s);
        Assert.Equal(1, Game.Requests("game/race/rank/info"));

        // One Do call dismisses the help and then praises the first row of the time board.
        s = Game.Do("tap " + Help + "btnOk", "tap " + TimeBest + Row + "praiseBtn", "wait 1", "screen");
        Assert.False(Shown(Help));
        Assert.Contains(Toast + "textContent: 今日剩余点赞数：4", s);
        Assert.Contains(Toast + "textTitle: 我的金币+20", s);
        // The coin bar goes from 0 to the 20 just paid.
        Assert.Contains("coinBar/coinText: 20", s);
        Assert.Contains(TimeBest + Row + "praiseText: 1", s);
        // The server keys praises as the board name, a colon and the row's uid.
        Assert.Contains("race:20001", GameServer.Player.Praised);

        // A page holds ten rows, so one drag brings page 2 and twenty rows.
        Assert.Equal(10, Rows(TimeBest));
        Drag(TimeBest);
        Assert.Equal(new List<int> { 2 }, Pages("game/race/rank"));
        Assert.Equal(20, Rows(TimeBest));

        s = Game.Do("tap " + R + "advanceListBtn", "wait 2", "screen");
        Assert.Contains(AdvBest + Row + "numText: 80关", s);
        // The time board is hidden once the advance tab shows, so its top score drops out of the
        // screen dump.
        Assert.DoesNotContain("3000分", s);
        Assert.Contains(Help + "textContent: 1. 闯关榜", s);
        Assert.Equal(1, Game.Requests("game/improve/rank/info"));

        s = Game.Do("tap " + Help + "btnClose", "tap " + R + "timeGameBtn", "tap " + R + "rankingGoldRecordBtn", "wait 2", "screen");
        Assert.Contains(Record + "timeGamePanel/objTimeRecordListSV/objTimeRecordList/prefabRecordItem(Clone)/textRank: 第7名", s);
        Assert.Contains("prefabRecordItem(Clone)/textScore: 2500", s);
        // The history is asked page by page until a page comes back empty, so the single past
        // record costs two requests.
        Assert.Equal(new List<int> { 1, 2 }, Pages("game/race/rank/history"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void PraiseIsRefusedTwiceAndAfterTheDailyLimitAndPaysBothRewardsOnMyOwnRow()
    {
        Game.Start();
        GameServer.Player.BestScoreToday = 2600;
        Open();
        Game.Do("tap " + Help + "btnOk", "tap " + R + "userInfoBar/praiseBtn", "wait 1");
        string s = Game.Do("screen");
        // Praising one's own row pays 30 instead of the 20 another row pays.
        Assert.Contains(Toast + "textTitle: 我的金币+30", s);
        Assert.Contains(R + "userInfoBar/praiseText: 1", s);
        Assert.Contains("coinBar/coinText: 30", s);

        // a praised row's button is off; a row praised elsewhere meanwhile is refused
        Game.Do("tap " + TimeBest + Row + "praiseBtn", "wait 1");
        // After praising, the first row's button is switched off and the tap finds nothing to hit.
        Assert.Contains("nothing to tap", Game.Do("tap " + TimeBest + Row + "praiseBtn"));
        Transform rows = Program.Find(TimeBest + "/scrollView/Viewport/Content").transform;
        // Marks the second row as praised on the server only, so the client still offers an
        // enabled button there.
        GameServer.Player.Praised.Add("race:" + rows.GetChild(1).GetComponent<RankingListItem>().GetUID());
        // Tapped by object because the Row path resolves to the first row, not the second.
        EventSystem.Tap(rows.GetChild(1).Find("praiseBtn").gameObject);
        s = Game.Do("wait 1", "screen");
        Assert.Contains(Toast + "textContent: 今日已为TA点过赞", s);
        // 30 for the own row plus 20 for the first row; the refused praise adds nothing.
        Assert.Contains("coinBar/coinText: 50", s);

        // With no praises left the server refuses on the daily limit and the gold stays at 50.
        GameServer.Player.PraiseLeft = 0;
        EventSystem.Tap(rows.GetChild(2).Find("praiseBtn").gameObject);
        s = Game.Do("wait 1", "screen");
        Assert.Contains(Toast + "textContent: 今日点赞次数已用完", s);
        Assert.Contains("coinBar/coinText: 50", s);
        Assert.Equal(50, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void PagingStopsAtTheLastPageAndYesterdayKeepsItsOwnPages()
    {
        Game.Start();
        Open();
        Drag(TimeBest);
        Drag(TimeBest);
        Drag(TimeBest);
        Drag(TimeBest);
        // Three pages of ten is all the board has.
        Assert.Equal(30, Rows(TimeBest));
        // The fourth page comes back empty and the page number does not move on, so the next drag
        // asks for page 4 again.
        Assert.Equal(new List<int> { 2, 3, 4, 4 }, Pages("game/race/rank"));

        string s = Game.Do("tap " + Help + "btnOk", "tap " + R + "yesterdayRankingBtn", "wait 3", "screen");
        Assert.Equal(1, Game.Requests("game/race/rank/yesterday/info"));
        Assert.Contains(TimeBest + Row + "numText: 2800分", s);
        // Rows of yesterday's board cannot be praised.
        Assert.False(Program.Find(TimeBest + Row + "praiseBtn").GetComponent<UnityEngine.UI.Button>().enabled);
        Drag(TimeBest);
        // Yesterday's board pages under its own route and starts again from page 2, independent of
        // today's paging.
        Assert.Equal(new List<int> { 2 }, Pages("game/race/rank/yesterday"));
        Assert.Equal(20, Rows(TimeBest));

        // The first close only leaves yesterday's board for today's; the second closes the panel.
        Close();
        Assert.True(Shown(R));
        Assert.Contains(TimeBest + Row + "numText: 3000分", Game.Do("wait 1", "screen"));
        Close();
        Assert.False(Shown(R));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void HelpOpensByItselfAtMostTwiceUnlessOptedOutAndAlwaysFromTheAboutButtons()
    {
        Game.Start();
        Open();
        Assert.True(Shown(Help));
        Game.Do("tap " + Help + "btnOk", "tap " + R + "advanceListBtn", "wait 2");
        Assert.True(Shown(Help));
        // Within one opening, going back to a tab does not bring its help back.
        Game.Do("tap " + Help + "btnOk", "tap " + R + "timeGameBtn", "tap " + R + "advanceListBtn", "wait 2");
        Assert.False(Shown(Help));
        Close();
        Open();
        Assert.True(Shown(Help));
        // The automatic openings are counted in PlayerPrefs per tab; the third opening no longer
        // shows the time tab's help.
        Assert.Equal(2, PlayerPrefs.GetInt("automaticOpenTimeHowToPlayNum"));
        Game.Do("tap " + Help + "btnOk");
        Close();
        Open();
        Assert.False(Shown(Help));

        Game.Do("tap " + R + "advanceListBtn", "wait 2", "tap " + Help + "isNotRemindHowToPlay", "tap " + Help + "btnClose");
        // The opt-out is stored per tab: only the advance tab's flag is set.
        Assert.Equal(1, PlayerPrefs.GetInt("isNotRemindAdvance"));
        Assert.Equal(0, PlayerPrefs.GetInt("isNotRemindTime"));
        Close();
        // Resetting the automatic-open count shows the opt-out alone keeps the advance help
        // closed.
        PlayerPrefs.SetInt("automaticOpenAdvanceHowToPlayNum", 0);
        Open();
        Game.Do("tap " + R + "advanceListBtn", "wait 2");
        Assert.False(Shown(Help));

        string s = Game.Do("tap " + R + "timeGameAboutBtn", "screen");
        Assert.True(Shown(Help));
        Assert.Contains(Help + "textContent: 1. 限时赛", s);
        // Opened from the about button, the help shows the time tab's own opt-out, which was never
        // set.
        Assert.False(Program.Find(Help + "isNotRemindHowToPlay").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void RecordPagesChainUntilEmptyAndAnEmptyTabShowsNoRecord()
    {
        Game.Start();
        for (int i = 0; i < 12; i++)
            GameServer.Player.RankHistory["race"].Add(new JsonObject { ["date"] = "202401" + (10 + i), ["rank"] = (i + 1).ToString(), ["score"] = 100 * i, ["praise"] = i, ["reward"] = 10 * i });
        Open();
        string s = Game.Do("tap " + Help + "btnOk", "tap " + R + "rankingGoldRecordBtn", "wait 3", "screen");
        // Twelve records fill pages 1 and 2, and page 3 is the empty one that ends the chain.
        Assert.Equal(new List<int> { 1, 2, 3 }, Pages("game/race/rank/history"));
        Assert.Equal(12, Program.Find(Record + "timeGamePanel/objTimeRecordListSV/objTimeRecordList").transform.childCount);
        Assert.Contains("prefabRecordItem(Clone)/textTime: 01/21", s);
        Assert.False(Shown(Record + "textNoRecord"));

        Game.Do("tap " + Record + "advanceListBtn", "wait 2");
        Assert.Equal(new List<int> { 1 }, Pages("game/improve/rank/history"));
        Assert.True(Shown(Record + "textNoRecord"));
        // With no advance records, only the no-record text shows and both record lists are hidden.
        Assert.False(Shown(Record + "timeGamePanel"));
        Assert.False(Shown(Record + "advanceListPanel/objAdvanceRecordListSV"));

        // reopened with fewer records, the rows left from before go; an empty reply ends the loading
        GameServer.Player.RankHistory["race"].RemoveRange(3, 9);
        Game.Do("tap " + Record + "closeBtn", "tap " + R + "rankingGoldRecordBtn", "wait 2");
        // The nine rows from the earlier opening are removed rather than kept beside the new
        // three.
        Assert.Equal(3, Program.Find(Record + "timeGamePanel/objTimeRecordListSV/objTimeRecordList").transform.childCount);
        // The next history reply is empty, so the list must end up showing the no-record text with
        // no loading text left.
        UnityBridge.EmptyNext("game/race/rank/history");
        s = Game.Do("tap " + Record + "closeBtn", "tap " + R + "rankingGoldRecordBtn", "wait 1", "screen");
        Assert.DoesNotContain("加载中", s);
        Assert.True(Shown(Record + "textNoRecord"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void PagingAfterAFailedBoardLoadAddsTheNextPage()
    {
        Game.Start();
        Open();
        Close();
        // The board info fails on the second opening only, after one successful opening.
        UnityBridge.FailNext("game/race/rank/info");
        Open();
        Game.Do("tap " + Help + "btnOk", "tap " + R + "advanceListBtn", "wait 2", "tap " + Help + "btnOk", "tap " + R + "timeGameBtn");
        Drag(TimeBest);
        // Dragging after the failed load still adds a page of ten to the ten rows shown.
        Assert.Equal(20, Rows(TimeBest));
        Assert.Empty(UnityHost.Errors);
    }
}
