/*
 * Init reads the reward key, amount and rate from the server config and sets up the
 * ReceiveUIHolder on the same object. It registers two claim paths: free, or after an ad video.
 * Both paths end in Receive, which posts the config's pos and then closes the panel, reloads game
 * info and opens the complete panel with the rate used.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the ReceiveUIHolder panel for a reward set up by the server ("reward/ad" data: reward
/// {key: amount}, rate, pos). Free claims it through "reward"; the ad button plays a video and
/// claims it through "rewardad" at the rate.
/// </summary>
public class ReceiveUI : MonoBehaviour
{
    private JSONObject _conf;

    public void Init(JSONObject conf, string uiType)
    {
        _conf = conf;
        JSONObject reward = conf["reward"];
        // paysign 只是标记，不是奖励类型
        string key = reward.keys.First(k => k != Constant.RewardKey.PaySign);
        int rate = conf["rate"].ToInt();

        ReceiveUIHolder holder = GetComponent<ReceiveUIHolder>();
        // The key is matched to a ReceiveType name ignoring case. A key that is not a ReceiveType
        // name makes Enum.Parse throw.
        holder.SetReceiveType((Constant.ReceiveType)Enum.Parse(typeof(Constant.ReceiveType), key, true));
        holder.SetReceiveNum(reward[key].ToInt().ToString());
        // For example, a rate of 2 shows the multiplied view, while 1 or 0 shows the single view.
        if (rate > 1)
        {
            holder.ShowMultiRate(rate);
        }
        else
        {
            holder.ShowSingleRate();
        }
        holder.ShowTimesText(false);
        holder.ShowReceiveFreeBtn(true);
        holder.ShowCloseBtn(true);
        // A free claim posts to REWARD with no ad data, and the rate shown afterwards is 1.
        holder.SetReceiveFreeListener(() => { Receive(Constant.REWARD, null, 1); });
        holder.SetReceiveAdListener(() =>
        {
            JSONObject data = new JSONObject();
            data.AddField("pos", conf["pos"].str);
            data.AddField("ui_type", uiType);
            SentManager.GetInstance().ADVideo(data, (JSONObject adData) =>
            {
                // The ad path runs only when ADVideo calls back. Its data and the configured rate
                // go to REWARDAD.
                Receive(Constant.REWARDAD, adData, rate);
            });
        });
    }

    private void Receive(string url, JSONObject adData, int rate)
    {
        JSONObject jo = new JSONObject();
        if (adData != null)
        {
            // The ecpm fields are added from the ad data into the request, and the returned object
            // replaces jo.
            jo = SentManager.AddEcpmsData(jo, adData);
        }
        jo.AddField("pos", _conf["pos"].str);
        RequestUtils.Request(url, jo, (JSONObject res) =>
        {
            GameCtrl.GetInstance().CloseReceiveUI();
            GameMain.GetInstance().LoadGameInfoAndRefreshMainUI();
            JSONObject completeData = new JSONObject();
            // The complete panel gets the reward the server returned, not the one from the config,
            // together with the local rate.
            completeData.AddField("reward", res["reward"]);
            completeData.AddField("rate", rate);
            GameCtrl.GetInstance().OpenReceiveCompleteUI(completeData);
        }, (int code, string msg) =>
        {
            GameCtrl.GetInstance().OpenToastUI("领取失败：" + msg);
        });
    }
}
