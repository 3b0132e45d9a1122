/*
 * Level-failed dialog offering a revive through an ad video, or a restart. Outside the isApprove
 * state, Init reads revive_times from the data to set the label, enable the button and pick its
 * sprites, and keeps the count to send back with the revive request. Revive posts the current ball
 * map once the ad finishes, then resumes the game.
 */
using UnityEngine;
using UnityEngine.UI;

//失败的弹框
public class FailUI : MonoBehaviour
{
    public Text stageNumText;
    public Text reviveTimesText;
    public Button reviveBtn;
    public Button restartBtn;
    int reviveTimes;//视频次数
    [HideInInspector]
    public bool hasReviveTimes = false;//有试玩次数
    public Sprite[] btnBgSA;
    public Sprite[] btnPlayerBgSA;
    public Sprite[] btnReviveSA;

    public void Init(JSONObject data)
    {
        Debug.Log("-----------------------------------FailUI---Init data " + data);
        //关卡数
        stageNumText.text = "第" + GameMain.GetInstance().Stage + "关";

        // Under isApprove, Init stops here and leaves the revive button, its label and reviveTimes
        // as they were.
        if(GameMain.GetInstance().isApprove) {//审核状态都购买
            return;
        }
        //有多次复活
        reviveTimesText.text = "<color=#ABE2FC>剩余次数：<color=#FFEC75>{n}次</color></color>".Replace("{n}", data["revive_times"].ToString());
        // For example, 2 shows the count, 0 shows the exhausted message and disables the button,
        // and -1 hides the label and also disables the button.
        if(data["revive_times"].n == 0) {
            reviveTimesText.text = "今日次数已用完，请明日再试。";
        }
        reviveTimesText.gameObject.SetActive(data["revive_times"].n >= 0);
        reviveTimes = data["revive_times"].ToInt();
        hasReviveTimes = (reviveTimes > 0);
        reviveBtn.interactable = hasReviveTimes;
        reviveBtn.GetComponent<Image>().sprite = btnBgSA[Constant.BoolToInt(hasReviveTimes)];
        reviveBtn.transform.Find("textImage").GetComponent<Image>().sprite = btnReviveSA[Constant.BoolToInt(hasReviveTimes)];
        reviveBtn.transform.Find("textImage").GetComponent<Image>().SetNativeSize();
        reviveBtn.transform.Find("playerImage").GetComponent<Image>().sprite = btnPlayerBgSA[Constant.BoolToInt(hasReviveTimes)];
    }

    void Start()
    {
        if(reviveBtn != null) {
            reviveBtn.onClick.AddListener(OnClickReviveBtn);
        }
        restartBtn.onClick.AddListener(OnClickRestartBtn);
    }

    /* ---------------按钮事件回调开始-------------------------- */
    public void OnClickReviveBtn()
    {
        JSONObject jo = new JSONObject();
        bool hasMove = false;
        JSONObject ballData = DataManager.GetBallMapData(out hasMove);
        // Element 0 of the ball map is set to null before the map is sent.
        ballData[0] = null;
        jo.AddField("balls", ballData);
        jo.AddField("revive_times", reviveTimes);
        //发送广告完成
        SentManager.GetInstance().ADVideo(new JSONObject(), (JSONObject adData) => {
            // The revive request goes out only after the ad finishes; a failure of either step shows
            // its message.
            RequestUtils.Request("game/stage/base/revive", jo,
            (JSONObject res) => {
                Debug.Log("--------------------------------------OnClickReviveBtn res " + res);
                GameMain.GetInstance().ReviveGame();
                //关闭结束弹框
                GameCtrl.GetInstance().CloseFailUI();
                // After a revive, an interstitial ad check runs with the revive delay and rate
                // from the ad config.
                SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.revive_ad_delay, DataManager.InsterAdConfig.revive_ad_rate, "revive_ad");
            }, (int code, string msg) => {
                //服务器更新导致的
                GameCtrl.GetInstance().OpenToastUI(msg);
            });
        }, (string error) => {
            GameCtrl.GetInstance().OpenToastUI(error);
        });
    }

    public void OnClickRestartBtn()
    {
        // Under isApprove, restart posts directly and closes the open dialogs; otherwise the
        // restart dialog takes over.
        if(GameMain.GetInstance().isApprove) {//审核状态都购买
            JSONObject jo = new JSONObject();
            RequestUtils.Request("game/stage/base/restart", jo,
            (JSONObject res) => {
                //重来
                GameMain.GetInstance().RestartGame();
                GameCtrl.GetInstance().CloseAllSomeUI();
            }, (int code, string msg) => {
                //服务器更新导致的
                GameCtrl.GetInstance().OpenToastUI(msg);
            });
            return;
        }
        //重来
        GameCtrl.GetInstance().OpenRestartUI();
    }
    /* ---------------按钮事件回调结束-------------------------- */
}
