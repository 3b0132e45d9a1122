/*
 * Stage-clear panel with a free button plus full-video and rewarded-ad buttons, each posting its
 * RewardMode to the stage reward endpoint. Init fills the gold, ad timing texts, remaining-count
 * labels and rate sprites. It then hides each ad button and its count label when that count is 0,
 * and forces a vertical layout refresh. A successful claim closes the panel, refreshes the main
 * UI, toasts the gold gained and advances to the next stage, while a failure only shows a toast.
 * Handlers are added on enable and removed on disable.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SuccessUIOld : MonoBehaviour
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
    [SerializeField] public Button fullADRewardBtn;
    [SerializeField] public Button aDRewardBtn;
    [SerializeField] public Button nextLevelBtn;

    // Vars.
    private Action _enableHandler;
    private UIParams _uiParams;


    // Init.
    public void Init(UIParams m_uiParams)
    {
        _uiParams = m_uiParams;

        goldNumText.text = _uiParams.gold.ToString();

        fullADVideoTimeText.text = _uiParams.full_video_time_str;
        aDVideoTimeText.text = _uiParams.reward_video_time_str;

        // {n} is replaced by the remaining count, so a full_ad_count of 3 puts 3 inside the inner
        // colour tag.
        fullADRewardTimesText.text = "<color=#ABE2FC>今日剩余次数：<color=#FFEC75>{n}次</color></color>".Replace("{n}", _uiParams.full_ad_count.ToString());
        aDRewardTimesText.text = "<color=#ABE2FC>今日剩余次数：<color=#FFEC75>{n}次</color></color>".Replace("{n}", _uiParams.reward_ad_count.ToString());

        // Each rate picks its sprite from GameCtrl, and the image is resized to that sprite.
        fullAdRateImage.sprite = GameCtrl.GetInstance().GetRateHSprite(_uiParams.full_ad_rate);
        fullAdRateImage.SetNativeSize();
        rewardAdRateImage.sprite = GameCtrl.GetInstance().GetRateHSprite(_uiParams.reward_ad_rate);
        rewardAdRateImage.SetNativeSize();

        // A count of 0 or less hides both the count label and its button.
        fullADRewardTimesText.gameObject.SetActive(_uiParams.full_ad_count > 0);
        aDRewardTimesText.gameObject.SetActive(_uiParams.reward_ad_count > 0);
        fullADRewardBtn.gameObject.SetActive(_uiParams.full_ad_count > 0);
        aDRewardBtn.gameObject.SetActive(_uiParams.reward_ad_count > 0);

        // Rebuilt after the visibility changes, so the content fits the buttons still shown in
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
        content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
    }

    // Events.
    private void OnEnable()
    {
        Debug.Log("---------------SuccessUI---OnEnable");
        _enableHandler?.Invoke();

        nextLevelBtn.onClick.AddListener(OnClickNextLevelBtn);
        freeRewardBtn.onClick.AddListener(OnClickRewardBtn);
        fullADRewardBtn.onClick.AddListener(OnClickFullADRewardBtn);
        aDRewardBtn.onClick.AddListener(OnClickInsterAdRewardBtn);
    }

    private void OnDisable()
    {
        Debug.Log("----------------SuccessUI--OnDisable");
        CancelInvoke();
        // Params are dropped on hide, so Init must run again for each showing.
        _uiParams = null;
        _enableHandler = null;

        nextLevelBtn.onClick.RemoveAllListeners();
        freeRewardBtn.onClick.RemoveAllListeners();
        fullADRewardBtn.onClick.RemoveAllListeners();
        aDRewardBtn.onClick.RemoveAllListeners();
    }


    private void OnClickNextLevelBtn()
    {
        GameMain.GetInstance().NextStage();
        GameCtrl.GetInstance().CloseSuccessUI();
    }
    private void OnClickRewardBtn()
    {
        Debug.Log("----------------OnClickRewardBtn");
        Reward(RewardMode.free);
    }

    private void OnClickFullADRewardBtn()
    {
        Debug.Log("----------------OnClickFullADRewardBtn");
        // No ad is played here; only the mode is sent, whereas SuccessUI plays the video before
        // claiming.
        Reward(RewardMode.fullAD);
    }

    private void OnClickInsterAdRewardBtn()
    {
        Debug.Log("----------------OnClickInsterAdRewardBtn");
        Reward(RewardMode.rewardAD);
    }

    enum RewardMode
    {
        free = 0,
        fullAD = 1,
        rewardAD = 2,
    }

    private void Reward(RewardMode mode)
    {
        JSONObject jo = new JSONObject();
        // GetHashCode yields the enum's number: free 0, fullAD 1, rewardAD 2.
        jo.AddField("mode", mode.GetHashCode());

        RequestUtils.Request("game/stage/base/reward", jo, (res) =>
        {
            Debug.Log("----------------Reward res " + res.ToString());
            GameCtrl.GetInstance().CloseSuccessUI();
            GameMain.GetInstance().RefreshMainUI(res["game"]);
            // The gold appears in a toast rather than in a complete panel.
            GameCtrl.GetInstance().OpenToastUI("获得金币：" + res["gold"].ToInt());
            // Advances the stage and calls CloseSuccessUI again.
            OnClickNextLevelBtn();
        }
        , (code, error) =>
        {
            GameCtrl.GetInstance().OpenToastUI("领取失败");
        });
    }

    public class UIParams
    {
        public int gold;
        public string pos;
        public int full_ad_rate;
        public int full_ad_count;
        public int reward_ad_rate;
        public int reward_ad_count;
        public string full_video_time_str;
        public string reward_video_time_str;
        public string ad;
        public GameSettlementData data;
    }
}
