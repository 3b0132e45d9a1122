/*
 * Drives the stage-clear panel. The free button, the close button and an optional ad button each
 * send a reward mode to the stage reward endpoint. A success closes the panel, refreshes the main
 * UI, shows any gold gained and advances to the next stage. Handlers are added in OnEnable and
 * removed in OnDisable, which also clears the params, so Init must run again for each showing
 * before the ad button is used. A streak of free claims is kept in PlayerPrefs, and once it
 * reaches CONTINUE_CLICK_FREE_BTN_NUM_MAX each further free claim first plays a full video.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SuccessUI : MonoBehaviour
{
    // Components.
    [SerializeField] public Text rewardCoinText;
    [SerializeField] public Text poolGoldText;

    [SerializeField] public Text continueMergeNumText;
    [SerializeField] public Text bestContinueMergeNumText;
    [SerializeField] public Text exactContinueMergeNumText;
    [SerializeField] public Text bestExactContinueMergeNumText;
    [SerializeField] public Text pinNumText;
    [SerializeField] public Text bestPinNumText;
    [SerializeField] public Text orderMergeNumText;
    [SerializeField] public Text bestOrderMergeNumText;
    [SerializeField] public Text goldNumText;

    [SerializeField] public Text fullADVideoTimeText;
    [SerializeField] public Text aDVideoTimeText;
    [SerializeField] public Text fullADRewardTimesText;
    [SerializeField] public Text aDRewardTimesText;
    [SerializeField] public Image fullAdRateImage;
    [SerializeField] public Image rewardAdRateImage;

    [SerializeField] public GameObject content;
    [SerializeField] public Button freeRewardBtn;
    [SerializeField] public Button aDRewardBtn;
    [SerializeField] public Button closeBtn;

    // Vars.
    private Action _enableHandler;
    private UIParams _uiParams;
            
    /// <summary>
    /// The property reloads this from PlayerPrefs on every read, so the streak survives restarts
    /// and is shared by every instance.
    /// </summary>
    private int continueClickFreeBtnNum=0;
    /// <summary>
    /// The number of free claims allowed in a row before a full video is required; at 2, the third
    /// consecutive free claim triggers the ad.
    /// </summary>
    public int CONTINUE_CLICK_FREE_BTN_NUM_MAX = 2;
    public int ContinueClickFreeBtnNum
    {
        get
        {
            // The field's current value is used only as the fallback when the key is absent.
            this.continueClickFreeBtnNum = PlayerPrefs.GetInt("continueClickFreeBtnNum", this.continueClickFreeBtnNum);
            return this.continueClickFreeBtnNum;
        }
        set
        {
            PlayerPrefs.SetInt("continueClickFreeBtnNum", value);
            this.continueClickFreeBtnNum = value;
            Debug.Log("----------------------------------continueClickFreeBtnNum  " + this.continueClickFreeBtnNum);
        }
    }

    /// <summary>
    /// The numeric RewardMode of the last successful claim, also persisted; -1 means none has been
    /// recorded.
    /// </summary>
    private int lastClickBtnMode = -1;
    
        public int LastClickBtnMode
    {
        get
        {
            this.lastClickBtnMode = PlayerPrefs.GetInt("lastClickBtnMode", this.lastClickBtnMode);
            return this.lastClickBtnMode;
        }
        set
        {
            PlayerPrefs.SetInt("lastClickBtnMode", value);
            this.lastClickBtnMode = value;
        }
    }

    // Init.
    public void Init(UIParams m_uiParams)
    {
        _uiParams = m_uiParams;

        if (GameMain.GetInstance().isApprove) {
            // Approve builds show the gold as x followed by the amount, for example x100; other
            // builds wrap the amount in a longer label.
            goldNumText.text = "x"+_uiParams.gold.ToString(); 
        } else {
            goldNumText.text = "普通领取" + _uiParams.gold.ToString() + "金币";
        }
    }

    // Events.
    private void OnEnable()
    {
        Debug.Log("---------------SuccessUI---OnEnable");
        _enableHandler?.Invoke();

        // These are paired with RemoveAllListeners in OnDisable, so showing and hiding repeatedly
        // does not stack handlers.
        closeBtn.onClick.AddListener(OnClickCloseBtn);
        freeRewardBtn.onClick.AddListener(OnClickRewardBtn);
        // The ad button is optional, so both adding and removing its handler check for it.
        if(aDRewardBtn!=null)
        {
            aDRewardBtn.onClick.AddListener(OnClickFullADRewardBtn);
        }
    }


    private void OnDisable()
    {
        Debug.Log("----------------SuccessUI--OnDisable");
        CancelInvoke();
        _uiParams = null;
        _enableHandler = null;

        closeBtn.onClick.RemoveAllListeners();
        freeRewardBtn.onClick.RemoveAllListeners();
        if(aDRewardBtn!=null)
            aDRewardBtn.onClick.RemoveAllListeners();
    }

    private void OnClickCloseBtn()
    {
        // Closing still claims, with mode close, which on success also resets the free streak to
        // 0.
        Reward(RewardMode.close);
    }


    private void OnClickNextLevelBtn()
    {
        GameMain.GetInstance().NextStage();
        GameCtrl.GetInstance().CloseSuccessUI();
    }
    public void OnClickRewardBtn()
    {

        Debug.Log("----------------OnClickRewardBtn");
            Debug.Log("----------------CONTINUE_CLICK_FREE_BTN_NUM_MAX   " + CONTINUE_CLICK_FREE_BTN_NUM_MAX);
        // With a maximum of 2 and a streak of 2, the click plays a full video and claims free only
        // when the video finishes; a failed ad claims nothing.
        if (ContinueClickFreeBtnNum >= CONTINUE_CLICK_FREE_BTN_NUM_MAX)
        {
            Debug.Log("----------------------------------ContinueClickFreeBtnNum >= CONTINUE_CLICK_FREE_BTN_NUM_MAX ");
            SentManager.GetInstance().ShowFullVideoAd(new JSONObject(), () =>
            {
                Reward(RewardMode.free);
            }, (error) =>
            {
            });
            return;
        }
        Reward(RewardMode.free);
    }

    private void OnClickFullADRewardBtn()
    {
        Debug.Log("----------------OnClickFullADRewardBtn");
        // ad_count comes from Init; at 0 or below the player is told the daily views are used up
        // and no ad plays.
        if(_uiParams.ad_count <= 0)
        {
            GameCtrl.GetInstance().OpenToastUI("观看视频次数已用完，请明日再试\n     （点击下方普通领取）");
            return;
        }
        SentManager.GetInstance().ADVideo(new JSONObject(), (res) =>
        {
            // The ad result is passed on so its eCPM data goes with the claim.
            Reward(RewardMode.fullAD, res);
        }, error =>
        {
        });
    }

    /// <summary>
    /// The numeric values are what go into the request's mode field.
    /// </summary>
    enum RewardMode
    {
        free = 0,
        fullAD = 1,
        rewardAD = 2,
        close = 3,
    }

    private void Reward(RewardMode mode, JSONObject adData = null)
    {
        JSONObject jo = new JSONObject();
        if(adData!=null)
        {
            jo = SentManager.AddEcpmsData(jo, adData);
        }
        // GetHashCode of an int-based enum is its numeric value, so free sends 0 and close sends
        // 3.
        jo.AddField("mode", mode.GetHashCode());

        RequestUtils.Request("game/stage/base/reward", jo, (res) =>
        {
            Debug.Log("----------------Reward res " + res.ToString());
            // Approve builds close the simple success panel; OnClickNextLevelBtn below then also
            // calls CloseSuccessUI.
            if (GameMain.GetInstance().isApprove) {
                GameCtrl.GetInstance().CloseSimpleSuccessUI();
            } else
                GameCtrl.GetInstance().CloseSuccessUI();
            GameMain.GetInstance().RefreshMainUI(res["game"]);
            JSONObject joComplete = new JSONObject();
            JSONObject joReward = new JSONObject();
            int gold = res["gold"].ToInt();
            // Zero gold skips the complete panel and its interstitial check.
            if (gold > 0) {
                joReward.AddField("coin", gold);
                joComplete.AddField("reward", joReward);
                joComplete.AddField("rate", 1);
                GameCtrl.GetInstance().OpenReceiveCompleteUI(joComplete, () =>
                {
                    SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.success_reward_ad_delay, DataManager.InsterAdConfig.success_reward_ad_rate, "success_reward_ad");
                });
            }
            // Runs whether or not gold was shown, moving to the next stage and closing the panel.
            OnClickNextLevelBtn();

            // A free claim right after a free claim adds 1, a free claim after any other mode (or
            // none, -1) starts at 1, and any other mode resets the streak to 0; for example free,
            // free, free gives 1, 2, 3, and a close then gives 0.
            if (LastClickBtnMode == mode.GetHashCode() && mode == RewardMode.free)
            {
                ContinueClickFreeBtnNum += 1;
            }
            else if (LastClickBtnMode != mode.GetHashCode() && mode == RewardMode.free)
            {
                ContinueClickFreeBtnNum = 1;
            }
            else
                ContinueClickFreeBtnNum = 0;
            // Recorded after the streak update, so the comparison above uses the previous mode.
            LastClickBtnMode = mode.GetHashCode();
        }
        , (code, error) =>
        {
            // On failure the panel stays open and the streak and last mode are unchanged.
            GameCtrl.GetInstance().OpenToastUI("领取失败");
        });
    }

    public class UIParams
    {
        /// <summary>
        /// gold feeds the amount label, and ad_count gates the ad button.
        /// </summary>
        public int gold;
        public string pos;
        public int ad_count;
        public GameSettlementData data;
    }
}
