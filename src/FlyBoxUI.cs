/*
 * Runs the fly-box minigame, in which each boost click drives a car up toward a finish line and
 * the car sinks back while not boosting. Start wires the buttons and may override the three speed
 * settings from the server client config. OnEnable resets the run each time the panel is shown.
 * Update then moves the car, and reaching carEndY stops the Box and NOS components. It also
 * schedules a chain of two server requests: one opens the receive popup and the other grants the
 * reward, after which the panel closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameCtrl;

public class FlyBoxUI : MonoBehaviour
{
    private const string TAG = "【FlyBoxUI】 ";

    public RectTransform rtCar;
    public RectTransform rtProgress;
    public Button btnBack;
    public Button btnSpeedUp;

    // --- 以下数值可由服务端配置覆盖 ---
    // 点击加速时，车子的速度 v1
    private float normalSpeedUp = 300;
    // 点击加速时，车子的总时间 t1
    private float normalSpeedUpTime = 0.3f;

    // 自动下降时，车子的速度 v2
    private float normalSpeedDown = 300;
    // ------


    // 小车是否在运行
    private bool isRunning = true;

    // 车子起点和终点的高度
    private const float carStartY = -60.0f;
    private const float carEndY = 388.0f;
    // 点击加速时，车子的速度
    private float speedUp = 0;
    // 自动下降时，车子的速度
    private float speedDown = 0;

    // 加速持续时间
    private float speedUpTime = 0;
    // 当前加速耗时
    private float crtSpeedUpTime = 0;

    /// <summary>
    /// This is the Timer on the same GameObject, fetched in Start. It delays the receive popup
    /// after the finish and the self-close after a reward.
    /// </summary>
    private Timer timer;

    private void Start() {
        Debug.Log(TAG + "Start-----");

        btnBack.onClick.AddListener(CloseSelf);
        btnSpeedUp.onClick.AddListener(OnClickedSpeedUp);
        timer = GetComponent<Timer>();

        // 读取飞翔盒子数据
        JSONObject sentConfigData = SentManager.GetInstance().GetConfig();
        Debug.Log(TAG + "clientConf: " + sentConfigData);
        // With no client config, or no fly_box_client_conf entry, the defaults declared above stay
        // in use.
        if (!sentConfigData.IsNull) {
            Debug.Log(TAG + "has clientConf-----");
            JSONObject flyBoxConfData = sentConfigData["fly_box_client_conf"];
            Debug.Log(TAG + "flyBoxConfData: " + flyBoxConfData);
            if (flyBoxConfData == null || flyBoxConfData.IsNull) {
                return;
            }
            Debug.Log(TAG + "FlyBoxConf: " + flyBoxConfData.str);
            // The config value arrives as a string. Every backslash is removed from it before it
            // is parsed as a JSON object.
            string flyBoxConfStr = flyBoxConfData.str.Replace("\\", "");
            Debug.Log(TAG + "FlyBoxConf parsed string: " + flyBoxConfStr);
            JSONObject flyBoxConfJSONObj = new JSONObject(flyBoxConfStr);
            Debug.Log(TAG + "FlyBoxConf: " + flyBoxConfJSONObj);
            if (!flyBoxConfJSONObj.IsNull) {
                Debug.Log(TAG + "FlyBoxConf: parse success.");

                // All three keys are read without a presence check, and together they replace the
                // defaults.
                normalSpeedUp = flyBoxConfJSONObj["normalSpeedUp"].f;
                normalSpeedDown = flyBoxConfJSONObj["normalSpeedDown"].f;
                normalSpeedUpTime = flyBoxConfJSONObj["normalSpeedUpTime"].f;
            }
        }
    }

    /// <summary>
    /// This runs on every show, so each run starts at carStartY with zero speeds. Until the first
    /// boost click, speedUp and speedDown are both 0 and the car does not move.
    /// </summary>
    private void OnEnable() {
        // 所有参数恢复
        SetBtnPos();
        GetComponent<Box>().SetRunning(true);
        GetComponent<NOS>().SetRunning(true);
        isRunning = true;
        speedUp = 0;
        speedDown = 0;
        speedUpTime = 0;
        crtSpeedUpTime = 0;
        Vector2 carPos = rtCar.anchoredPosition;
        carPos.y = carStartY;
        rtCar.anchoredPosition = carPos;
    }

    private void OnDisable() {
        // Leaving the panel hides the flow ad and emits REFRESH_ALL_UI so that other UI listening
        // on the EventBus can redraw.
        SentManager.GetInstance().HideFlowAd();
        EventBus.GetInstance().Emit(EventDef.REFRESH_ALL_UI);
    }

    /// <summary>
    /// 底部进度条以及按钮上下移动 0 ~ 200 像素
    /// </summary>
    private void SetBtnPos() {
        // Random.Range with two int arguments returns a whole number from 0 to 199. The bar and
        // the button shift by the same amount, so they stay 180 apart; for example, 50 puts them
        // at -410 and -590.
        float deltaPos = Random.Range(0, 200);

        Vector2 pos = rtProgress.anchoredPosition;
        pos.y = -460 + deltaPos;
        rtProgress.anchoredPosition = pos;

        RectTransform rt = btnSpeedUp.GetComponent<RectTransform>();
        pos = rt.anchoredPosition;
        pos.y = -640 + deltaPos;
        rt.anchoredPosition = pos;
    }

    private void Update() {
        if (!isRunning) {
            return;
        }
        // speedUpTime is 0 before the first click, so the else branch runs with speedDown 0 until
        // then.
        if (crtSpeedUpTime < speedUpTime) {
            // When the boost ends mid-frame, the frame is split: the remaining boost time moves up
            // and the overshoot moves down, so no time is lost. E.g. 0.25 elapsed of 0.3 with a
            // 0.1 frame gives 0.05 up and 0.05 down; a car that reached the end stays there.
            if (crtSpeedUpTime + Time.deltaTime > speedUpTime) {
                CarMoveUp(speedUpTime - crtSpeedUpTime);
                if (isRunning) {
                    CarMoveDown(crtSpeedUpTime + Time.deltaTime - speedUpTime);
                }
            } else {
                CarMoveUp(Time.deltaTime);
            }
            crtSpeedUpTime += Time.deltaTime;
        } else {
            if (isRunning) {
                CarMoveDown(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The car rises by speedUp times deltaTime and is capped at carEndY. For example, 300 × 0.1
    /// from y 370 would give 400, so the step is cut to 18 and the run ends.
    /// </summary>
    private void CarMoveUp(float deltaTime) {
        float deltaY = speedUp * deltaTime;
        Vector2 pos = rtCar.anchoredPosition;
        if (pos.y + deltaY > carEndY) {
            deltaY = carEndY - pos.y;
            isRunning = false;
        }
        pos.y += deltaY;
        rtCar.anchoredPosition = pos;

        // 到达终点，停止运动并弹出领取界面
        if (!isRunning) {
            Debug.Log(TAG + "追上了!");
            GetComponent<Box>().SetRunning(false);
            GetComponent<NOS>().SetRunning(false);
            timer.Once(ShowReceiveUI, 0.5f);
        }
    }

    /// <summary>
    /// Falling is clamped at carStartY without ending the run, so the player can keep clicking from
    /// the bottom.
    /// </summary>
    private void CarMoveDown(float deltaTime) {
        float deltaY = deltaTime * speedDown;
        Vector2 pos = rtCar.anchoredPosition;
        pos.y -= deltaY;
        if (pos.y <= carStartY) {
            // 正常完成后会待在 carStartY 的位置不动，并不会停止
            pos.y = carStartY;
        }
        rtCar.anchoredPosition = pos;
    }

    private void OnClickedSpeedUp() {

        Debug.Log(TAG + "OnClickedSpeedUp");

        // NOS is restarted before the isRunning check, so this happens even after the finish. The
        // car's own boost is only reset while the run is live.
        GetComponent<NOS>().RestartNOS();

        if (!isRunning) {
            return;
        }

        speedUp = normalSpeedUp;
        speedUpTime = normalSpeedUpTime;
        speedDown = normalSpeedDown;

        // Resetting the elapsed time makes repeated clicks extend the boost rather than add speed.
        // Each click gives a fresh normalSpeedUpTime at normalSpeedUp, which is 0.3 s at 300 by
        // default.
        crtSpeedUpTime = 0;
    }

    private void CloseSelf() {
        GetInstance().CloseFlyBoxUI();
    }

    private void ShowReceiveUI() {
        Debug.Log(TAG + "ShowReceiveUI");

        // The success request supplies the gold, times and rate shown in the popup. Only the
        // listener, run when the player picks a receive mode, sends the reward request.
        RequestUtils.Request("game/flybox/success", null, (JSONObject res) => {
            Debug.Log(TAG + res);
            var p = new ReceiveUIFlyBox.UIParams();
            p.receiveNum = res["gold"].ToInt();
            p.showTimes = true;
            p.crtTimes = res["times"].ToInt();
            p.adRate = res["rate"].ToInt();
            p.pos = "flybox";
            p.uiType = "flybox_receive";
            p.receiveListener = (bool isAdReceive) => {
                JSONObject data = new JSONObject();
                // isAdReceive true sends mode 1 and shows the server rate on completion. Otherwise
                // it sends mode 0 and shows a rate of 1.
                data.AddField("mode", isAdReceive ? 1 : 0);

                RequestUtils.Request("game/flybox/reward", data, rewardRes => {
                    GameCtrl.GetInstance().CloseReceiveUI();
                    JSONObject rData = new JSONObject();
                    rData.AddField("coin", rewardRes["gold"].ToInt());
                    JSONObject completeData = new JSONObject();
                    completeData.AddField("reward", rData);
                    completeData.AddField("rate", isAdReceive ? res["rate"].ToInt() : 1);
                    // The panel closes 2.5 s later through this GameObject's Timer. If the
                    // GameObject is deactivated first, Timer.OnDisable drops that pending close.
                    timer.Once(CloseSelf, 2.5f);
                    GameMain.GetInstance().LoadGameInfoAndRefreshMainUI();
                    GameCtrl.GetInstance().OpenReceiveCompleteUI(completeData);
                }, (errorCode, err) => {
                    Debug.Log(TAG + "DoReceive 领取失败：" + err);
                    GameCtrl.GetInstance().OpenToastUI("领取失败：" + err);
                });
            };

            Debug.Log(TAG + "弹出领取界面，需弹出信息流和插屏");
            SentManager.GetInstance().ShowInsterAd();
            GameCtrl.GetInstance().OpenReceiveUIFlyBox(p);
        }, (errorCode, err) => {
            Debug.Log(TAG + "DoReceive 领取失败：" + err);
            SentManager.GetInstance().HideFlowAd();
            GameCtrl.GetInstance().OpenToastUI("出错了，请稍后再试");
        });
    }
}
