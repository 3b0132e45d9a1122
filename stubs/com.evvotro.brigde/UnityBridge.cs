// Stand-in for the Android shell (Java class com.evvotro.brigde.UnityBridge): native calls, ads, WeChat login, share,
// and requestNet handed to the in-memory server; replies reach SentManager.OnMessageReceive on a later frame.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Server;
using UnityEngine;

namespace com.evvotro.brigde
{
    public class BridgeCall
    {
        public string Method, Route, Args;
        public override string ToString() => Method + (Route != null ? " " + Route : "") + " " + Args;
    }

    public static class UnityBridge
    {
        public static readonly List<BridgeCall> Calls = new List<BridgeCall>();
        public static readonly List<string> Shares = new List<string>();
        public static readonly List<string> SavedImages = new List<string>();
        public static string CopiedText;
        public static bool IsLoggedIn;
        public static bool AdCompletes = true, ActiveAppAdPermission = true;
        static readonly Dictionary<string, string> failNext = new Dictionary<string, string>();
        static readonly HashSet<string> emptyNext = new HashSet<string>();
        static readonly List<(int frame, string json)> replies = new List<(int, string)>();
        static int frame, wallFrame = -1;
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static UnityBridge()
        {
            UnityHost.AfterUpdate += Deliver;
            UnityHost.Resetting += Clear;
        }

        /// <summary>The next postMessage of this route or action (or taskJump) answers {"handler":h,"error":msg} once.</summary>
        public static void FailNext(string routeOrAction, string msg = "网络错误") => failNext[routeOrAction] = msg;

        /// <summary>The next request of this route answers {"code":0,"msg":"","data":{}} once.</summary>
        public static void EmptyNext(string route) => emptyNext.Add(route);

        public static object CallStatic(string method, object[] args)
        {
            if (method == "postMessage")
            {
                Post((string)args[0]);
                return null;
            }
            Calls.Add(new BridgeCall { Method = method, Args = JsonSerializer.Serialize(args ?? new object[0], Opts) });
            switch (method)
            {
                case "isLogin": return IsLoggedIn;
                case "isAdPermission": return true;
                case "isActiveAppAdPermission": return ActiveAppAdPermission;
                case "requestActivePersmission":
                    ActiveAppAdPermission = true;
                    return null;
                case "taskJump":
                    // the user did the task unless FailNext("taskJump", reason) says why not
                    var t = JsonNode.Parse((string)args[0]);
                    Reply(failNext.Remove("taskJump", out string why)
                        ? new JsonObject { ["handler"] = Str(t["handler"]), ["error"] = why }
                        : new JsonObject { ["handler"] = Str(t["handler"]), ["data"] = new JsonObject { ["task_type"] = Str(t["action"]), ["pos"] = Str(t["pos"]) } });
                    return null;
                case "showXW":
                case "showMG":
                case "showCbdTaskList":
                    // the wall's page opens over the game and is left: focus is lost on the next frame and back on the one after
                    wallFrame = frame;
                    return null;
                case "getUID": return GameServer.Player.Uid.ToString();
                case "getUserToken": return "token" + GameServer.Player.Uid;
                case "isRedConfig": return "0";
                case "getUserInfo":
                    return new JsonObject { ["nickname"] = IsLoggedIn ? GameServer.Player.Nickname : "游客", ["avatar"] = "" }.ToJsonString(Opts);
                case "getConfig":
                    return new JsonObject
                    {
                        ["is_setting"] = 0, ["is_pay_sign_ad"] = "1", ["is_approve"] = GameServer.ClientConf["is_approve"]?.DeepClone(),
                        ["fly_box_client_conf"] = "{\"normalSpeedUp\":600,\"normalSpeedDown\":200,\"normalSpeedUpTime\":0.3}",
                    }.ToJsonString(Opts);
            }
            return null;
        }

        static void Post(string json)
        {
            var m = JsonNode.Parse(json).AsObject();
            string action = Str(m["action_name"]), h = Str(m["handler"]), route = Str(m["route_path"]);
            var p = m["params_data"];
            Calls.Add(new BridgeCall { Method = action, Route = route, Args = json });
            if (string.IsNullOrEmpty(h)) return;
            if (failNext.Remove(route ?? action, out string err))
            {
                Reply(new JsonObject { ["handler"] = h, ["error"] = err });
                return;
            }
            JsonNode data = new JsonObject();
            switch (action)
            {
                case "requestNet":
                    data = emptyNext.Remove(route) ? new JsonObject { ["code"] = 0, ["msg"] = "", ["data"] = new JsonObject() } : GameServer.Handle(route, p as JsonObject);
                    break;
                case "showReward":
                case "showFullVideoAd":
                    data = AdCompletes
                        ? new JsonObject { ["is_complete"] = true, ["ecpm"] = 50.0, ["sub_ad_platform"] = "stub", ["ad_platform"] = "stub" }
                        : new JsonObject { ["is_complete"] = false };
                    if (AdCompletes && action == "showReward") GameServer.AdWatched();
                    break;
                case "loginWx":
                    IsLoggedIn = true;
                    break;
                case "logOut":
                    IsLoggedIn = false;
                    break;
                case "removeAccount":
                    IsLoggedIn = false;
                    GameServer.NewPlayer();
                    break;
                case "shareApp":
                    Shares.Add(p?.ToJsonString(Opts));
                    break;
                case "copyText":
                    CopiedText = Str(p?["text"]);
                    break;
                case "saveImageToAlbum":
                    SavedImages.Add(Str(p?["pic_path"]));
                    break;
            }
            Reply(new JsonObject { ["handler"] = h, ["data"] = data });
        }

        static string Str(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToJsonString();

        static void Reply(JsonObject o) => replies.Add((frame, o.ToJsonString(Opts)));

        static void Deliver()
        {
            try
            {
                for (int i = 0; i < replies.Count && SentManager.GetInstance() != null;)
                {
                    if (replies[i].frame >= frame) { i++; continue; }
                    string json = replies[i].json;
                    replies.RemoveAt(i);
                    SentManager.GetInstance().OnMessageReceive(json);
                }
                if (wallFrame >= 0 && frame > wallFrame)
                {
                    bool back = frame > wallFrame + 1;
                    UnityHost.Broadcast("OnApplicationFocus", back);
                    if (back) wallFrame = -1;
                }
            }
            finally { frame++; }
        }

        static void Clear()
        {
            Calls.Clear();
            Shares.Clear();
            SavedImages.Clear();
            CopiedText = null;
            IsLoggedIn = false;
            AdCompletes = true;
            ActiveAppAdPermission = true;
            failNext.Clear();
            emptyNext.Clear();
            replies.Clear();
            frame = 0;
            wallFrame = -1;
        }
    }
}
