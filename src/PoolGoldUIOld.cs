/*
 * Pool popup with a today and a yesterday layout, filled from a UIParams the caller builds, with
 * no server request. Init stores the params, sets six texts to todayPoolGold, then switches on
 * UI_MODE to rewrite them for the chosen day. The close button routes to GameCtrl and the reward
 * button's listener does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoolGoldUIOld : MonoBehaviour
{
    public Text titleText;
    public Text poolGoldText;
    public Text rmbText;
    public Text infoText;
    public Text btnRewardText;
    public Text btnInfoText;
    public Text bottomInfoText;

    public Image btnPlayerImage;

    private UIParams uiParams;

    public Button closeBtn;
    public Button rewardBtn;

    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().ClosePoolGoldUI();
        });

        rewardBtn.onClick.AddListener(() =>
        {

        });
    }

    /// <summary>
    /// All six texts start as todayPoolGold; the mode's texts then replace them.
    /// </summary>
    public void Init(UIParams m_uiParams)
    {
        uiParams = m_uiParams;

        titleText.text = uiParams.todayPoolGold.ToString();
        poolGoldText.text = uiParams.todayPoolGold.ToString();
        rmbText.text = uiParams.todayPoolGold.ToString();
        infoText.text = uiParams.todayPoolGold.ToString();
        btnRewardText.text = uiParams.todayPoolGold.ToString();
        btnInfoText.text = uiParams.todayPoolGold.ToString();

        switch (uiParams.UI_MODE)
        {
            case UIMode.today:
                InitTodayUI();
                break;
            case UIMode.yesterday:
                InitYesterdayUI();
                break;
            default:
                break;
        }
    }

    private void InitTodayUI()
    {
        titleText.text = "今日存钱";
        poolGoldText.text = uiParams.todayPoolGold.ToString() + "/" + uiParams.maxPoolGold;
        // Converts coins to a money figure at 10000 per unit with two decimals; e.g. 12345 coins
        // shows ≈1.23元.
        rmbText.text = "≈" + (uiParams.todayPoolGold / 10000f).ToString("f2") + "元";
        infoText.text = "每<color=#D9170C>消除合成</color>1个球，都会有一笔<color=#D9170C>金币存入</color>存钱罐，记得明天来领取哦！";
        // The button texts show addMaxPoolGold and the remaining addMaxPoolGoldTimes.
        btnRewardText.text = "增加" + uiParams.addMaxPoolGold + "金币限额";
        btnInfoText.text = "今日剩余" + uiParams.addMaxPoolGoldTimes + "次";

        // Today mode turns the video icon and bottom note on, undoing what InitYesterdayUI hides
        // when the mode changes.
        btnPlayerImage.gameObject.SetActive(true);
        bottomInfoText.gameObject.SetActive(true);
        bottomInfoText.text = "今日存钱明日领取，领取无需观看广告";
    }

    private void InitYesterdayUI()
    {
        titleText.text = "昨日存钱";
        poolGoldText.text = uiParams.yesterdayPoolGold.ToString() + "/" + uiParams.maxPoolGold;
        rmbText.text = "≈" + (uiParams.yesterdayPoolGold / 10000f).ToString("f2") + "元";
        infoText.text = "每<color=#D9170C>消除合成</color>1个球，都会有一笔<color=#D9170C>金币存入</color>存钱罐，记得明天来领取哦！";
        btnRewardText.text = "免费领取";
        btnInfoText.text = "无需广告观看";

        // Yesterday mode hides the icon and bottom note, so only InitTodayUI brings them back.
        btnPlayerImage.gameObject.SetActive(false);
        bottomInfoText.gameObject.SetActive(false);
    }

    public class UIParams
    {
        public int todayPoolGold = 0;
        public int yesterdayPoolGold = 0;
        public int maxPoolGold = 0;
        public int addMaxPoolGold = 0;
        public int addMaxPoolGoldTimes = 0;
        public int rewardNum = 0;

        /// <summary>
        /// Defaults to today, so a caller that never sets the mode gets the today layout.
        /// </summary>
        public UIMode UI_MODE = UIMode.today;
    }

    public enum UIMode
    {
        today,
        yesterday
    }
}
