/*
 * Shows the pool-gold popup and drives its single action button through one of three modes chosen
 * from server data. LoadUIData or RefreshUI hands a server JSON object to Init, which builds a
 * fresh UIParams, picks the mode and styles the button, title and count text for it.
 * OnClickRewardBtn later reads that stored uiParams to choose between claiming the pool and
 * raising its limit through a rewarded video. Both actions feed the server's reply back into
 * RefreshUI and copy pool values onto GameMain. Init must have run before a click, because
 * uiParams starts null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PoolGoldUI : MonoBehaviour
{
    public Text poolGoldText;
    public Text btnInfoText;

    public Button closeBtn;
    public Button rewardBtn;

    public Image btnBgImage;
    public Image btnPlayerImage;
    public Image btnTextImage;
    public Image poolGoldTitleImage;

    public Sprite rewardBtnS;
    public Sprite addLimitBtnS;
    public Sprite maxLimitBtnS;

    public Sprite btnBgHS;
    public Sprite btnBgLS;

    public Sprite todayPoolGoldTitleS;
    public Sprite yesterdayPoolGoldTitleS;

    /// <summary>
    /// Set only by Init; the click handler and the add-limit toast both read this last snapshot.
    /// </summary>
    private UIParams uiParams;

    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().ClosePoolGoldUI();
        });

        rewardBtn.onClick.AddListener(() =>
        {
            OnClickRewardBtn();
        });
    }

    public void OnClickRewardBtn()
    {
        Debug.Log("---------------------OnClickRewardBtn  ");
        // In maxLimit mode the button is made non-interactable, so the default branch is the only
        // path left and it does nothing.
        switch (uiParams.UI_MODE)
        {
            case UIMode.reward:
                SendReward();
                break;
            case UIMode.addLimit:
                SendAddLimit();
                break;
            default:
                break;
        }
    }

    private void SendReward()
    {
        // A failure shows the server's message; the popup stays open and nothing is refreshed.
        RequestUtils.Request("game/poolgold/receive", new JSONObject(), (res) =>
        {
            GameMain.GetInstance().HidePoolGoldBtnRedDot();

            // The popup is closed before its values are refreshed below; the receive-complete
            // popup opened last shows the claimed coins.
            GameCtrl.GetInstance().ClosePoolGoldUI();

            // Builds {reward:{coin:gold}, rate:1}; e.g. a reply with gold 300 gives reward.coin
            // 300 at rate 1.
            JSONObject rewardData = new JSONObject();
            rewardData.AddField("coin", res["gold"].ToInt());

            JSONObject rewardInfo = new JSONObject();
            rewardInfo.AddField("reward", rewardData);
            rewardInfo.AddField("rate", 1);


            // This reply nests the new pool state under pool_gold_info: its pool_gold becomes
            // YesterdayPoolGold and its gold becomes the player's CoinNum.
            GameMain.GetInstance().DayMaxPoolGold = res["pool_gold_info"]["pool_gold_max"].ToInt();
            GameMain.GetInstance().YesterdayPoolGold = res["pool_gold_info"]["pool_gold"].ToInt();
            GameMain.GetInstance().TodayPoolGold = res["pool_gold_info"]["today_pool_gold"].ToInt();
            GameMain.GetInstance().CoinNum = res["pool_gold_info"]["gold"].ToInt();
            RefreshUI(res["pool_gold_info"]);

            GameCtrl.GetInstance().OpenReceiveCompleteUI(rewardInfo);
        }, (code, msg) =>
        {
            GameCtrl.GetInstance().OpenToastUI(msg);
        });
    }

    private void SendAddLimit()
    {
        // Plays a rewarded video first; only its success callback sends the scale request, with
        // the ad data merged into the arguments by AddEcpmsData, and the error callback is empty.
        var adParams = new JSONObject();
        SentManager.GetInstance().ADVideo(adParams, (adData) =>
        {
            JSONObject args=new JSONObject();
            args= SentManager.AddEcpmsData(args,adData);

            RequestUtils.Request("game/poolgold/scale", args, (res) =>
            {
                Debug.Log("--------------------res " + res);

                GameMain.GetInstance().HidePoolGoldBtnRedDot();
                // The gain is the new pool_gold_max minus the maxPoolGold captured at the last
                // Init, read before RefreshUI replaces uiParams; e.g. 5000 rising to 8000 shows
                // +3000. Refreshing first would make the difference 0.
                GameCtrl.GetInstance().OpenToastUI("存钱容量+" + (res["pool_gold_max"].ToInt() - uiParams.maxPoolGold)
                    , "恭喜获得");

                GameMain.GetInstance().DayMaxPoolGold = res["pool_gold_max"].ToInt();
                GameMain.GetInstance().YesterdayPoolGold = res["pool_gold"].ToInt();

                // Unlike the reward reply this one is flat, so it goes straight to RefreshUI;
                // TodayPoolGold and CoinNum on GameMain are left unchanged.
                RefreshUI(res);
            }, (code, msg) =>
            {
                GameCtrl.GetInstance().OpenToastUI(msg);
            });
        }, (error) =>
        {
            //异常情况：比如视频拉取过程中中断等
        });
    }

    /// <summary>
    /// Same as Init; the action handlers call it to apply server replies.
    /// </summary>
    public UIMode RefreshUI(JSONObject data)
    {
        return Init(data);
    }

    /// <summary>
    /// Mode priority: any unclaimed pool_gold gives reward, else a positive scale_count gives
    /// addLimit, else maxLimit. E.g. pool_gold 0 with scale_count 2 gives addLimit; pool_gold 50
    /// gives reward whatever scale_count is. The chosen mode is also returned to the caller.
    /// </summary>
    public UIMode Init(JSONObject res)
    {
        UIParams m_uiParams = new UIParams();
        m_uiParams.addMaxPoolGoldTimes = res["scale_count"].ToInt();
        m_uiParams.maxPoolGold = res["pool_gold_max"].ToInt();
        m_uiParams.poolGold = res["pool_gold"].ToInt();
        m_uiParams.todayPoolGold = res["today_pool_gold"].ToInt();
        if (m_uiParams.poolGold > 0)
        {
            m_uiParams.UI_MODE = UIMode.reward;
        }
        else if (m_uiParams.addMaxPoolGoldTimes > 0)
        {
            m_uiParams.UI_MODE = UIMode.addLimit;
        }
        else
        {
            m_uiParams.UI_MODE = UIMode.maxLimit;
        }

        // Assigned before the Init*UI methods run, because they read uiParams.
        uiParams = m_uiParams;

        switch (uiParams.UI_MODE)
        {
            case UIMode.reward:
                InitRewardUI();
                break;
            case UIMode.addLimit:
                InitAddLimitUI();
                break;
            case UIMode.maxLimit:
                InitMaxLimitUI();
                break;
            default:
                break;
        }

        return m_uiParams.UI_MODE;
    }

    /// <summary>
    /// Runs Init before onComplete, so the callback sees the popup already styled; on failure it
    /// shows the server message and closes the popup, and onComplete is not called.
    /// </summary>
    public void LoadUIData(Action<JSONObject> onComplete = null)
    {
        RequestUtils.Request("game/poolgold/info", new JSONObject(), (res) =>
        {
            Init(res);

            if (onComplete != null)
            {
                onComplete(res);
            }
        }, (code, msg) =>
        {
            GameCtrl.GetInstance().OpenToastUI(msg);
            GameCtrl.GetInstance().ClosePoolGoldUI();
        });
    }

    public enum UIMode
    {
        reward,
        addLimit,
        maxLimit
    }

    /// <summary>
    /// Reward mode hides the video icon, uses the highlighted background and shows yesterday's pool
    /// against the max.
    /// </summary>
    private void InitRewardUI()
    {
        rewardBtn.interactable = true;

        btnPlayerImage.gameObject.SetActive(false);
        btnBgImage.sprite = btnBgHS;
        btnBgImage.SetNativeSize();

        btnTextImage.sprite = rewardBtnS;
        btnTextImage.SetNativeSize();

        btnInfoText.gameObject.SetActive(true);
        btnInfoText.text ="无需观看广告";

        poolGoldTitleImage.sprite = yesterdayPoolGoldTitleS;
        poolGoldTitleImage.SetNativeSize();
        poolGoldText.text = uiParams.poolGold + "/" + uiParams.maxPoolGold;
    }

    /// <summary>
    /// Add-limit mode shows the video icon, today's pool against the max, and the remaining scale
    /// count in the info text.
    /// </summary>
    private void InitAddLimitUI()
    {
        rewardBtn.interactable = true;

        btnPlayerImage.gameObject.SetActive(true);
        btnBgImage.sprite = btnBgHS;
        btnBgImage.SetNativeSize();

        btnTextImage.sprite = addLimitBtnS;
        btnTextImage.SetNativeSize();

        btnInfoText.gameObject.SetActive(true);
        btnInfoText.text = "今日剩余次数：" + uiParams.addMaxPoolGoldTimes;

        poolGoldTitleImage.sprite = todayPoolGoldTitleS;
        poolGoldTitleImage.SetNativeSize();
        poolGoldText.text = uiParams.todayPoolGold + "/" + uiParams.maxPoolGold;
    }

    /// <summary>
    /// The final mode disables the button, uses the other background, hides the info text and
    /// clears the red dot on GameMain's pool button.
    /// </summary>
    private void InitMaxLimitUI()
    {
        rewardBtn.interactable = false;

        btnPlayerImage.gameObject.SetActive(false);
        btnBgImage.sprite = btnBgLS;
        btnBgImage.SetNativeSize();

        btnTextImage.sprite = maxLimitBtnS;
        btnTextImage.SetNativeSize();

        btnInfoText.gameObject.SetActive(false);
        
        poolGoldTitleImage.sprite = todayPoolGoldTitleS;
        poolGoldTitleImage.SetNativeSize();
        poolGoldText.text = uiParams.todayPoolGold + "/" + uiParams.maxPoolGold;

        GameMain.GetInstance().HidePoolGoldBtnRedDot();
    }

    /// <summary>
    /// The zero and maxLimit defaults are overwritten field by field in Init.
    /// </summary>
    public class UIParams
    {
        public int poolGold = 0;
        public int todayPoolGold = 0;
        public int maxPoolGold = 0;
        public int addMaxPoolGoldTimes = 0;
        public UIMode UI_MODE = UIMode.maxLimit;
    }
}
