using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a received reward ({"reward":{"coin"|"gold"|...: n}, "rate": n}); the OK button closes it
/// and then runs the caller's onComplete.
/// </summary>
public class ReceiveCompleteUI : MonoBehaviour
{
    public Text textReward;
    public Image imgRate;
    public Button btnOk;

    private Action _onComplete;

    void Start()
    {
        btnOk.onClick.AddListener(OnClickOk);
    }

    public void Init(JSONObject jo, Action onComplete)
    {
        _onComplete = onComplete;
        JSONObject reward = jo["reward"];
        string key = reward.keys.First(k => k != Constant.RewardKey.PaySign);
        textReward.text = "+" + reward[key].ToInt();
        // 倍率大于1才显示倍率图
        int rate = jo["rate"].ToInt();
        imgRate.gameObject.SetActive(rate > 1);
        if (rate > 1)
        {
            imgRate.sprite = GameCtrl.GetInstance().GetRateLSprite(rate);
            imgRate.SetNativeSize();
        }
    }

    private void OnClickOk()
    {
        Action onComplete = _onComplete;
        _onComplete = null;
        GameCtrl.GetInstance().CloseReceiveCompleteUI();
        onComplete?.Invoke();
    }
}
