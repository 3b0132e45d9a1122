// Stand-in for the game's server: answers each requestNet route in the envelope {code,msg,data}, computed from one in-memory player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Server
{
    public static partial class GameServer
    {
        public static PlayerState Player;
        public static JsonObject ClientConf;
        public const int Rate = 10000, RequiredAd = 3, PageSize = 10;
        static long baseTs;
        static double clock;
        static List<int> skipHits;
        static DateTime day;
        public static long Clock => (long)clock;
        public static long Now => baseTs + Clock;
        static DateTime Today => DateTimeOffset.FromUnixTimeSeconds(Now).LocalDateTime.Date;

        static GameServer()
        {
            Reset();
            UnityHost.AfterUpdate += Tick;
            UnityHost.Resetting += Reset;
        }

        // The clock moves with the frames; passing local midnight rolls the day, as the real server does.
        static void Tick()
        {
            clock += Time.deltaTime;
            if (Today != day) NewDay();
        }

        /// <summary>Moves the clock to the next local midnight; the day rolls at the end of the next frame.</summary>
        public static void ToNextMidnight() => clock += new DateTimeOffset(Today.AddDays(1)).ToUnixTimeSeconds() - Now;

        public static void Reset()
        {
            baseTs = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            clock = 0;
            day = Today;
            skipHits = null;
            ClientConf = NewConf();
            NewPlayer();
        }

        public static void NewPlayer() => Player = new PlayerState(Clock);

        // Every player the server keeps: the one player.
        static IEnumerable<PlayerState> Players => new[] { Player };

        class Refuse : Exception
        {
            public readonly int Code;
            public Refuse(string msg, int code) : base(msg) { Code = code; }
        }

        static void Check(bool ok, string msg, int code = 1)
        {
            if (!ok) throw new Refuse(msg, code);
        }

        public static JsonObject Handle(string route, JsonObject b)
        {
            b = b ?? new JsonObject();
            try
            {
                var env = new JsonObject { ["code"] = 0, ["msg"] = "", ["data"] = Route(route, b) };
                if (route == "task/special/watchad") env["game"] = Info();
                return env;
            }
            catch (Refuse r)
            {
                return new JsonObject { ["code"] = r.Code, ["msg"] = r.Message, ["data"] = null };
            }
        }

        static JsonNode Route(string route, JsonObject b)
        {
            var p = Player;
            if (route.StartsWith("game/race/rank") || route.StartsWith("game/improve/rank")) return Rank(route, b);
            switch (route)
            {
                case "client/conf": return ClientConf.DeepClone();
                case "game/info": return Info();
                case "game/base/heart":
                    Sync(b);
                    return I(b, "index") == -1 ? new JsonObject { ["index"] = p.HeartIndex } : new JsonObject();
                case "game/stage/base/success":
                {
                    Sync(b, true);
                    int g = 100 + 10 * p.Stage;
                    p.PendingReward = g;
                    p.Stage++;
                    p.MaxStage = Math.Max(p.MaxStage, p.Stage);
                    return new JsonObject { ["gold"] = g, ["pos"] = "stage_success", ["ad_count"] = p.AdClaimsLeft };
                }
                case "game/stage/base/fail":
                    Sync(b, true);
                    return new JsonObject { ["revive_times"] = p.ReviveLeft };
                case "game/stage/base/reward":
                {
                    Check(p.PendingReward > 0, "没有可领取的奖励");
                    int g = p.PendingReward;
                    if (I(b, "mode") == 1)
                    {
                        Check(p.AdClaimsLeft > 0, "今日视频领取次数已用完");
                        p.AdClaimsLeft--;
                        g *= 3;
                    }
                    p.PendingReward = 0;
                    Gain(g, "闯关奖励");
                    return new JsonObject { ["gold"] = g, ["game"] = Info() };
                }
                case "game/stage/base/revive":
                    Check(p.ReviveLeft > 0, "今日复活次数已用完");
                    p.ReviveLeft--;
                    p.Balls = new JsonArray();
                    return new JsonObject();
                case "game/stage/base/restart":
                    p.Stage = 1;
                    p.PendingReward = 0;
                    p.Balls = new JsonArray();
                    return new JsonObject();
                case "game/item/info":
                    return new JsonArray(p.Props.Select(kv => (JsonNode)new JsonObject
                    {
                        ["mode"] = kv.Key, ["own_count"] = kv.Value.Count, ["gold_cost"] = kv.Value.Price,
                        ["ad_add_count"] = kv.Value.AdAdd, ["gold_add_count"] = kv.Value.GoldAdd,
                        ["ad_times"] = kv.Value.AdTimes, ["gold_times"] = kv.Value.GoldTimes,
                    }).ToArray());
                case "game/item/use":
                {
                    var it = GetProp(b);
                    Check(it.Count > 0, "道具数量不足");
                    it.Count--;
                    return PropInfo();
                }
                case "game/item/add":
                {
                    var it = GetProp(b);
                    if (I(b, "mode") == 1)
                    {
                        Check(it.AdTimes != 0, "今日次数已用完");
                        if (it.AdTimes > 0) it.AdTimes--;
                        it.Count += it.AdAdd;
                    }
                    else
                    {
                        Check(it.GoldTimes != 0, "今日次数已用完");
                        Check(p.Gold >= it.Price, "金币不足");
                        if (it.GoldTimes > 0) it.GoldTimes--;
                        Spend(it.Price, "购买道具");
                        it.Count += it.GoldAdd;
                    }
                    return PropInfo();
                }
                case "game/race/info":
                    return new JsonObject
                    {
                        ["duration"] = 60, ["min_ball"] = 1, ["weights"] = new JsonArray(20, 20, 15, 15, 10, 8, 6, 3, 2, 1),
                        ["cost_gold"] = RaceCost(), ["base_score"] = 10, ["base_rate"] = 1, ["bomb_base"] = 20, ["rainbow_base"] = 50,
                    };
                case "game/race/start":
                {
                    string ts = S(b, "start_ts");
                    Check(S(b, "sign") == Md5(ts + "time_race"), "签名错误", 1003);
                    int cost = RaceCost();
                    Check(p.Gold >= cost, "金币不足");
                    if (cost > 0) Spend(cost, "计时挑战");
                    p.RaceCost = cost;
                    p.RacesToday++;
                    p.RaceKey = Md5(p.Uid + ts + ++p.RaceSeq).Substring(0, 16);
                    return new JsonObject { ["key"] = p.RaceKey };
                }
                case "game/race/finish":
                {
                    Check(p.RaceKey != null, "比赛未开始", 1004);
                    string score = S(b, "score");
                    Check(S(b, "sign") == Md5(p.RaceKey + score + S(b, "end_ts") + "time_race_end"), "签名错误", 1003);
                    p.RaceKey = null;
                    int sc = I(b, "score");
                    p.BestScoreToday = Math.Max(p.BestScoreToday, sc);
                    AddMedal("time_race", 1);
                    return new JsonObject
                    {
                        ["my_today_best_score"] = p.BestScoreToday, ["score"] = sc,
                        ["rank"] = MyRank(true, false), ["cost_gold"] = p.RaceCost,
                    };
                }
                case "game/poolgold/info":
                    return PoolInfo();
                case "game/poolgold/receive":
                {
                    Check(p.YesterdayPool > 0, "暂无可领取的金币");
                    int g = p.YesterdayPool;
                    p.YesterdayPool = 0;
                    Gain(g, "存钱罐");
                    var info = PoolInfo();
                    info["gold"] = p.Gold;
                    return new JsonObject { ["gold"] = g, ["pool_gold_info"] = info };
                }
                case "game/poolgold/scale":
                    Check(p.ScaleCount > 0, "今日扩容次数已用完");
                    p.ScaleCount--;
                    p.PoolMax += p.ScaleStep;
                    return PoolInfo();
                case "game/redpacket/receive":
                {
                    int i = S(b, "pos") == "RedPacket2" ? 1 : 0;
                    Check(p.RedTimes[i] > 0, "今日红包已领完");
                    Check(Clock >= p.RedReadyAt[i], "红包还未到领取时间");
                    int g = 100 * (i + 1);
                    p.RedTimes[i]--;
                    p.RedReadyAt[i] = Clock + 300;
                    Gain(g, "红包奖励");
                    return new JsonObject
                    {
                        ["gold"] = g,
                        ["game_info"] = new JsonObject
                        {
                            ["total_gold"] = p.TotalGold, ["used_gold"] = p.UsedGold,
                            ["red_packet_left_time"] = RedLeft(0), ["red_packet_left_time2"] = RedLeft(1),
                        },
                    };
                }
                case "game/stage/task/info": return StageTasks();
                case "game/stage/task/reward":
                {
                    int st = I(b, "stage");
                    Check(StageTaskDefs.ContainsKey(st) && StageTaskStatus(st) == 1, "任务未完成或已领取");
                    p.StageTasksClaimed.Add(st);
                    Gain(StageTaskDefs[st], "任务奖励");
                    return new JsonObject { ["reward"] = StageTaskDefs[st], ["stage_task_info"] = StageTasks() };
                }
                case "game/day/task/info": return DayTasks();
                case "game/day/task/reward":
                {
                    // the request names no task: every day task that is done is claimed at once
                    var done = DayTaskDefs.Keys.Where(s => DayTaskStatus(s) == 1).ToList();
                    Check(done.Count > 0, "任务未完成或已领取");
                    p.DayTasksClaimed.UnionWith(done);
                    Gain(done.Sum(s => DayTaskDefs[s]), "每日任务奖励");
                    var info = DayTasks();
                    info["reward"] = done.Sum(s => DayTaskDefs[s]);
                    return info;
                }
                case "game/medal/task/info": return MedalTasks();
                case "game/medal/task/reward":
                {
                    string m = S(b, "medal");
                    int lv = I(b, "level");
                    Check(MedalDefs.Any(d => d.key == m) && lv >= 1 && lv <= 4 && MedalStatus(m, lv) == 1, "任务未完成或已领取");
                    Check(Claimed(m) == lv - 1, "请先领取上一份奖励");
                    p.MedalClaimed[m] = lv;
                    Gain(MedalRewards[lv - 1], "勋章奖励");
                    return new JsonObject { ["reward"] = MedalRewards[lv - 1], ["medal_task_info"] = MedalTasks() };
                }
                case "task/wheel/info": return new JsonObject { ["left_time"] = WheelLeft() };
                case "task/wheel/lottery":
                {
                    Check(WheelLeft() == 0, "暂不可抽奖");
                    float ecpm = F(b, "ecpm");
                    var conf = new[] { new[] { 0f, 30f }, new[] { 30f, 60f }, new[] { 60f, 100000f } };
                    int mode = 0;
                    for (int i = 0; i < conf.Length; i++) if (ecpm >= conf[i][0] && ecpm <= conf[i][1]) mode = i;
                    int g = new[] { 50, 100, 200 }[mode % 3];
                    p.WheelTimes--;
                    p.WheelReadyAt = Clock + 60;
                    Gain(g, "转盘奖励");
                    return new JsonObject
                    {
                        ["ecpm"] = ecpm, ["reward"] = g, ["left_time"] = WheelLeft(),
                        ["ecpm_conf"] = new JsonArray(conf.Select(c => (JsonNode)new JsonArray(c[0], c[1])).ToArray()),
                    };
                }
                case "pay/info": return PayInfo();
                case "pay/start": return PayStart(I(b, "id"));
                case "pay/history": return Page(p.PayHistory, I(b, "page"), 20);
                case "game/gold/history": return Page(p.GoldHistory, I(b, "page"), 20);
                case "game/tutorial/finish":
                    p.TutorialDone = true;
                    return new JsonObject();
                case "game/flybox/success":
                    Check(p.FlyBoxTimes > 0, "今日次数已用完");
                    Check(FlyLeft() == 0, "暂不可开启");
                    p.FlyBoxTimes--;
                    p.FlyReadyAt = Clock + 60;
                    p.FlyPending = 100;
                    return new JsonObject { ["gold"] = p.FlyPending, ["times"] = p.FlyBoxTimes, ["rate"] = 3 };
                case "game/flybox/reward":
                {
                    Check(p.FlyPending > 0, "没有可领取的奖励");
                    int g = p.FlyPending * (I(b, "mode") == 1 ? 3 : 1);
                    p.FlyPending = 0;
                    Gain(g, "飞行宝箱");
                    return new JsonObject { ["gold"] = g };
                }
                case "user/invite/info":
                    return new JsonObject { ["avatar"] = p.Avatar, ["invite_url"] = "https://example.com/invite?uid=" + p.Uid };
                case "user/invite/history":
                    return Page(Players.Where(q => q.Inviter == p.Uid).Select(q => new JsonObject { ["nickname"] = q.Nickname }).ToList(), I(b, "page"), 20);
                case "task/special/watchad":
                    Gain(50, "任务奖励");
                    return new JsonObject { ["gold"] = 50 };
            }
            throw new Refuse("未知接口 " + route, 404);
        }

        static JsonObject Info()
        {
            var p = Player;
            var o = new JsonObject
            {
                ["ts"] = Now, ["stage"] = p.Stage, ["max_stage"] = p.MaxStage,
                ["total_gold"] = p.TotalGold, ["used_gold"] = p.UsedGold,
                ["yesterday_pool_gold"] = p.YesterdayPool, ["max_pool_gold"] = p.PoolMax, ["today_pool_gold"] = p.TodayPool,
                ["show_cpd"] = true, ["show_mgxq"] = true, ["show_xianwan"] = true,
                ["red_packet_left_time"] = RedLeft(0), ["red_packet_left_time2"] = RedLeft(1),
                ["badges"] = new JsonArray(
                    new JsonObject { ["pos"] = "wheel", ["has_badge"] = WheelLeft() == 0 },
                    new JsonObject { ["pos"] = "task", ["has_badge"] = StageTaskDefs.Keys.Any(s => StageTaskStatus(s) == 1)
                        || DayTaskDefs.Keys.Any(s => DayTaskStatus(s) == 1)
                        || MedalDefs.Any(d => Enumerable.Range(1, 4).Any(l => MedalStatus(d.key, l) == 1)) }),
                ["medals"] = MyMedals(), ["base_balls"] = p.Balls.DeepClone(),
            };
            foreach (var kv in PropInfo()) o[kv.Key] = kv.Value.DeepClone();
            return o;
        }

        static void Sync(JsonObject b, bool keep = false)
        {
            var p = Player;
            int idx = I(b, "index");
            if (idx >= 0) p.HeartIndex = idx;
            else p.RaceKey = null;
            if (p.RaceKey == null && b["balls"] is JsonArray balls) p.Balls = (JsonArray)balls.DeepClone();
            var hits = (b["hits"] as JsonArray)?.Select(ToInt).ToList() ?? new List<int>();
            // success/fail payloads keep their hits on the client: the next indexed heartbeat sends them again
            int skip = idx >= 0 && skipHits != null && hits.Take(skipHits.Count).SequenceEqual(skipHits) ? skipHits.Count : 0;
            skipHits = keep ? hits : null;
            if (hits.Count <= skip) return;
            var mr = JsonNode.Parse(ClientConf["merge_reward"].GetValue<string>());
            var golds = mr["golds"].AsArray().Select(r => new[] { ToInt(r[0]), ToInt(r[1]) }).ToArray();
            var rates = mr["rates"].AsArray().Select(ToInt).ToArray();
            float pct = (float)ToDouble(mr["pool_gold_percent"]);
            int coins = 0;
            foreach (int chain in hits.Skip(skip))
            {
                int g = 0;
                foreach (var r in golds) if (p.TodayPool < r[1]) { g = r[0]; break; }
                g *= chain < rates.Length ? rates[chain - 1] : rates[rates.Length - 1];
                int pool = Mathf.FloorToInt(g * pct * 0.01f);
                if (p.YesterdayPool == 0) p.TodayPool += Math.Max(0, Math.Min(pool, p.PoolMax - p.TodayPool));
                coins += g - pool;
                if (chain >= 2 && chain <= 4) AddMedal("merge" + chain, 1);
            }
            if (coins > 0) Gain(coins, "合成奖励");
        }

        /// <summary>Moves the server to the next day: pool to claimable, ranks settled (dated the day that ended), daily counters reset.</summary>
        public static void NewDay()
        {
            var p = Player;
            foreach (bool race in new[] { true, false })
            {
                string rank = MyRank(race, false);
                if (!int.TryParse(rank, out int rk)) continue;
                int reward = RankReward(rk);
                var e = new JsonObject
                {
                    ["date"] = day.ToString("yyyyMMdd"), ["rank"] = rank,
                    [race ? "score" : "stage"] = race ? p.BestScoreToday : p.MaxStage,
                    ["praise"] = Praises(race ? "race" : "improve", p.Uid, false), ["reward"] = reward,
                };
                p.RankHistory[race ? "race" : "improve"].Insert(0, e);
                Gain(reward, "排行榜奖励");
            }
            p.YesterdayPool += p.TodayPool;
            p.TodayPool = 0;
            p.BestScoreYesterday = p.BestScoreToday;
            p.MaxStageYesterday = p.MaxStage;
            p.BestScoreToday = p.RacesToday = 0;
            p.ScaleCount = 3;
            p.AdClaimsLeft = 10;
            p.ReviveLeft = 3;
            p.WheelTimes = 5;
            p.RedTimes = new[] { 3, 3 };
            p.PraiseLeft = 5;
            p.Praised.Clear();
            p.DayTasksClaimed.Clear();
            if (p.SignAd < RequiredAd) p.Signed = 0;
            p.SignAd = p.AdCount = 0;
            p.FlyBoxTimes = 5;
            foreach (var it in p.Props.Values) it.AdTimes = 5;
            day = Today;
        }

        /// <summary>The shell reports each rewarded video watched to the end (clock-in counts any video).</summary>
        public static void AdWatched()
        {
            var p = Player;
            p.AdCount++;
            if (++p.SignAd == RequiredAd) p.Signed++;
        }

        static JsonObject NewConf()
        {
            var c = new JsonObject
            {
                ["is_approve"] = 0, ["heart_duration"] = 30, ["heart_gold_increment"] = 100,
                ["full_ad_continue_click_normal_reward_max"] = 3,
                ["merge_reward"] = "{\"golds\":[[10,1000],[5,2000],[2,3000],[1,100000000]],\"rates\":[1,2,3,4,5],\"pool_gold_percent\":50}",
                ["level_data"] = "[[1,10,20,30,25,15,0,0,0,0,0],[2,10,15,25,25,15,10,0,0,0,0],[3,10,10,20,20,20,10,10,0,0,0]," +
                    "[4,5,10,15,20,20,15,10,5,0,0],[5,5,10,10,15,20,15,10,10,5,0],[6,5,5,10,15,15,15,15,10,5,5],[7,5,5,10,10,15,15,15,10,10,5]]",
            };
            foreach (var k in new[] { "success", "success_reward", "fail", "revive", "restart", "stage_reward", "medal_reward", "open_onlienred", "onlienred_reward" })
            {
                c[k + "_ad_delay"] = 500;
                c[k + "_ad_rate"] = 0;
            }
            return c;
        }

        static Prop GetProp(JsonObject b)
        {
            Check(Player.Props.TryGetValue(S(b, "item") ?? "", out var it), "道具不存在");
            return it;
        }

        static JsonObject PropInfo()
        {
            var pr = Player.Props;
            return new JsonObject
            {
                ["bomb_ball"] = pr["bomb"].Count, ["bomb_ball_price"] = pr["bomb"].Price,
                ["rainbow_ball"] = pr["rainbow"].Count, ["rainbow_ball_price"] = pr["rainbow"].Price, ["fly_box_left_time"] = FlyLeft(),
            };
        }

        static JsonObject PoolInfo()
        {
            var p = Player;
            return new JsonObject
            {
                ["scale_count"] = p.ScaleCount, ["pool_gold_max"] = p.PoolMax,
                ["pool_gold"] = p.YesterdayPool, ["today_pool_gold"] = p.TodayPool,
            };
        }

        static int RaceCost() => Player.RacesToday == 0 ? 0 : 100;
        static long RedLeft(int i) => Player.RedTimes[i] <= 0 ? -1 : Math.Max(0, Player.RedReadyAt[i] - Clock);
        static long FlyLeft() => Player.FlyBoxTimes <= 0 ? -1 : Math.Max(0, Player.FlyReadyAt - Clock);
        static long WheelLeft() => Player.WheelTimes <= 0 ? -1 : Math.Max(0, Player.WheelReadyAt - Clock);

        static void AddMedal(string key, int n)
        {
            Player.MedalCounts.TryGetValue(key, out int c);
            Player.MedalCounts[key] = c + n;
        }

        public static void Gain(int n, string name)
        {
            if (n <= 0) return;
            Player.TotalGold += n;
            History(name, n);
        }

        public static void Spend(int n, string name)
        {
            Player.UsedGold += n;
            History(name, -n);
        }

        static void History(string name, int n) =>
            Player.GoldHistory.Insert(0, new JsonObject { ["time"] = Now, ["name"] = name, ["count"] = n });

        static JsonArray Page(List<JsonObject> list, int page, int size) =>
            new JsonArray(list.Skip(Math.Max(0, page - 1) * size).Take(size).Select(o => o.DeepClone()).ToArray());

        public static string Md5(string s)
        {
            var sb = new StringBuilder();
            foreach (byte x in MD5.HashData(Encoding.UTF8.GetBytes(s))) sb.Append(x.ToString("x2"));
            return sb.ToString();
        }

        static string S(JsonObject b, string k)
        {
            var n = b[k];
            if (n == null) return null;
            return n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
        }

        static int I(JsonObject b, string k) => b[k] == null ? 0 : ToInt(b[k]);
        static float F(JsonObject b, string k) => b[k] == null ? 0 : (float)ToDouble(b[k]);
        static int ToInt(JsonNode n) => (int)ToDouble(n);

        static double ToDouble(JsonNode n) =>
            double.TryParse(n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
    }
}
