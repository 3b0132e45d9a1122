/*
 * Handles a red-envelope panel opened from an OnlienREBtn. The reward button plays a rewarded
 * video, then posts the ad data and the button's Pos to the red-packet receive endpoint. A success
 * refreshes the main UI, opens the receive-complete panel for the returned gold and closes this
 * panel. A failure shows the server message, closes the panel and hides the button that opened it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedEnvelopeUI : MonoBehaviour
{
    public Button closeBtn;
    public Button rewardBtn;

    private OnlienREBtn oBtn;

    /// <summary>
    /// Only the button is kept, and it must be set before the reward button is clicked, since both
    /// requests read its Pos.
    /// </summary>
    public void Init(JSONObject jo, OnlienREBtn _oBtn)
    {
        oBtn = _oBtn;
    }

    void Start()
    {
        closeBtn.onClick.AddListener(() => 
        {
            GameCtrl.GetInstance().CloseRedEnvelopeUI();
        });
        rewardBtn.onClick.AddListener(() => 
        {
            OnClickRewardBtn();
        });
    }
    private void OnClickRewardBtn()
    {
        JSONObject jo = new JSONObject();
        jo.AddField("pos", oBtn.Pos);
        // A failed ad sends no request and leaves the panel open.
        SentManager.GetInstance().ADVideo(jo, (res) =>
        {
            SendReward(res);
        }, (error) => 
        {
        });
    }

    private void SendReward(JSONObject adData)
    {
        JSONObject jo = new JSONObject();
        // AddEcpmsData returns the object to use, so its result replaces jo before pos is added.
        jo = SentManager.AddEcpmsData(jo, adData);
        jo.AddField("pos", oBtn.Pos);
        RequestUtils.Request("game/redpacket/receive", jo, (res) => 
        {
            JSONObject joReward = new JSONObject();
            // The complete panel receives {reward:{coin:gold}, rate:1}.
            joReward.AddField("coin", res["gold"].ToInt());
            JSONObject config = new JSONObject();
            config.AddField("reward", joReward);
            config.AddField("rate", 1);
            GameMain.GetInstance().RewardRedEnvelopeRefreshMainUI(res["game_info"]);
            GameCtrl.GetInstance().OpenReceiveCompleteUI(config, () => 
            {
                // Runs when the complete panel closes and checks whether to show an interstitial
                // using the red-envelope delay and rate settings.
                SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.onlienred_reward_ad_delay, DataManager.InsterAdConfig.onlienred_reward_ad_rate, "onlienred_reward_ad");
            });
            GameCtrl.GetInstance().CloseRedEnvelopeUI();
        }, (code, msg) => 
        {
            GameCtrl.GetInstance().OpenToastUI(msg);
            GameCtrl.GetInstance().CloseRedEnvelopeUI();
            oBtn.Hide();
        });
    }
}
