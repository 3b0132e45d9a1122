// Stand-in for the game's server: tasks, medals, ranking boards (with a few fixed other players) and cash withdrawal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public static partial class GameServer
    {
        public static readonly Dictionary<int, int> StageTaskDefs = new Dictionary<int, int>
        {
            [3] = 100, [5] = 200, [10] = 300, [15] = 500, [20] = 800, [30] = 1000, [50] = 2000,
        };
        public static readonly Dictionary<int, int> DayTaskDefs = new Dictionary<int, int> { [2] = 50, [4] = 100, [6] = 200 };
        public static readonly (string key, string title, int[] need)[] MedalDefs =
        {
            ("merge2", "二连合成", new[] { 10, 50, 200, 500 }), ("merge3", "三连合成", new[] { 5, 20, 100, 300 }),
            ("merge4", "四连合成", new[] { 2, 10, 50, 150 }), ("improvement", "闯关达人", new[] { 5, 10, 20, 50 }),
            ("time_race", "计时挑战", new[] { 1, 5, 20, 50 }),
        };
        public static readonly int[] MedalRewards = { 100, 300, 600, 1000 };
        public const int Others = 30;

        static int StageTaskStatus(int st) => Player.StageTasksClaimed.Contains(st) ? 2 : Player.MaxStage >= st ? 1 : 0;

        static JsonObject StageTasks() => new JsonObject
        {
            ["tips"] = "到达指定关卡即可领取奖励", ["stage"] = Player.MaxStage,
            ["items"] = new JsonArray(StageTaskDefs.Select(kv => (JsonNode)new JsonObject
            {
                ["stage"] = kv.Key, ["reward"] = kv.Value, ["status"] = StageTaskStatus(kv.Key),
            }).ToArray()),
        };

        static int DayTaskStatus(int st) => Player.DayTasksClaimed.Contains(st) ? 2 : Player.Stage >= st ? 1 : 0;

        static JsonObject DayTasks() => new JsonObject
        {
            ["items"] = new JsonArray(DayTaskDefs.Select(kv => (JsonNode)new JsonObject
            {
                ["stage"] = kv.Key, ["myCount"] = Player.Stage, ["reward"] = kv.Value, ["status"] = DayTaskStatus(kv.Key),
            }).ToArray()),
        };

        static int Claimed(string m) => Player.MedalClaimed.TryGetValue(m, out int l) ? l : 0;

        static int MedalStatus(string m, int lv) =>
            Claimed(m) >= lv ? 2 : Player.Medal(m) >= MedalDefs.First(d => d.key == m).need[lv - 1] ? 1 : 0;

        static JsonObject MedalTasks() => new JsonObject
        {
            ["tips"] = "完成挑战即可获得勋章和奖励",
            ["items"] = new JsonArray(MedalDefs.Select(d => (JsonNode)new JsonObject
            {
                ["title"] = d.title, ["count"] = Player.Medal(d.key), ["medal"] = d.key,
                ["items"] = new JsonArray(Enumerable.Range(1, 4).Select(l => (JsonNode)new JsonObject
                {
                    ["level"] = l, ["count"] = d.need[l - 1], ["reward"] = MedalRewards[l - 1], ["status"] = MedalStatus(d.key, l),
                }).ToArray()),
            }).ToArray()),
        };

        static JsonArray MyMedals() => new JsonArray(MedalDefs.Where(d => Claimed(d.key) > 0)
            .Select(d => (JsonNode)new JsonObject { ["medal"] = d.key, ["level"] = Claimed(d.key) }).ToArray());

        static int RankReward(int rank) => rank == 1 ? 3000 : rank == 2 ? 2000 : rank == 3 ? 1000 : rank <= 10 ? 500 : rank <= 30 ? 100 : 0;

        static int Praises(string board, int uid, bool yesterday)
        {
            int n = uid == Player.Uid ? 0 : (uid - 20001) * 7 % 13;
            return !yesterday && Player.Praised.Contains(board + ":" + uid) ? n + 1 : n;
        }

        static int MyValue(bool race, bool y) =>
            race ? (y ? Player.BestScoreYesterday : Player.BestScoreToday) : (y ? Player.MaxStageYesterday : Player.MaxStage);

        static List<(int uid, int val)> Board(bool race, bool y)
        {
            var rows = new List<(int uid, int val)>();
            for (int i = 0; i < Others; i++)
                rows.Add((20001 + i, race ? (y ? 2800 - 85 * i : 3000 - 90 * i) : (y ? 78 - 2 * i : 80 - 2 * i)));
            if (MyValue(race, y) > 0) rows.Add((Player.Uid, MyValue(race, y)));
            return rows.OrderByDescending(r => r.val).ToList();
        }

        static string MyRank(bool race, bool y)
        {
            int k = Board(race, y).FindIndex(r => r.uid == Player.Uid);
            return k < 0 ? "未上榜" : (k + 1).ToString();
        }

        static JsonObject Item(bool race, bool y, int uid, int val, string rank)
        {
            string board = race ? "race" : "improve";
            int i = uid - 20001;
            var o = new JsonObject
            {
                ["uid"] = uid, ["nickname"] = uid == Player.Uid ? Player.Nickname : "玩家" + uid, ["rank"] = rank, ["avatar"] = "",
                ["reward"] = int.TryParse(rank, out int rk) ? RankReward(rk) : 0, ["praise"] = Praises(board, uid, y),
                ["medals"] = uid == Player.Uid ? MyMedals() : i % 4 == 0
                    ? new JsonArray(new JsonObject { ["medal"] = MedalDefs[i / 4 % 5].key, ["level"] = 4 - i / 4 % 4 }) : new JsonArray(),
                ["is_praise"] = !y && Player.Praised.Contains(board + ":" + uid),
            };
            o[race ? "score" : "stage"] = val;
            return o;
        }

        static JsonNode Rank(string route, JsonObject b)
        {
            bool race = route.StartsWith("game/race/");
            string board = race ? "race" : "improve", rest = route.Substring(("game/" + board + "/rank").Length);
            bool y = rest.StartsWith("/yesterday");
            var rows = Board(race, y);
            var items = rows.Select((r, k) => Item(race, y, r.uid, r.val, (k + 1).ToString())).ToList();
            switch (rest)
            {
                case "/info":
                case "/yesterday/info":
                {
                    int k = rows.FindIndex(r => r.uid == Player.Uid);
                    var mine = k < 0 ? Item(race, y, Player.Uid, MyValue(race, y), "未上榜") : items[k];
                    var sections = k < 0 ? new List<JsonObject> { mine } : items.Skip(Math.Max(0, k - 2)).Take(5).ToList();
                    return new JsonObject
                    {
                        ["ranks"] = new JsonArray(items.Take(PageSize).Select(o => o.DeepClone()).ToArray()),
                        ["my_rank"] = mine.DeepClone(), ["sections"] = new JsonArray(sections.Select(o => o.DeepClone()).ToArray()),
                    };
                }
                case "":
                case "/yesterday":
                {
                    int page = I(b, "page");
                    return new JsonObject
                    {
                        ["page"] = page,
                        ["ranks"] = new JsonArray(items.Skip(Math.Max(0, page - 1) * PageSize).Take(PageSize).Select(o => (JsonNode)o).ToArray()),
                    };
                }
                case "/praise":
                {
                    int uid = I(b, "praise_uid");
                    string key = board + ":" + uid;
                    Check(uid == Player.Uid || (uid > 20000 && uid <= 20000 + Others), "玩家不存在");
                    Check(!Player.Praised.Contains(key), "今日已为TA点过赞");
                    Check(Player.PraiseLeft > 0, "今日点赞次数已用完");
                    Player.Praised.Add(key);
                    Player.PraiseLeft--;
                    Gain(20, "点赞奖励");
                    if (uid == Player.Uid) Gain(10, "被点赞奖励");
                    return new JsonObject { ["reward"] = 20, ["reward_praised"] = 10, ["praise_count"] = Player.PraiseLeft };
                }
                case "/history":
                    return new JsonObject { ["items"] = Page(Player.RankHistory[board], I(b, "page"), PageSize) };
            }
            throw new Refuse("未知接口 " + route, 404);
        }

        static readonly (int id, string mode, double amount, int sign, bool once, string desc)[] Tiers =
        {
            (1, "normal", 0.3, 0, true, "新人专享，仅限一次"), (2, "normal", 1, 0, false, "当前第REPLEASEME_STAGE关"),
            (3, "normal", 5, 0, false, "已看视频REPLEASEME_AD次"), (11, "sign", 0.5, 3, false, "连续打卡3天可提现"),
            (12, "sign", 2, 7, false, "连续打卡7天可提现"),
        };

        static JsonArray TierList(string mode, bool low) => new JsonArray(Tiers
            .Where(t => t.mode == mode && !(t.once && Player.PaidOnce.Contains(t.id)))
            .Select(t => (JsonNode)(low
                ? new JsonObject { ["id"] = t.id, ["amount"] = t.amount, ["gold"] = (int)(t.amount * Rate), ["desc"] = t.desc }
                : new JsonObject { ["id"] = t.id, ["mode"] = t.mode, ["amount"] = t.amount, ["pay_sign"] = t.sign, ["weigh"] = t.id, ["desc"] = t.desc }))
            .ToArray());

        static JsonObject PayInfo()
        {
            var p = Player;
            double amount = Math.Round(p.Gold / (double)Rate, 4);
            return new JsonObject
            {
                ["desc"] = "满足条件即可提现，1-3个工作日到账", ["gold"] = p.Gold, ["amount"] = amount, ["exchange_rate"] = Rate,
                ["list"] = TierList("normal", true),
                ["pay"] = new JsonObject
                {
                    ["desc"] = "满足条件即可提现，1-3个工作日到账", ["ordered_title"] = "打卡提现", ["opened_title"] = "普通提现",
                    ["ordered"] = TierList("sign", false), ["opened"] = TierList("normal", false),
                    ["cash_not_enough"] = "余额不足", ["pos"] = "pay_sign",
                    ["pay_sign"] = new JsonObject { ["signed"] = p.Signed, ["sign_ad"] = Math.Min(p.SignAd, RequiredAd), ["required_ad"] = RequiredAd },
                },
                ["my"] = new JsonObject { ["amount"] = amount, ["stage"] = p.MaxStage.ToString(), ["ad_count"] = p.AdCount.ToString() },
            };
        }

        static JsonNode PayStart(int id)
        {
            var p = Player;
            Check(com.evvotro.brigde.UnityBridge.IsLoggedIn, "请先登录微信", 20513);
            int k = Array.FindIndex(Tiers, t => t.id == id);
            Check(k >= 0, "提现档位不存在");
            var t = Tiers[k];
            Check(!(t.once && p.PaidOnce.Contains(id)), "该档位仅可提现一次");
            Check(p.Signed >= t.sign, "打卡天数不足");
            int gold = (int)(t.amount * Rate);
            Check(p.Gold >= gold, "金币不足");
            Spend(gold, "提现");
            if (t.once) p.PaidOnce.Add(id);
            if (t.sign > 0) p.Signed -= t.sign;
            p.PayHistory.Insert(0, new JsonObject { ["time"] = Now, ["amount"] = t.amount, ["desc"] = "提现成功", ["status"] = 2 });
            return new JsonObject();
        }
    }
}
