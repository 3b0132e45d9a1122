/*
 * Shows the end-of-run summary for the timed mode. Init fills the labels from a UIParams, and the
 * buttons start another timed run, return to the normal game or close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreStatisticsUI : MonoBehaviour
{
    public Text topScoreText;
    public Text scoreText;
    public Text rankingText;
    public Text costGoldText;
    public Button restartBtn;
    public Button closeBtn;
    public Button backBtn;

    private int reviveTimes;
    private UIParams uIParams;

    public void Init(UIParams _params)
    {
        uIParams = _params;
        topScoreText.text = "今日最高得分：" + uIParams.myTodayBestScore + "分";
        scoreText.text = uIParams.score.ToString() + "分";
        rankingText.text = "当前排名：" + uIParams.rank;
        // costGold is shown with a leading minus, so 50 displays as "-50".
        costGoldText.text = "-" + uIParams.costGold;
    }

    void Start()
    {
        restartBtn.onClick.AddListener(OnClickRestartBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }
    
    public void OnClickRestartBtn()
    {
        // The close method is passed as a callback, so SentManager's timed-run call is left to
        // close this panel through it.
        TimeModeGame.GetInstance().SendRunTimeModeGame(GameCtrl.GetInstance().CloseScoreStatisticsUI);
    }

    private void OnClickBackBtn()
    {
        GameMain.BackNormalGame();
    }

    private void OnClickCloseBtn()
    {
        // The close button only closes the panel, unlike back, which leaves the timed mode.
        Debug.Log("--------------------------------------OnClickCloseBtn res ");
            GameCtrl.GetInstance().CloseScoreStatisticsUI();
    }

    public class UIParams
    {
        public int myTodayBestScore;
        public int score;
        /// <summary>
        /// rank is a string and appears as given after its label prefix.
        /// </summary>
        public string rank;
        public int costGold;
    }
}
