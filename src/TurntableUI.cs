/*
 * Runs the lucky-turntable screen. On enable it collects the lights and plate items and listens
 * for LOAD_TURNTABLE_DATA_SUCCESS. It then applies cached data from TurntableDataManager or emits
 * a refresh; on disable it removes the listeners and clears the cache. The left_time field sets
 * the lottery button: -1 disables it, a positive value disables it and counts down, and anything
 * else enables it. A draw plays an ad, requests the lottery and spins the plate to a slot picked
 * from the ecpm band. It then credits the coins, reapplies the returned data and opens the reward
 * popup, with _isRunning blocking clicks throughout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TurntableUI : MonoBehaviour
{
    public Button btnBack;
    public Button btnLottery;
    public Text timerText;
    public GameObject objLightBar;
    public GameObject objTurntablePlate;
    public Sprite btnBgLS;
    public Sprite btnBgHS;

    // TurntableLight
    TurntableLight[] _arrayLight;
    // PlateItem
    PlateItem[] _arrayPlateItem;
    /// <summary>
    /// Seconds until the next draw, read from left_time; -1 means no draws remain.
    /// </summary>
    float timer;

    const string BTN_CLICK_STR = "点击按钮开始抽奖";

    JSONObject _turntableData;
    /// <summary>
    /// True from a lottery click until the reward popup opens or a request fails; while set, back,
    /// lottery and exchange clicks return at once.
    /// </summary>
    bool _isRunning;

    // 响应物体使能
    void OnEnable()
    {
        // 灯和幸运红包
        _arrayLight = objLightBar.GetComponentsInChildren<TurntableLight>();
        // Both arrays are rebuilt on each enable in child order, and the light order defines the
        // running-light sweep.
        _arrayPlateItem = objTurntablePlate.GetComponentsInChildren<PlateItem>();

        // 注册事件监听
        EventBus.GetInstance().AddListener(EventDef.LOAD_TURNTABLE_DATA_SUCCESS, OnLoadTurntableDataSuccess);
        JSONObject luckyTurntableData =  TurntableDataManager.GetInstance().GetTurntableData();
        // The success listener is registered just above, so the reply to this refresh reaches
        // OnLoadTurntableDataSuccess.
        if(luckyTurntableData == null) EventBus.GetInstance().Emit(EventDef.REFRESH_TURNTABLE_DATA); 
        else OnLoadTurntableDataSuccess(luckyTurntableData);

        // 注册按键监听
        btnBack.onClick.AddListener(OnClickBackBtn);
        btnLottery.onClick.AddListener(OnClickLotteryBtn);

        // Starts the idle pattern; StartRun replaces it with the running and then the reward
        // pattern.
        StopLightAnimation();
    }

    // 响应物体关闭
    void OnDisable()
    {
        // 移除事件监听
        EventBus.GetInstance().RemoveListener(EventDef.LOAD_TURNTABLE_DATA_SUCCESS, OnLoadTurntableDataSuccess);

        // 移除按键监听
        btnBack.onClick.RemoveAllListeners();
        // RemoveAllListeners pairs with the AddListener calls in OnEnable, so repeated enables do
        // not stack click handlers.
        btnLottery.onClick.RemoveAllListeners();
        LeanTween.cancel(objLightBar);

        // Clearing the cache makes OnEnable fetch fresh data the next time the screen opens.
        TurntableDataManager.GetInstance().ClearData();
    }

    // 显示可抽奖按钮
    private void ShowColorBtn()
    {
        timerText.text = BTN_CLICK_STR;
        btnLottery.gameObject.GetComponent<Image>().sprite = btnBgHS;
        btnLottery.gameObject.GetComponent<Button>().enabled = true;
        // btnLottery must carry Image, Button and ButtonClickInterval components, because each one
        // is fetched and used without a null check.
        btnLottery.gameObject.GetComponent<ButtonClickInterval>().enabled = true;
        // The entry button's red dot mirrors whether a draw is available.
        GameMain.GetInstance().ShowTurntableBtnRedDot();
    }

    // 显示不可抽奖按钮
    private void ShowGrayBtn()
    {
        // Counterpart of ShowColorBtn; it leaves timerText for the caller to set.
        btnLottery.gameObject.GetComponent<Image>().sprite = btnBgLS;
        btnLottery.gameObject.GetComponent<Button>().enabled = false;
        btnLottery.gameObject.GetComponent<ButtonClickInterval>().enabled = false;
        GameMain.GetInstance().HideTurntableBtnRedDot();
    }

    // 处理转盘数据事件
    private void OnLoadTurntableDataSuccess(object param)
    {
        _turntableData = (JSONObject)param;
        Debug.Log("-------------OnLoadTurntableDataSuccess _turntableData " + _turntableData.ToString());
        if (_turntableData != null && !_turntableData.IsNull)
        {
            // 初始化倒计时时间
            timer = _turntableData["left_time"].ToFloat();
            if (timer == -1) // 已用完次数
            {
                timerText.text = "今日次数已用完，请明日再来";
                ShowGrayBtn();
                return;
            }
            else if(timer > 0) // 冷却中
            {
                ShowGrayBtn();
            }
            else
            {
                ShowColorBtn();
                // Returning here skips the countdown, which only runs for a positive timer.
                return;
            }

            // 如果倒计时大于0
            timerText.text = Constant.FormatTime(timer);
            ShowGrayBtn();
            // Cancels an earlier countdown on this object, so a refreshed left_time replaces it
            // instead of running alongside it.
            LeanTween.cancel(base.gameObject);
            // Tweens from timer to 0 over timer seconds, so the label counts down in real time and
            // the button turns active at zero.
            LeanTween.value(base.gameObject, (float f) =>
            {
                timerText.text = Constant.FormatTime(f) + "后可抽奖";
            }, timer, 0, timer).setOnComplete(() =>
            {
                ShowColorBtn();
            });
        }
        else
        {
            // Without usable data, every plate item is hidden.
            foreach (PlateItem item in _arrayPlateItem)
            {
                 item.gameObject.SetActive(false);
            }
        }
    }

    // 当返回按钮被点击
    private void OnClickBackBtn()
    {
        // Back is ignored during a draw, so the screen cannot close mid-spin.
        if (_isRunning) 
        {
            return;
        }
        GameCtrl.GetInstance().CloseLuckyTurntableUI();
    }

    // 当抽奖按钮被点击
    private void OnClickLotteryBtn()
    {
        if (_isRunning) 
        {
            return;
        }
        _isRunning = true;
        DoLottery();
    }

    // 转盘兑换按钮被点击
    private void OnClickExchangeBtn(int id)
    {
        if (_isRunning) 
        {
            return;
        }
        if (_turntableData == null || _turntableData.IsNull || _turntableData["physical_goods"] == null) return;
        JSONObject plateItemD = null;
        // Searches physical_goods in order for the entry whose id matches; if none matches, the
        // method returns silently.
        for (int i = 0; i < _turntableData["physical_goods"].Count; i++) {
            JSONObject item = _turntableData["physical_goods"][i];
            if( item["id"].i == id)
            {
                plateItemD = item;
                break;
            }
        }
        if (plateItemD == null || plateItemD.IsNull) return;
        // 判断碎片是否集满
        if (plateItemD["my_fragment"].i < plateItemD["total_fragment"].i)
        {
            GameCtrl.GetInstance().OpenToastUI("碎片未集满，尚不能兑换！");
            return;
        }
    }

    private string GetPlateItemNum(JSONObject plateItemD)
    {
        return plateItemD["count"].i + "";
    }

    // 开始抽奖
    private void DoLottery()
    {
        // The lottery request is sent only from the ad success callback, and the ad data is merged
        // into its arguments.
        SentManager.GetInstance().ADVideo(new JSONObject(), (JSONObject adData) => {
            JSONObject args = new JSONObject();
            args = SentManager.AddEcpmsData(args, adData);
            RequestUtils.Request("task/wheel/lottery", args, (JSONObject res) =>
            {
                StartRun(res); 
            }, (int errCode, string err) => {
                // Both failure paths reset _isRunning, so the player can retry or leave.
                _isRunning = false;
                GameCtrl.GetInstance().OpenToastUI(err);
            });
        },  (string error) => {
            _isRunning = false;
        });
    }


    // 开始转动
    public void StartRun(JSONObject res)
    {
        Debug.Log("--------------------StartRun res " + res.ToString());
        float ecpm = res["ecpm"].ToFloat();
        JSONObject ecpmConf = res["ecpm_conf"];
        int redEMode = 0;
        // Picks the ecpm band whose [min, max] range contains ecpm. Later matches overwrite
        // earlier ones, and with no match band 0 is kept.
        for(int i = 0; i < ecpmConf.Count; i++)
        {
            Debug.Log("--------------------ecpm " + ecpm + " min " + ecpmConf[i][0].ToFloat() + "  max " + ecpmConf[i][1].ToFloat());
            if(ecpm >= ecpmConf[i][0].ToFloat() && ecpm <= ecpmConf[i][1].ToFloat())
            {   
                redEMode = i;
                Debug.Log("--------------------redEMode i " + i);
            }
        }
        // Random.Range(0, 2) with ints returns 0 or 1, so idx is redEMode % 3 or that slot plus 3.
        int idx =  redEMode % 3  +  3 * UnityEngine.Random.Range(0, 2);

        // With band 4, idx is 1 or 4; idx and idx + 3 differ by 180 degrees in the rotation below.
        Debug.Log("--------------------idx " + idx);
        Debug.Log("--------------------redEMode " + redEMode);
        // 计算转动角度
        float startAngle = objTurntablePlate.transform.localRotation.eulerAngles.z % 360;
        startAngle = startAngle > 0 ? 360 - startAngle : -startAngle;
 
        RunningLightAnimation();
        // The -1080 adds three full turns, played over 3 seconds with exponential ease-in-out.
        objTurntablePlate.LeanRotateAroundLocal(Vector3.forward, startAngle - 1080 + 60 * idx, 3).setEaseInOutExpo().setOnComplete(() =>
        {
            RewardLightAnimation();
            // 停留一秒 弹出UI
            LeanTween.delayedCall(objTurntablePlate, 1f, ()=> {
                JSONObject rewardJson = new JSONObject();
                // The popup JSON mirrors the reward as coin with rate 1, and the same amount is
                // added locally below.
                rewardJson.AddField("coin", res["reward"].ToInt());
                JSONObject json = new JSONObject();
                json.AddField("reward", rewardJson);
                json.AddField("rate", 1);
                // 本地加金币
                GameMain.GetInstance().AddCoin(res["reward"].ToInt());
                TurntableDataManager.GetInstance().SetData(res);
                // Caching and reapplying the response updates the button and countdown from the
                // left_time the draw returned.
                OnLoadTurntableDataSuccess(res);
                GameCtrl.GetInstance().OpenReceiveCompleteUI(json);
                // Cleared only after the popup opens, so back and draw stay blocked for the spin
                // plus the one-second pause.
                _isRunning = false;
            });
        });
    }

    private void RunningLightAnimation()
    {
        LeanTween.cancel(objLightBar);
        // n and sweep live in the closure, so they persist across repeats. Every 0.01 s one step
        // lights lamp n and lamp (1.5n) mod count with colour sweep % 2. With 12 lights, n = 5
        // also lights lamp 7.
        int n = 0;
        int sweep = 0;
        LeanTween.delayedCall(objLightBar, 0.01f, () => {
            // Wrapping happens before indexing, so n never reaches Length when it is used, and
            // each full pass flips the colour.
            if(n == _arrayLight.Length)
            {
                n = 0;
                sweep++;
            }
            _arrayLight[n].ShowColor(sweep % 2);
            _arrayLight[(int)(n * 1.5f) % _arrayLight.Length].ShowColor(sweep % 2);
            n++;
        }).setRepeat(-1);
    }

    private void StopLightAnimation()
    {
        LeanTween.cancel(objLightBar);
        int n = 0;
        // Every 0.3 s neighbouring lamps alternate between colours 0 and 1, and incrementing n
        // swaps them, which produces a chase effect.
        LeanTween.delayedCall(objLightBar, 0.3f, () => {
            for(int i = 0; i < _arrayLight.Length; i++)
            {
                _arrayLight[i].ShowColor((i + n) % 2);
            }
            n++;
        }).setRepeat(-1);
    }

    private void RewardLightAnimation()
    {
        LeanTween.cancel(objLightBar);
        int n = 0;
        LeanTween.delayedCall(objLightBar, 0.3f, () => {
            for(int i = 0; i < _arrayLight.Length; i++)
            {
                // Lamp i shows (i + n) % 3, so each lamp steps through 0, 1 and 2 as n grows.
                _arrayLight[i].ShowColor((i + n) % 3);
            }
            n++;
        }).setRepeat(-1);
    }

}
