/*
 * Runs the timed challenge as a singleton set in Awake. SendRunTimeModeGame fetches the race
 * settings, and RunTimeModeGame switches the game to time mode and opens the ready dialog.
 * StartGame must come after that because it uses the gameMain and gameParams stored there.
 * StartGame runs the countdown, and GameOver sends the score signed with the start key, then opens
 * the score statistics dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeModeGame : MonoBehaviour
{

    private static TimeModeGame instance;

    private int timeModeScore;

    /// <summary>
    /// Set only by the TimeModeScore setter, together with timeModeScore, and read for the finish
    /// signature.
    /// </summary>
    private int tempTimeModeScore;

    private GameMain gameMain;

    private Params gameParams;

    public static TimeModeGame GetInstance()
    {
        return instance;
    }

    public int TimeModeScore {
        get {
            return timeModeScore;
        }
        // Each write also updates the time mode menu label, so GameMain's timeModeMenu must exist
        // first.
        set {
            timeModeScore = value;
            tempTimeModeScore = value;
            GameMain.GetInstance().timeModeMenu.scoreText.text = timeModeScore + "分";
        }
    }

    public int GetTempTimeModeScore()
    {
        return tempTimeModeScore;
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }


    /// <summary>
    /// A rainbow clear scores a flat rainbowBase; other clears score by chain length through
    /// GetScore.
    /// </summary>
    public void SettlementTimeModeScore(int _continueMNum, bool isRainbow = false)
    {
        if(isRainbow) {
            AddTimeModeScore(GetRainbowScore());
        } else {
            AddTimeModeScore(GetScore(_continueMNum));
        }

    }

    //消炸弹增加的分数
    public void AddBombTimeModeScore(int count)
    {
        // Each ball the bomb cleared scores bombBase, e.g. 3 balls with bombBase 50 add 150.
        AddTimeModeScore(count * gameParams.bombBase);
    }

    void AddTimeModeScore(int _timeModeScore)
    {
        TimeModeScore += _timeModeScore;
    }

    public void SendRunTimeModeGame(System.Action onComplete = null)
    {
        JSONObject jo = new JSONObject();
        RequestUtils.Request("game/race/info", jo,
            (JSONObject res) => {
                // Server values go into a fresh Params. onComplete runs after RunTimeModeGame; on
                // failure neither runs and only a toast appears.
                Params p = new Params();
                p.duration = res["duration"].ToFloat();
                p.minBallLevel = res["min_ball"].ToInt();
                p.weights = res["weights"].ToString();
                p.price = res["cost_gold"].ToInt();
                p.baseScore = res["base_score"].ToInt();
                p.baseRate = res["base_rate"].ToInt();
                p.bombBase = res["bomb_base"].ToInt();
                p.rainbowBase = res["rainbow_base"].ToInt();
                GetInstance().RunTimeModeGame(p);
                if(onComplete != null) {
                    onComplete();
                }
            }, (int code, string msg) => {
                //服务器更新导致的
                GameCtrl.GetInstance().OpenToastUI("数据更新，请尝试重启游戏。 code " + code + " msg " + msg);
            });
    }

    private void RunTimeModeGame(Params _p)
    {
        gameParams = _p;
        DataManager.SetTimeBallLevelWerght(gameParams.weights);
        GameMain.GetInstance().GAME_STATE = GameMain.GameState.READY;
        SentManager.GetInstance().StopSendHeart();
        // From here on, other code sees time mode; for example, buy requests send pos time_race
        // and hide the ad route.
        Constant.GAME_RUN_MODE_STATE = Constant.GameRunMode.time;
        gameMain = GameMain.GetInstance();
        GameCtrl.GetInstance().CloseAllSomeUI();
        gameMain.menuObj.gameObject.SetActive(false);
        gameMain.timeModeMenu.gameObject.SetActive(true);
        gameMain.timeModeMenu.titleText.text = "计时挑战";
        gameMain.timeModeMenu.scoreText.text = "0分";
        gameMain.timeModeMenu.timeText.text = gameParams.duration + "秒";
        TimeModeScore = 0;

        // Stage holds the starting ball level in this mode, and the map starts with 20 balls.
        gameMain.Stage = gameParams.minBallLevel;//从最小球开始
        gameMain.BallHasNum = 20;
        gameMain.InitTimeMapFirst(gameParams.minBallLevel);
        ReadyUI.UIParams readyUIParams = new ReadyUI.UIParams();
        readyUIParams.infos = GetScoreInfo();
        readyUIParams.coin = gameParams.price;
        GameCtrl.GetInstance().OpenReadyUI(readyUIParams);
    }

    string[] GetScoreInfo()
    {
        // Six entries for the ready dialog: indexes 0 to 4 hold the scores for chains of 1 to 5,
        // and index 5 holds bombBase followed by *N.
        string[] infos = new string[6];
        infos[5] = gameParams.bombBase + "*N";
        for(int i = 0; i < 5; i++) {
            infos[i] = GetScore(i+1).ToString();
        }
        return infos;
    }

    public void StartGame(string key)
    {
        if(gameMain.GAME_STATE == GameMain.GameState.START) {
            return;//避免中途二次点击
        }

        gameMain.GAME_STATE = GameMain.GameState.START;
        gameParams.key = key;
        TimeModeScore = 0;
        gameMain.CreateReadyBall(gameMain.GetBallLevel(gameParams.minBallLevel));
        LeanTween.cancel(gameObject);
        // Counts from duration+1 down to 0 over duration seconds and shows the floored value,
        // switching to the colored form at 10 or below. For example, with duration 60 the label
        // starts at 61. Only a final value of exactly 0 calls GameOver.
        LeanTween.value(gameObject, f => {
            int v = Mathf.FloorToInt(f);
            if(v <= 10) {
                gameMain.timeModeMenu.timeText.text = "<color=#f04242>" + v + "秒</color>";
            } else {
                gameMain.timeModeMenu.timeText.text = v + "秒";
            }
            if(f == 0) {
                GameOver();
            }
        }, gameParams.duration + 1, 0, gameParams.duration);
    }

    public void CheckOver()
    {
        // Ends early only when no balls remain; cancelling the countdown stops it from reaching
        // its own GameOver call.
        if(gameMain == null || gameMain.BallHasNum > 0 || gameMain.GAME_STATE == GameMain.GameState.FAIL) {
            return;
        }
        LeanTween.cancel(gameObject);
        GameOver();
    }

    public void GameOver()
    {
        // FAIL doubles as the finished flag, so the countdown and CheckOver together send only one
        // finish request.
        if(gameMain.GAME_STATE == GameMain.GameState.FAIL) {
            return;
        }
        GameMain.GetInstance().GAME_STATE = GameMain.GameState.FAIL;

        LeanTween.delayedCall(0.5f, () => {
            EffectsManager.GetInstance().ShowTimeOut(() => {
                //结束游戏
                long endTs = Constant.GetServerTimeStamp();
                JSONObject jo = new JSONObject();
                jo.AddField("score", TimeModeScore);
                jo.AddField("end_ts", endTs.ToString());
                // The signature covers the start key, score, end timestamp and a fixed suffix
                // joined in that order, and the same score and end_ts are sent alongside it.
                jo.AddField("sign", Constant.UserMd5(gameParams.key + GetTempTimeModeScore() + endTs + "time_race_end"));
                RequestUtils.Request("game/race/finish", jo,
                    (JSONObject res) => {
                        ScoreStatisticsUI.UIParams uip = new ScoreStatisticsUI.UIParams();
                        uip.myTodayBestScore = res["my_today_best_score"].ToInt();
                        uip.score = res["score"].ToInt();
                        uip.rank = res["rank"].str;
                        uip.costGold = res["cost_gold"].ToInt();
                        GameCtrl.GetInstance().OpenScoreStatisticsUI(uip);
                    },
                    (int code, string msg) => {
                        //服务器更新导致的
                        GameCtrl.GetInstance().OpenToastUI("数据更新，请尝试重启游戏。 code " + code + " msg " + msg);
                    });
            });
        });
    }

    //彩虹独立分数
    public int GetRainbowScore()
    {
        return gameParams.rainbowBase;
    }

    //单次分数
    public int GetScore(int _continueMNum)
    {
        // Chains above 5 score as 5. The score is n times baseScore plus GetScore of every shorter
        // chain. With baseScore 10: GetScore(1)=10, GetScore(2)=20+10=30, and
        // GetScore(3)=30+30+10=70.
        if(_continueMNum > 5) _continueMNum = 5;
        int score = _continueMNum * gameParams.baseScore;
        for(int i = _continueMNum; i > 1; i--) {
            score += GetScore(i - 1);
        }
        return score;
    }

    public class Params
    {
        public float duration;
        public int baseScore = 10; //默认
        public int minBallLevel;
        public string weights;
        public string key;//本次游戏开始结束校验密钥
        public int baseRate; //本次游戏的分数倍数
        public int bombBase; //每消掉一个炸弹分数
        public int rainbowBase; //一次彩虹分数
        public int price;
    }
}
