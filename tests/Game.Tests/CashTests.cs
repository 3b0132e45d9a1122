/*
 * Drives the withdraw panel from the coin bar, covering both its low (objCashLow) and high
 * (objCashHigh) sides. Each test seeds the in-memory server's player, opens the panel, taps
 * through it, then checks the screen dump and the server's state. Requests are read back from
 * UnityBridge.Calls, and refusals are forced with UnityBridge.FailNext, which answers the next
 * post of that route with an error once. The bridge delivers every reply on a later frame, so any
 * action that waits on the server is followed by a wait before the screen is read. Every test
 * converts at 10000 gold to 1元, so 30000 gold shows as ≈3.00元.
 */
using System.Linq;
using System.Text.Json.Nodes;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Withdraw cash, clock in, and read the withdrawal and gold records.
public class CashTests
{
    /// <summary>
    /// Opens the panel from the coin bar. Callers add a wait after it, because the panel's data
    /// arrives on a later frame.
    /// </summary>
    const string Withdraw = "tap UICanvas/menu/topGroup/topGameInfo/coinBar/withdrawBtn";
    /// <summary>
    /// Both prefixes end in a slash, so an element path can be appended to them directly.
    /// </summary>
    const string Low = "UI2Canvas/WithdrawUI/objCashLow/", High = "UI2Canvas/WithdrawUI/objCashHigh/";

    /// <summary>
    /// Text of the current toast, or null when no toast object exists, so Assert.Equal fails on
    /// null instead of throwing.
    /// </summary>
    static string Toast() => Program.Find("UI2Canvas/toastUIPrf(Clone)/textContent")?.GetComponent<Text>().text;

    /// <summary>
    /// Args of a postMessage call hold the whole posted JSON, so tests search it for the tier id in
    /// params_data. Last throws if no pay/start was ever sent.
    /// </summary>
    static string LastStart() => UnityBridge.Calls.Last(c => c.Route == "pay/start").Args;

    /// <summary>
    /// The screen dump has one line per instantiated record prefab and field, so this count equals
    /// the rows loaded so far.
    /// </summary>
    static int Rows(string panel, string text) =>
        Game.Do("screen").Split('\n').Count(l => l.StartsWith("UI2Canvas/" + panel + "/objRecordList/prefabRecordItem(Clone)/" + text + ":"));

