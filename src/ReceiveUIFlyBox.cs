using System;
using UnityEngine;

/// <summary>
/// Drives the ReceiveUIHolder panel for the fly-box reward: the free button takes the plain reward,
/// the ad button plays a video first and takes the multiplied one. The caller does the claim.
/// </summary>
public class ReceiveUIFlyBox : MonoBehaviour
{
    private UIParams _uiParams;

    public void Init(UIParams uiParams)
    {
        _uiParams = uiParams;
        ReceiveUIHolder holder = GetComponent<ReceiveUIHolder>();
        holder.SetReceiveType(Constant.ReceiveType.Coin);
        holder.SetReceiveNum(uiParams.receiveNum.ToString());
        if (uiParams.adRate > 1)
        {
            holder.ShowMultiRate(uiParams.adRate);
        }
        else
        {
            holder.ShowSingleRate();
        }
        holder.ShowTimesText(uiParams.showTimes);
        holder.SetTimesText(StrConfig.BUY_TIMES_STR.Replace("{n}", uiParams.crtTimes.ToString()));
        holder.ShowReceiveFreeBtn(true);
        holder.ShowCloseBtn(true);
        holder.SetReceiveFreeListener(() => { uiParams.receiveListener?.Invoke(false); });
        holder.SetReceiveAdListener(OnClickReceiveAd);
    }

    private void OnClickReceiveAd()
    {
        UIParams p = _uiParams;
        JSONObject data = new JSONObject();
        data.AddField("pos", p.pos);
        data.AddField("ui_type", p.uiType);
        // 视频看完才按倍率领取
        SentManager.GetInstance().ADVideo(data, (JSONObject res) =>
        {
            p.receiveListener?.Invoke(true);
        });
    }

    public class UIParams
    {
        public int receiveNum;
        public bool showTimes;
        public int crtTimes;
        public int adRate;
        public string pos;
        public string uiType;
        public Action<bool> receiveListener;
    }
}
