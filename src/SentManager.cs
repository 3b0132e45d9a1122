/*
 * Bridges the Unity game to a native Android layer and runs the heartbeat that reports play data
 * to the "game/base/heart" endpoint. Native calls go out as JSON strings through a static Java
 * bridge class. Each asynchronous call registers a Handler under a fresh key in a static
 * dictionary, and the native reply, routed into OnMessageReceive, is matched back to it by that
 * key. Init must run first: it publishes the singleton and registers a lasting handler that
 * forwards native task results to EventBus. Heartbeats need a server-issued index from
 * GetHeartIndex before SendHeart will post, and a named coroutine resends them on a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 * describe: 封装android交互
 */
public class SentManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Init, so GetInstance returns null until Init has run.
    /// </summary>
    private static SentManager _instance = null;

    /// <summary>
    /// Static, so pending handlers are shared by every instance and outlive any one of them. Keys
    /// come from Constant.GetEventKay, and a repeated key makes Dictionary.Add throw.
    /// </summary>
    private static readonly Dictionary<string, Handler> _eventDictionary = new Dictionary<string, Handler>();
    
    /// <summary>
    /// Key of the lasting handler from Init. Native calls whose replies should reach EventBus pass
    /// it instead of a per-call handler.
    /// </summary>
    private string _strNativeTaskSuccessHandlerKey;

    /// <summary>
    /// -1 means no index yet, and SendHeart refuses to post while it holds -1.
    /// </summary>
    private static int heartIndex = -1;

    /// <summary>
    /// Pairs optional success and failure callbacks. A null callback is simply skipped by the
    /// null-conditional invoke.
    /// </summary>
    private class Handler
    {
        /// <summary>
        /// When true, OnMessageReceive drops the handler after its first reply, whether that reply
        /// is a success or an error.
        /// </summary>
        public readonly bool autoRemove;

        private readonly Action<JSONObject> _cbSuccess;

        private readonly Action<string> _cbFail;

        public Handler(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null, bool autoRemove = true)
        {
            _cbSuccess = cbSuccess;
            _cbFail = cbFail;
            this.autoRemove = autoRemove;
        }

        public void Invoke(JSONObject data = null)
        {
            _cbSuccess?.Invoke(data);
        }

        public void ErrorInvoke(string error)
        {
            _cbFail?.Invoke(error);
        }
    }

    public static  SentManager GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Call before any other member. It also resets heartIndex, so heartbeats wait for a fresh
    /// GetHeartIndex.
    /// </summary>
    public void Init()
    {
        _instance = this;
        // Renames the GameObject this component sits on, so anything that addresses it by name
        // finds it as "SentManager".
        this.name = "SentManager";
        heartIndex = -1;
        // Registered with autoRemove false so it survives every reply. Its key is reused by
        // RequestInstallPersmission and TaskJump.
        _strNativeTaskSuccessHandlerKey = AddMessageHandler(res => EventBus.GetInstance().Emit(EventDef.NATIVE_TASK_SUCCESS, res),
            err => EventBus.GetInstance().Emit(EventDef.NATIVE_TASK_FAIL, err), false);
    }
    /// <summary>
    /// Fetches a new index first. Only once the server answers does it stop any running loop and
    /// start a new one, so repeated calls leave a single loop.
    /// </summary>
    public void CheckStartSendHeart() 
    {

        GetHeartIndex(() => {

            StopSendHeart();
            // Started by name because StopCoroutine(string) only stops coroutines that were
            // started with the same string.
            StartCoroutine("StartLoopSendHeart");
        });
    }

    public void StopSendHeart()
    {
        StopCoroutine("StartLoopSendHeart");
    }

    /// <summary>
    /// Each pass waits GameMain heartDuration seconds, then sends a heartbeat whose callback does
    /// nothing. The duration is read again on every pass, so a changed value applies from the next
    /// wait. The loop runs until StopSendHeart is called.
    /// </summary>
    IEnumerator StartLoopSendHeart() 
    {
        while (true)
        {
            yield return new WaitForSeconds(GameMain.GetInstance().heartDuration);

            SendHeart(()=> { }, false);
        }
    }

    #region 心跳
    /// <summary>
    /// True once GetHeartIndex has stored an index returned by the server.
    /// </summary>
    public static bool CheckHasHeartIndex()
    {
        return heartIndex != -1;
    }

    /// <summary>
    /// Increments before returning. For example, after the server sets 5, the next call returns 6.
    /// </summary>
    public static int GetNextHeartIndex()
    {
        heartIndex++;
        return heartIndex;
    }

    /// <summary>
    /// Resets the index to -1 first, so no heartbeat posts while this request is out. On success it
    /// stores the server's "index" and runs callback. On failure it reports through GameAbnormal
    /// with a time difference of 0 and never runs callback.
    /// </summary>
    public static void GetHeartIndex(Action callback = null)
    {
        heartIndex = -1;
        bool hasMove;
        JSONObject nData = DataManager.GetHeartData(out hasMove,true);
        GameMain.GetInstance().GameSettlementData.hits.Clear();
        RequestUtils.Request("game/base/heart", nData, res=> {   
        
            heartIndex = res["index"].ToInt();
            if (callback != null)
            {
                callback();
            }
        },(code,error)=> {

            GameMain.GetInstance().GameAbnormal("error code : " + code + "  msg : " + error +" data " + nData["index"].ToString(), 0);
        });
    }

    /// <summary>
    /// Mutates and returns the same data object. If adData has no "ecpm", all five default fields
    /// are added instead, including plan and group. Otherwise ecpm is copied as a float and each
    /// platform field is copied only when present, with no plan or group.
    /// </summary>
    public static JSONObject AddEcpmsData(JSONObject data,JSONObject adData)
    {
        Debug.Log("---------------------AddEcpmsData adData  " +adData.ToString());

        if (!adData.HasField("ecpm"))
        {
            return GetDefaultEcpmsData(data);
        }

        if (adData.HasField("ecpm"))
        {
            data.AddField("ecpm", adData["ecpm"].f);
        }
        if (adData.HasField("sub_ad_platform"))
        {
            data.AddField("sub_ad_platform", adData["sub_ad_platform"].str);
        }
        if (adData.HasField("ad_platform"))
        {
            data.AddField("ad_platform", adData["ad_platform"].str);
        }
        return data;
    }
    /// <summary>
    /// Fills ecpm, sub_ad_platform, plan, ad_platform and group from the singleton's getters, so
    /// Init must already have run.
    /// </summary>
    static JSONObject GetDefaultEcpmsData(JSONObject data)
    {
        data.AddField("ecpm", SentManager.GetInstance().GetECPM());
        data.AddField("sub_ad_platform", SentManager.GetInstance().GetSubAdPlatform());
        data.AddField("plan", SentManager.GetInstance().GetPlan());
        data.AddField("ad_platform", SentManager.GetInstance().GetAdPlatform());
        data.AddField("group", SentManager.GetInstance().GetGroup());
        return data;
    }

    /// <summary>
    /// Sends early only when the pooled gold has reached heartGoldIncrement and no heartbeat is in
    /// flight. The loop is stopped first and restarted from the callback. SendHeart runs that
    /// callback on both success and failure, so the next timed beat counts from this send.
    /// </summary>
    public void CheckHeartDurationSendHeart()
    {
        if (GameMain.GetInstance().GameSettlementData.HeartPoolGold < GameMain.GetInstance().heartGoldIncrement || GameMain.GetInstance().isSendHeart) 
        {
            return;
        }
        StopSendHeart();
        SendHeart(() => {
            StartCoroutine("StartLoopSendHeart");
        },false);
    }


    /// <summary>
    /// Returns true only when a request was actually posted. With no index it returns false. While
    /// IsAddGold is set it also returns false and registers a "sentHeart" listener that calls
    /// SendHeart again with the same callback when that event fires.
    /// </summary>
    public static bool SendHeart(Action callback = null,bool isYesterDay = false)
    {
        if (!CheckHasHeartIndex())
        {
            return false;
        }

        if (GameMain.GetInstance().IsAddGold)
        {
            // This listener is removed at the end of the next call that does post.
            GameCtrl.Handlers.AddStaticListener("sentHeart", (s) =>
            {
                SendHeart(callback);
            });
            return false;
        }

        // Marks a heartbeat as in flight. Both response paths clear the flag, and
        // CheckHeartDurationSendHeart checks it.
        GameMain.GetInstance().isSendHeart = true;
        bool hasMove;
        JSONObject nData = DataManager.GetHeartData(out hasMove);


        nData.SetField("today_poolGold_max", GameMain.GetInstance().DayMaxPoolGold);

        // Subtracts 2 from h_ts and stores the result back as a string. For example, an h_ts of
        // 1000 becomes "998".
        if (isYesterDay)
        {
            Debug.Log("--------------data h_ts111   " + nData["h_ts"].ToString());
            nData.SetField("h_ts", (nData["h_ts"].ToLong() - 2).ToString());
            Debug.Log("--------------data h_ts2222  " + nData["h_ts"].ToString());
        }

        // The hit list and pool gold are reset before the request goes out, so a failed request
        // does not restore them.
        GameMain.GetInstance().GameSettlementData.hits.Clear();
        GameMain.GetInstance().GameSettlementData.HeartPoolGold = 0;
        RequestUtils.Request("game/base/heart", nData, res => {

            if (callback != null)
            {
                callback();
            }
            GameMain.GetInstance().isSendHeart = false;
        }, (code, error) => {
            // Gap between the server timestamp and this heartbeat's h_ts, passed to GameAbnormal
            // together with the error.
            float timeDiff = Constant.GetServerTimeStamp() - nData["h_ts"].ToLong();

            GameMain.GetInstance().GameAbnormal("error code : " + code + "  msg : " + error +" data " + nData["index"].ToString() , timeDiff);

            if (callback != null)
            {
                callback();
            }
            GameMain.GetInstance().isSendHeart = false;
        });
        // Runs right after the request is issued and removes any listener that a deferred call
        // added.
        GameCtrl.Handlers.RemoveListener("sentHeart");

        return true;
    }

    #endregion

    // Message回调函数
    public void OnMessageReceive(params object[] ags)
    {
        // Expects ags[0] to be a JSON string with a "handler" key plus either "data" or "error".
        // If "error" is present, the failure callback runs even when "data" is also present.
        JSONObject jsonObject = new JSONObject((string)ags[0]);
        string handlerKey = jsonObject["handler"].str;
        if (_eventDictionary.TryGetValue(handlerKey, out var handler))
        {
            if (!jsonObject.HasField("error"))
            {
                handler.Invoke(jsonObject["data"]);
            }
            else
            {
                handler.ErrorInvoke(jsonObject["error"].str);
            }
            
            // 只触发一次的Handler
            if (handler.autoRemove)
            {
                _eventDictionary.Remove(handlerKey);
            }
        }
        else
        {
            // An unknown or already removed key throws, so a second reply to a one-shot handler
            // ends here.
            throw new Exception("SentManager-------msg has no corresponding handler.");
        }
    }

    // android调用unity返回事件绑定
    public string AddMessageHandler(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null, bool autoRemove = true)
    {
        // Returns the key that the caller must send along so the reply can find this handler. A
        // one-shot handler stays in the dictionary until its reply arrives.
        string key = Constant.GetEventKay();
        Handler handler = new Handler(cbSuccess, cbFail, autoRemove);
        _eventDictionary.Add(key, handler);
        return key;
    }

    
    /// <summary>
    /// Registers a one-shot handler and wraps the call as {action_name, handler, params_data},
    /// adding params_data only when data is given. It then posts through the bridge's postMessage,
    /// and the callbacks run later from OnMessageReceive.
    /// </summary>
    public void CallAndroidNativeAsyncFunc(string actionName, Action<JSONObject> cbSuccess = null,
        Action<string> cbFail = null, JSONObject data = null)
    {
        string uuid = AddMessageHandler(cbSuccess, cbFail);
        JSONObject dataJo = new JSONObject();
        dataJo.AddField("action_name", actionName);
        dataJo.AddField("handler", uuid);
        if (data != null)
        {
            dataJo.AddField("params_data", data);
        }
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("postMessage", dataJo.ToString());
    }
    /**
     * 看视频获取奖励
     */
    public void ADVideo(JSONObject data,Action<JSONObject> cbComplete = null,Action<string> cbFail = null )
    {
        // A successful reply with is_complete false is turned into a failure with a fixed message.
        // Native errors reach cbFail directly, because cbFail is also passed as the fail callback.
        CallAndroidNativeAsyncFunc("showReward", res =>
        {
            if (res["is_complete"].b)
            {
                Debug.Log("视频广告已看完");
                JSONObject json = new JSONObject();
                json.AddField("type", "ad");
                json.AddField("pos", data.HasField("pos")?data["pos"].str:"pos_unknown");
                cbComplete?.Invoke(res);
            }
            else
            {
                Debug.Log("视频广告未看完");
                cbFail?.Invoke("视频未看完");
            }
        },cbFail, data);
    }

    public void ShowFullVideoAd(JSONObject data, Action cbComplete = null,Action<string> cbFail = null)
    {
        Debug.Log("----------------ShowFullVideoAd");
        // Same pattern as ADVideo, but cbComplete receives no reply data.
        CallAndroidNativeAsyncFunc("showFullVideoAd", res =>
        {
            if (res["is_complete"].b)
            {
                Debug.Log("全屏视频广告已看完(不是激励视频)");

                cbComplete?.Invoke();
            }
            else
            {
                Debug.Log("全屏视频广告未看完");
                cbFail?.Invoke("全屏视频广告未看完");
            }
        },cbFail, data);
    }

    /**
     * 请求安装未知来源应用的权限
     */
    public void RequestInstallPersmission(string pos)
    {
        JSONObject data = new JSONObject();
        data.AddField("pos", pos);
        JSONObject dataJo = new JSONObject();
        dataJo.AddField("action_name", "requestInstallPersmission");
        // Sends _strNativeTaskSuccessHandlerKey, the lasting handler Init registers, so a reply
        // keyed to it is emitted as NATIVE_TASK_SUCCESS or NATIVE_TASK_FAIL.
        dataJo.AddField("handler", _strNativeTaskSuccessHandlerKey);
        dataJo.AddField("params_data", data);
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("postMessage", dataJo.ToString());
    }

    /**
     * 检测Task任务
     */
    public void CheckDownloadTaskFromLocal(Action<JSONObject> cbSuccess)
    {
        CallAndroidNativeAsyncFunc("checkDownloadTaskFromLocal", cbSuccess);
    }

    /**
     * 分享
     */
    public void ShareApp(int type, string imagePath)
    {
        // Passes null callbacks, so the one-shot handler exists only to consume the reply.
        JSONObject data = new JSONObject();
        data.AddField("icon", imagePath);
        data.AddField("type", type);
        data.AddField("content_type", 2);
        CallAndroidNativeAsyncFunc("shareApp", null, null, data);
    }

    /**
     * 复制
     */
    public void CopyText(string text)
    {
        JSONObject data = new JSONObject();
        data.AddField("text", text);
        CallAndroidNativeAsyncFunc("copyText", null, null,data);
    }

    /**
     * 保存图片到相册
     */
    public void SaveImageToAlbum(string imagePath)
    {
        JSONObject data = new JSONObject();
        data.AddField("pic_path", imagePath);
        CallAndroidNativeAsyncFunc("saveImageToAlbum",null, null, data);
    }

    /// <summary>
    /// Unlike CallAndroidNativeAsyncFunc, this sends the fields flat through taskJump with the
    /// lasting key. Results therefore come back as NATIVE_TASK_SUCCESS or NATIVE_TASK_FAIL.
    /// </summary>
    public void TaskJump(string action_type, string action, string pos)
    {
        Debug.Log("TaskJump, action_type: " + action_type + ", action: " + action + ", pos: " + pos);
        JSONObject data = new JSONObject();
        data.AddField("action_type", action_type);
        data.AddField("action", action);
        data.AddField("pos", pos);
        data.AddField("handler", _strNativeTaskSuccessHandlerKey);
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("taskJump", data.ToString());
    }

    public void ShowMG()
    {
        // Subscribes on every call before opening the native screen. When
        // "--h5-callback-refreshallui--" fires, the listener reloads game info and refreshes the
        // main UI.
        EventBus.GetInstance().AddListener("--h5-callback-refreshallui--",(obj)=> {

            GameMain.GetInstance().LoadGameInfoAndRefreshMainUI();
        });
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showMG");
    }

    public void ShowCBD()
    {
        EventBus.GetInstance().AddListener("--h5-callback-refreshallui--", (obj) => {

            GameMain.GetInstance().LoadGameInfoAndRefreshMainUI();
        });
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showCbdTaskList");
    }

    public void ShowXW()
    {
        EventBus.GetInstance().AddListener("--h5-callback-refreshallui--", (obj) => {

            GameMain.GetInstance().LoadGameInfoAndRefreshMainUI();
        });
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showXW");
    }

    public void ShowToastMsg(string data)
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showToastMsg", data);
    }

    public int GetECPM()
    {
        // Random.Range with int bounds excludes the upper bound, so this returns a value from 10
        // to 99.
        return UnityEngine.Random.Range(10, 100);
    }

    public string GetPlan()
    {
        return "common_test";
    }

    public string GetSubAdPlatform()
    {
        return "common_test";
    }

    public string GetAdPlatform()
    {
        return "ylb";
    }

    public string GetGroup()
    {
        return "common";
    }

    public string GetUID()
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<string>("getUID");
    }

    /// <summary>
    /// Parses the JSON string that the bridge returns synchronously.
    /// </summary>
    public JSONObject GetConfig()
    {
        return new JSONObject(new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<string>("getConfig"));
    }

    public JSONObject GetUserInfo()
    {
        return new JSONObject(new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<string>("getUserInfo"));
    }

    public void SetVibrator(long time)
    {
        // Does nothing while the vibration setting in GameMain is off.
        if (!GameMain.GetInstance().IsVidrator) return;
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("setVibrator", time);
    }

    public string GetUserToken()
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<string>("getUserToken");
    }

    public bool IsAdPermission()
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<bool>("isAdPermission");
    }

    public bool IsActiveAppAdPermission()
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<bool>("isActiveAppAdPermission");
    }

    public void RequestActivePersmission(string pos)
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("requestActivePersmission", pos);
    }

    public bool IsLogin()
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<bool>("isLogin");
    }

    public void SetMaxLevel(int level)
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("setMaxLevel", level);
    }

    public void AppExit()
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("appExit");
    }

    // 注销
    public void RemoveAccount(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null)
    {
        CallAndroidNativeAsyncFunc("removeAccount", cbSuccess, cbFail);
    }

    // 退出登录
    public void LogOut(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null)
    {
        CallAndroidNativeAsyncFunc("logOut", cbSuccess, cbFail);
    }

    /**
     * 检查是否展示插屏广告
     * rate为展示的几率
     */
    public void CheckShowInsterAd(int delay, float rate,string pos = "")
    {
        Debug.Log("----------------CheckShowInsterAd delay " + delay + "  rate  " + rate + " pos "+ pos);
        // Random.Range(0f,1f) draws from 0 to 1. A rate of 0.3 shows the ad about 30% of the time,
        // 0 never shows it, and 1 shows it nearly always.
        if (UnityEngine.Random.Range(0f,1f) >= rate) return;
        // delay is in milliseconds, so 1500 becomes a 1.5 second LeanTween wait.
        LeanTween.delayedCall(delay*0.001f,()=> {
            ShowInsterAd(pos);
        });
    }

    // 展示插屏广告
    public void ShowInsterAd(string pos = "")
    {
        Debug.Log("----------------ShowInsterAd--pos " + pos);
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showInsterAd", pos);
    }

    // 流量广告
    public void ShowFlowAd(string data = "")
    {
        // Skipped while GameMain isApprove is set.
        if (GameMain.GetInstance().isApprove)
            return;
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showFlowAd", data);
    }

    public void HideFlowAd(string data = "")
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("hideFlowAd", data);
    }

    // Banner广告
    public void ShowBannerAd(string data = "")
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showBannerAd", data);
    }

    public void HideBannerAd(string data = "")
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("hideBannerAd", data);
    }

    // 开屏广告
    public void ShowSplashAd(string data= "")
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("showSplashAd", data);
    }

    public void HideSplash()
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("hideSplash");
    }

    public void ReportAppLog(string eventName, string data = null)
    {
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("reportAppLog", eventName, data);
    }

    public string IsRedConfig(string data)
    {
        return new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic<string>("isRedConfig", data);
    }

    public void LoginWX()
    {
        GameCtrl.GetInstance().OpenWXLoadingUI(null);
    }

    public void SendLoginWX()
    {
        // Either outcome is emitted on EventBus with no payload.
        CallAndroidNativeAsyncFunc("loginWx",
            res =>
            {
                EventBus.GetInstance().Emit(EventDef.WX_LOGIN_SUCCESS, null);
            },
            err =>
            {
                EventBus.GetInstance().Emit(EventDef.WX_LOGIN_FAIL, null);
            });
    }

    /**
     * 通用post请求
     * url: 请求地址
     * data: 请求参数
     * cbSuccess: 请求成功回调
     * cbFail: 请求失败回调
     */
    public void PostRequest(string url, JSONObject data, Action<JSONObject> cbSuccess = null,
        Action<string> cbFail = null)
    {
        // Always goes through the native layer. SendPost is the UnityWebRequest path with the same
        // callback contract.
        AndroidPostRequest(url, data, cbSuccess, cbFail);
    }

    /// <summary>
    /// Posts data as UTF-8 JSON and waits for the response. It then registers the callbacks and
    /// feeds a synthesized {handler, data or error} message into OnMessageReceive, so results use
    /// the same dispatch as native replies.
    /// </summary>
    IEnumerator SendPost(string url, JSONObject data, Action<JSONObject> cbSuccess, Action<string> cbFail)
    {
        // Rebuilt from its text so the body is a separate object from the caller's data. A null
        // data sends an empty object.
        var body = data == null ? new JSONObject() : new JSONObject(data.ToString());
        Debug.Log("SendPost, url: " + url + ", data: " + body);
        UnityWebRequest unityWeb = new UnityWebRequest(url, "POST");
        unityWeb.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
        unityWeb.downloadHandler = new DownloadHandlerBuffer();
        unityWeb.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        yield return unityWeb.SendWebRequest();
        // Registered only after the request has finished, and consumed at once by the synthesized
        // message below.
        string handlerKey = AddMessageHandler(cbSuccess, cbFail);
        if (unityWeb.isDone)
        {
            if (unityWeb.error == null)
            {
                // A non-200 status without a transport error becomes an error string such as
                // "[404]".
                if (unityWeb.responseCode == 200)
                {
                    string result = unityWeb.downloadHandler.text;
                    Debug.Log("SendPost success, URL: " + url + ", response: " + result);

                    JSONObject jo = new JSONObject();
                    jo.AddField("handler", handlerKey);
                    jo.AddField("data", new JSONObject(result));
                    OnMessageReceive(jo.ToString());
                }
                else
                {
                    Debug.Log("SendPost fail, URL: " + url + ", responseCode: [" + unityWeb.responseCode + "]");

                    JSONObject jo = new JSONObject();
                    jo.AddField("handler", handlerKey);
                    jo.AddField("error", "[" + unityWeb.responseCode + "]");
                    OnMessageReceive(jo.ToString());
                }
            }
            else
            {
                Debug.Log("SendPost fail, URL: " + url + ", error: " + unityWeb.error);

                JSONObject jo = new JSONObject();
                jo.AddField("handler", handlerKey);
                jo.AddField("error", unityWeb.error);
                OnMessageReceive(jo.ToString());
            }
        }
    }

    /// <summary>
    /// Uses the same envelope as CallAndroidNativeAsyncFunc, with action "requestNet" and the URL
    /// as route_path. The native side performs the request and answers through OnMessageReceive.
    /// </summary>
    private void AndroidPostRequest(string url, JSONObject data, Action<JSONObject> cbSuccess, Action<string> cbFail)
    {
        string uuid = AddMessageHandler(cbSuccess, cbFail);
        JSONObject dataJo = new JSONObject();
        dataJo.AddField("action_name", "requestNet");
        dataJo.AddField("route_path", url);
        dataJo.AddField("handler", uuid);
        if (data != null)
        {
            dataJo.AddField("params_data", data);
        }
        new AndroidJavaClass("com.evvotro.brigde.UnityBridge").CallStatic("postMessage", dataJo.ToString());
    }

    public void LoadImageByURL(string url, Action<Sprite> onComplete)
    {
        // The cache file name is derived from the URL, so the same URL always maps to the same
        // file.
        var fileName = CacheImage.GetMD5WithString(url);
        CacheImage ci = CacheImage.Cache(this,onComplete);


        ci.DownLoad(url, fileName, onComplete);
    }

}
