// Stand-in for the game's server: the one player's state it keeps (public, so tests can set up cases).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Server
{
    public class Prop
    {
        public int Count, Price, GoldAdd = 1, AdAdd = 1, AdTimes = 5, GoldTimes = -1;
    }

    public class PlayerState
    {
        public int Uid = 10001;
        public string Nickname = "微信用户";
        public string Avatar = "";
        public int Inviter;
        public int Stage = 1, MaxStage = 1, MaxStageYesterday;
        public int TotalGold, UsedGold;
        public int Gold { get => TotalGold - UsedGold; set => TotalGold = UsedGold + value; }
        public int TodayPool, YesterdayPool, PoolMax = 3000, ScaleCount = 3, ScaleStep = 1000;
        public Dictionary<string, Prop> Props = new Dictionary<string, Prop>
        {
            ["bomb"] = new Prop { Count = 1, Price = 300 },
            ["rainbow"] = new Prop { Count = 1, Price = 200 },
        };
        public int HeartIndex;
        public JsonArray Balls = new JsonArray();
        public int PendingReward, AdClaimsLeft = 10, ReviveLeft = 3;
        public HashSet<int> StageTasksClaimed = new HashSet<int>(), DayTasksClaimed = new HashSet<int>();
        public Dictionary<string, int> MedalCounts = new Dictionary<string, int>();
        public Dictionary<string, int> MedalClaimed = new Dictionary<string, int>();
        public int WheelTimes = 5;
        public long WheelReadyAt;
        public int[] RedTimes = { 3, 3 };
        public long[] RedReadyAt;
        public int PraiseLeft = 5;
        public HashSet<string> Praised = new HashSet<string>();
        public int BestScoreToday, BestScoreYesterday, RacesToday, RaceSeq, RaceCost;
        public string RaceKey;
        public Dictionary<string, List<JsonObject>> RankHistory = new Dictionary<string, List<JsonObject>>
        {
            ["race"] = new List<JsonObject>(), ["improve"] = new List<JsonObject>(),
        };
        public int Signed, SignAd, AdCount;
        public HashSet<int> PaidOnce = new HashSet<int>();
        public List<JsonObject> PayHistory = new List<JsonObject>();
        public List<JsonObject> GoldHistory = new List<JsonObject>();
        public int FlyBoxTimes = 5, FlyPending;
        public long FlyReadyAt;
        public bool TutorialDone;

        public PlayerState(long clock)
        {
            RedReadyAt = new[] { clock + 30, clock + 120 };
        }

        public int Medal(string key) => key == "improvement" ? MaxStage : MedalCounts.TryGetValue(key, out var n) ? n : 0;
    }
}