    [Fact]
    public void WithdrawAfterSigningInFromTheStart()
    {
        // 30000 gold covers the 3000-gold first tier (0.30元) with gold to spare. The player starts
        // not logged in.
        Game.Start(setUp: () => GameServer.Player.Gold = 30000);
        string screen = Game.Do(Withdraw, "wait 2", "screen");
        Assert.Contains(Low + "objUserInfoPad/textMoney: ≈3.00元", screen);
        Assert.Contains(Low + "objUserInfoPad/textMoneyDesc: 10000金币=1元", screen);
        Assert.Contains(Low + "objCashPad/objNormalCashList/item0/textCoin: -3000", screen);
        Assert.Contains(High + "objClockInPad/textClockInDesc: 今日打卡：观看任意位置视频3次可达成", screen);

        // Not signed in: the cash button opens the WeChat login; signing in reloads the game.
        Game.Do("tap " + Low + "btnCash");
        Assert.True(GameCtrl.GetInstance().wXLoadingUI.activeSelf);
        Assert.Equal(0, Game.Requests("pay/start"));
        // The agreement toggle must be ticked before the WeChat button logs in. The bridge's
        // loginWx then sets IsLoggedIn.
        Game.Do("tap UI2Canvas/WXLoadingUI/readToggle", "tap UI2Canvas/WXLoadingUI/wxBtn", "wait 3");
        Assert.True(UnityBridge.IsLoggedIn);
        Assert.False(GameCtrl.GetInstance().wXLoadingUI.activeSelf);

        // Counted before withdrawing, to prove that a successful withdrawal fetches game/info
        // again.
        int infos = Game.Requests("game/info");
        screen = Game.Do(Withdraw, "wait 2", "tap " + Low + "btnCash", "wait 2", "screen");
        Assert.Contains("\"params_data\":{\"id\":1}", LastStart());
        Assert.Equal("提现成功", Toast());
        // 30000 − 3000 = 27000 gold, which the panel shows as ≈2.70元 and the record list as a
        // 0.30元 withdrawal.
        Assert.Equal(27000, GameServer.Player.Gold);
        Assert.True(Game.Requests("game/info") > infos);
        Assert.Contains(Low + "objUserInfoPad/textUserName: 微信用户", screen);
        Assert.Contains(Low + "objUserInfoPad/textMoney: ≈2.70元", screen);
        Assert.Contains("UICanvas/menu/topGroup/topGameInfo/coinBar/coinText: 27000", screen);
        // The one-time tier is gone; the first tier now is 1元.
        Assert.Contains(Low + "objCashPad/objNormalCashList/item0/textMoney: 1元", screen);

        screen = Game.Do("tap " + Low + "objCashPad/btnCashRecord", "wait 1", "screen");
        Assert.Contains("UI2Canvas/WithdrawalsRecordUI/objRecordList/prefabRecordItem(Clone)/textRecordNum: 0.30元", screen);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TooLittleGoldAndServerRefusalsShowTheirMessages()
    {
        // The player is logged in, so the cash button reaches the tier checks instead of opening
        // the login panel.
        Game.Start(setUp: () => { GameServer.Player.Gold = 30000; UnityBridge.IsLoggedIn = true; });
        // Taps before pay/info has answered do nothing.
        Game.Do(Withdraw, "tap " + High + "btnCash", "tap " + Low + "btnCash", "wait 2");

        // Low: a tier above the balance is stopped on the client.
        Game.Do("tap " + Low + "objCashPad/objNormalCashList/item2/btnCash", "tap " + Low + "btnCash", "wait 1");
        Assert.Equal("金币不足", Toast());
        // The client-side check stops the request before anything is posted.
        Assert.Equal(0, Game.Requests("pay/start"));

        // High: a normal tier above the balance keeps the clock-in tier selected; the server refuses that one.
        Game.Do("tap " + High + "objCashPad/objNormalCashList/item2/btnCash");
        // On the high side, tapping an unaffordable normal tier only toasts. The clock-in tier
        // stays selected, so the cash button then sends its id 11.
        Assert.Equal("余额不足", Toast());
        Game.Do("tap " + High + "btnCash", "wait 1");
        Assert.Contains("\"id\":11", LastStart());
        Assert.Equal("打卡天数不足", Toast());

        // A failed request shows its error; nothing is spent either way.
        UnityBridge.FailNext("pay/start");
        Game.Do("tap " + Low + "objCashPad/objNormalCashList/item0/btnCash", "tap " + Low + "btnCash", "wait 1");
        Assert.Equal("网络错误", Toast());
        // Neither the client-side refusal, the server's refusal nor the failed request changed
        // gold or the pay history.
        Assert.Equal(30000, GameServer.Player.Gold);
        Assert.Empty(GameServer.Player.PayHistory);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void ClockInVideoCompletesTheDayAndUnlocksTheClockInTier()
    {
        Game.Start(setUp: () =>
        {
            GameServer.Player.Gold = 30000;
            // Two days are already signed and two of the three clock-in videos watched, so one
            // more video completes today.
            GameServer.Player.Signed = 2;
            GameServer.Player.SignAd = 2;
            UnityBridge.IsLoggedIn = true;
        });
        string screen = Game.Do(Withdraw, "wait 2", "screen");
        Assert.Contains(High + "objClockInPad/textProgressValueClockIn: 2/3", screen);

        // showReward completes by default in the bridge, which also counts the watch on the
        // server. Progress moves from 2/3 to done and the streak to 3 days.
        screen = Game.Do("tap " + High + "objClockInPad/btnAddVideoTimes", "wait 2", "screen");
        Assert.Contains("\"pos\":\"pay_sign\"", UnityBridge.Calls.Last(c => c.Method == "showReward").Args);
        Assert.Contains(High + "objClockInPad/textClockInInfo: 已连续打卡：3天", screen);
        Assert.Contains(High + "objClockInPad/textClockInDesc: 今日打卡已完成", screen);

        Game.Do("tap " + High + "btnCash", "wait 2");
        Assert.Contains("\"id\":11", LastStart());
        Assert.Equal("提现成功", Toast());
        // Withdrawing the clock-in tier resets the signed streak to 0 and costs 5000 gold (30000 →
        // 25000).
        Assert.Equal(0, GameServer.Player.Signed);
        Assert.Equal(25000, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void RecordsPageOnDragAndShowTheirStates()
    {
        Game.Start(setUp: () =>
        {
            // 25 withdrawals with status cycling 0 to 4. Below them, 21 gains and one spend make
            // 22 gold records. Both lists exceed one page of 20.
            for (int i = 0; i < 25; i++)
                GameServer.Player.PayHistory.Add(new JsonObject { ["time"] = 1700000000 + i, ["amount"] = 1, ["desc"] = "审核中", ["status"] = i % 5 });
            for (int i = 0; i < 21; i++) GameServer.Gain(10, "合成奖励");
            // The long description checks that a record name is cut short with an ellipsis.
            GameServer.Spend(200, "购买超长名字的道具记录");
        });
        Game.Do(Withdraw, "wait 2");

        Game.Do("tap " + High + "objCashPad/btnCashRecord", "wait 1");
        Assert.Equal(20, Rows("WithdrawalsRecordUI", "textRecordNum"));
        Assert.DoesNotContain("加载中", Game.Do("screen"));
        Transform list = GameCtrl.GetInstance().withdrawalsRecordUI.GetComponent<WithdrawalsRecordUI>().objRecordList.transform;
        Color red = new Color(1, 0, 0, 1);
        // The first five rows carry statuses 0 to 4: statuses 0 and 4 render red, the other three
        // black.
        Assert.Equal(new[] { red, Color.black, Color.black, Color.black, red },
            Enumerable.Range(0, 5).Select(i => list.GetChild(i).GetComponent<CashRecordItem>().textRecordStatus.color));
        // One drag loads page 2, the last 5 of the 25. A second drag asks for page 3, which adds
        // no rows.
        Game.Do("drag UI2Canvas/WithdrawalsRecordUI/scrollRect", "wait 1");
        Assert.Equal(25, Rows("WithdrawalsRecordUI", "textRecordNum"));
        Game.Do("drag UI2Canvas/WithdrawalsRecordUI/scrollRect", "wait 1");
        Assert.Equal(25, Rows("WithdrawalsRecordUI", "textRecordNum"));
        Assert.False(Program.Find("UI2Canvas/WithdrawalsRecordUI/textNoRecord").activeSelf);

        // Closing resets the paging; gold records page the same way and show signed counts.
        string screen = Game.Do("tap UI2Canvas/WithdrawalsRecordUI/btnClose", "tap " + Low + "objCashPad/btnGoldRecord", "wait 1", "screen");
        Assert.Contains("objRecordList/prefabRecordItem(Clone)/textCoinName: 购买超长名字的道具...", screen);
        Assert.Contains("objRecordList/prefabRecordItem(Clone)/textCoinNum: -200", screen);
        Assert.Contains("objRecordList/prefabRecordItem(Clone)/textCoinNum: +10", screen);
        Assert.Equal(20, Rows("GoldRecordUI", "textCoinNum"));
        Game.Do("drag UI2Canvas/GoldRecordUI/scrollRect", "wait 1");
        Assert.Equal(22, Rows("GoldRecordUI", "textCoinNum"));
        // Routes ending in history match both lists. Withdrawals asked for pages 1, 2 and 3, then
        // gold records for pages 1 and 2.
        Assert.Equal(new[] { 1, 2, 3, 1, 2 }, UnityBridge.Calls.Where(c => c.Route != null && c.Route.EndsWith("history"))
            .Select(c => new JSONObject(c.Args)["params_data"]["page"].ToInt()).ToArray());

        // An empty first page shows the no-record text instead of the list.
        GameServer.Player.PayHistory.Clear();
        Game.Do("tap UI2Canvas/GoldRecordUI/btnClose", "tap " + Low + "objCashPad/btnCashRecord", "wait 1");
        Assert.Equal(0, Rows("WithdrawalsRecordUI", "textRecordNum"));
        Assert.True(Program.Find("UI2Canvas/WithdrawalsRecordUI/textNoRecord").activeSelf);
        Assert.False(Program.Find("UI2Canvas/WithdrawalsRecordUI/objRecordListSV").activeSelf);

        // A failed page shows its error in place of the loading toast.
        UnityBridge.FailNext("pay/history");
        Game.Do("tap UI2Canvas/WithdrawalsRecordUI/btnClose", "tap " + Low + "objCashPad/btnCashRecord", "wait 1");
        Assert.Equal("加载提现记录失败：网络错误", Toast());
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void EachOpenShowsTheCoinsAsOfThatOpen()
    {
        // The player starts with no gold, so the 500 is the fly box's free 100 plus the 400
        // granted while the panel is closed.
        Game.Start();
        // The fly box closing refreshes pay/info while the panel is closed; then coins come.
        Game.Do(Withdraw, "wait 2", "tap UI2Canvas/WithdrawUI/btnClose", "tap UICanvas/menu/flyBoxBtn", "wait 0.5");
        // Three speed-up taps reach the top, which opens the reward panel. Its free button pays
        // 100.
        for (int i = 0; i < 3; i++) Game.Do("tap UI2Canvas/FlyBoxUI/btnSpeedUp", "wait 0.3");
        Game.Do("wait 1", "tap UI2Canvas/ReceiveUI/btnReceiveFree", "wait 3");
        GameServer.Gain(400, "任务墙");
        string screen = Game.Do(Withdraw, "wait 2", "screen");
        Assert.Contains(Low + "objUserInfoPad/textCoin: 500", screen);
        Assert.Contains("coinBar/coinText: 500", screen);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TiersHiddenOnOneOpenShowOnALaterOne()
    {
        // With tier 1 marked as already paid, the one-time tier is hidden, so that open has no
        // item2.
        Game.Start(setUp: () => GameServer.Player.PaidOnce.Add(1));
        Assert.DoesNotContain("item2/textMoney", Game.Do(Withdraw, "wait 2", "screen"));
        GameServer.Player.PaidOnce.Clear();
        // Reopening after PaidOnce is cleared must rebuild the list: item2 then reads 5元 on the
        // low side and 5.00元 on the high side.
        string screen = Game.Do("tap UI2Canvas/WithdrawUI/btnClose", Withdraw, "wait 2", "screen");
        Assert.Contains(Low + "objCashPad/objNormalCashList/item2/textMoney: 5元", screen);
        Assert.Contains(High + "objCashPad/objNormalCashList/item2/textMoney: 5.00元", screen);
        Assert.Empty(UnityHost.Errors);
    }
}
