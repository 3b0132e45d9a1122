/*
 * Popup that writes today's pool, yesterday's pool and a reward count from a caller-built UIParams
 * into three text fields once Init is called. The close button closes the pool popup through
 * GameCtrl, and the reward button's listener does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoolGoldUIOOld : MonoBehaviour
{
    public Text todayPoolGoldText;
    public Text yesterdayPoolGoldText;
    public Text rewardNumText;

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

    public void Init(UIParams m_uiParams)
    {
        uiParams = m_uiParams;

        todayPoolGoldText.text = uiParams.todayPoolGold.ToString();
        yesterdayPoolGoldText.text = uiParams.yesterdayPoolGold.ToString();
        rewardNumText.text = uiParams.rewardNum.ToString();
    }

    public class UIParams
    {
        public int todayPoolGold = 0;
        public int yesterdayPoolGold = 0;
        public int rewardNum = 0;
    }
}
