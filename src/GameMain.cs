/*
 * Runs a Unity merge-ball game from scene startup to each stage's result. Awake wires scene
 * objects. Start then begins a load chain: bundle versions, the "data" bundle, client config, then
 * server game info. Play begins when both of the last two steps have reported to OnLoadComplet.
 * The player drags on the board to aim and releases to fire the ready ball. Touching balls merge
 * into a higher level, which adds score, coins and pool gold. A stage ends on a ball reaching the
 * target level (success) or on running out of balls (fail), and each outcome is posted to the
 * server before result UI opens. GAME_STATE gates input and every transition.
 */
using Jacovone.AssetBundleMagic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour: Awake stores the instance, so GetInstance returns null before the first
/// Awake and the most recently awoken GameMain after it.
/// </summary>
public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Order matters: IsGameWillEnd tests the numeric range READY_SUCCESS..FAIL, so inserting or
    /// reordering values changes which states block the menu buttons.
    /// </summary>
    public enum GameState
    {
        READY = 0,   // 正在加载中
        START,   // 游戏中
        MOVE_MAP,    // map 正在移动
        STOP,    // 游戏中断
        PAUSE,   // 暂停
        READY_SUCCESS,    // 成功前摇
        SEND_SUCCESS,   //发送成功消息
        SUCCESS,   // 通关
        SEND_FAIl,  //发送失败消息
        FAIL,     //失败
        GAMEOVER,    // 游戏结束
    }

	/// <summary>
	/// Set only in Awake and read by the static GetInstance that other classes and this class's own
	/// methods call.
	/// </summary>
	private static GameMain instance;
	/// <summary>
	/// Compared against each entry's "version" field in the bundle's gameConfig to choose the
	/// review flag.
	/// </summary>
	private string version = "1";
	public Camera mainCam;
	public Canvas desktopCanvas;
	public Canvas effectCanvas;
	public Canvas uICanvas;
	public Canvas uI2Canvas;
	public GameObject desktopGroup;
	public GameObject menuObj;
	public GameObject menuTopGameInfoObj;// topGameInfo
	public GameObject guideMask;
	public GameObject medalGroup;
	public TimeModeMenu timeModeMenu;
	public SentManager sentManager;
	public Desktop desktop;
	public Ball ballPrf;
	public Desktop timeModeDesktopPrf;
	public Desktop desktopPrf;
	/// <summary>
	/// Held on the launcher until OnClickDesktop moves it into ballGroup and nulls this field;
	/// CreateReadyBall replaces it.
	/// </summary>
	private Ball readyBall;// 准备发射的球
	[HideInInspector]
	public Ball fireBall;// 最后一次发射的球
	/// <summary>
	/// Shots left. LoadMap sets it to BALL_NUM minus the balls restored on the board, each merge
	/// refunds one, each shot spends one, and CheckFail triggers once it is zero.
	/// </summary>
	private int ballHasNum = Constant.BALL_NUM;// 拥有球数
	
	private int fireBallNum = 0;// 发射球数
	/// <summary>
	/// Incremented once per completed merge in MergeBall; this class never reads it.
	/// </summary>
	public int mergeNum = 1;
	private int score = 0;
	private int coinNum = 0;
	private int maxlevel = 1;
	private int stage = 1;
	private int topStage = 1;
	[HideInInspector]
	public float heartDuration = 10;// 上传数据的时间间隔
	[HideInInspector]
	public float heartGoldIncrement = 100;

	// 炸弹球按钮
	public PropBallBtn bombBallBtn;
	// 彩虹球按钮
	public PropBallBtn rainbowBallBtn;
	// 转盘
	public Button turntableBtn;
	public Button settingBtn;
	public Button withdrawBtn;
	public OnlienREBtn onlienREBtn;
	public OnlienREBtn onlienRE2Btn;
	
	private Button taskBtn;
	private Button limitedRewardBtn;
	private Button poolGoldBtn;
	private Button inviteBtn;
	private Button highRewardBtn;
	private Button coinTaskBtn;
	
	public Text goldPoolText; // 昨日金币池
	public Text todayGoldPoolText;// 今日金币池

	public GameObject coinBar;
	public Transform coinBarBg;
	public Text coinText;
	public Text errorText;

	/// <summary>
	/// Scratch fields reused by Update so the per-frame raycast does not allocate a new Ray2D.
	/// </summary>
	private RaycastHit2D info;
	private Ray2D ray2d = new Ray2D(Vector2.zero, Vector2.zero);
	private RaycastHit2D[] tempInfoArray;
	/// <summary>
	/// Starts equal to ON_QUIT_TIME, so the first Escape press shows the toast instead of quitting.
	/// </summary>
	private float quitTime = 2;
	private const float ON_QUIT_TIME = 2;
	private bool isDrage;
	private Vector3 sTWPMouseP;
	/// <summary>
	/// Duration of the tween that draws two merging balls to their midpoint. The merged ball is
	/// created when it ends.
	/// </summary>
	private float mergeMoveTime = 0.05f;
	/// <summary>
	/// Split by CreateReadyBall: it waits 90% of this time, then scales the new ball in over the
	/// remaining 10%. With 0.5 that is a 0.45 s wait and a 0.05 s scale-in.
	/// </summary>
	private float readyTime = 0.5f;
	
	/// <summary>
	/// Replaced in Awake by the width of desktopGroup. InitMap uses it to place the incoming board
	/// one width to the right and to slide the old one one width to the left.
	/// </summary>
	private float screenWidth = Constant.SCREEN_WIDTH;
	[HideInInspector]
	public bool isApprove = false;
	[HideInInspector]
	public bool isDisagreeProtocolExit = false;
	
	[HideInInspector]
	private bool isShowProtocol = true;
	private bool isShowRankBtn = true;
	[HideInInspector]
	public bool isSetting = true;
	private bool isAudio = true;
	private bool isVidrator = true;
	[HideInInspector]
	public bool hasMoveBall = false;
	private float successAnimTime = 1;
	private float desktopMoveTime = 1;
	private GameSettlementData gameSettlementData = new GameSettlementData();

	/// <summary>
	/// Filled by the bundle download's progress callback and polled by Update while the loading UI
	/// is active.
	/// </summary>
	private AssetBundleMagic.Progress bundleProgress;

	/// <summary>
	/// Multiplies the launcher's aim direction in the single AddForce impulse that fires a ball.
	/// </summary>
	private float ballForce = 600;
	private float ballLD = 1.2f;

	/// <summary>
	/// Counts consecutive shots that produced at least one merge, using isMerge. The first time it
	/// reaches 2 in a stage, TotalExactContinueMergeNum goes up by one.
	/// </summary>
	private int exactContinueMergeNum = 0;// 精确连续击中数
	[HideInInspector]
	public int continueMergeNum = 0;//单词连续击中数
	/// <summary>
	/// Balls created by merges since the last shot. OnClickDesktop zeroes their OrderMergeNum and
	/// clears the list, so chain counts never span two shots.
	/// </summary>
	private List<Ball> orderMergeBallList = new List<Ball>();

	/// <summary>
	/// Previous ball count, read by RefreshBallNumText to show the "balls left" banner only when
	/// the count has gone down.
	/// </summary>
	private int lastBallHasNum = Constant.BALL_NUM;
	private string lastStartGameTime = "";
	[HideInInspector]
	public bool isSendHeart = false;
	/// <summary>
	/// Set by the first merge after a shot and cleared at the next shot. It lets
	/// exactContinueMergeNum count shots rather than merges.
	/// </summary>
	private bool isMerge = false;
	/// <summary>
	/// Speed given to a merged ball when both source balls moved slower than 0.5, so the new ball
	/// does not sit still.
	/// </summary>
	private float mergeVRate = 3;

	private GameObject audioCtrlObj;
	/// <summary>
	/// Last value stored by TodayPoolGold's setter, so the "pool full" toast fires only on the
	/// change that reaches the cap.
	/// </summary>
	private int lastTodayPoolGold = 0;
	private int dayMaxPoolGold = 0;
	public JSONObject clientConfigData;

	public GameSettlementData GameSettlementData {
		get {
			return gameSettlementData;
		}

		set {
			gameSettlementData = value;
		}
	}

    public Ball ReadyBall
    {
        get
        {
            return readyBall;
        }

        set
        {
            readyBall = value;
        }
    }

    public int FireBallNum
    {
        get
        {
            return fireBallNum;
        }

        set
        {
            fireBallNum = value;
        }
    }

    public string Version
    {
        get
        {
            return version;
        }

        set
        {
            version = value;
        }
    }

    public bool IsAddGold
    {
        get
        {
            return isAddGold;
        }

        set
        {
            isAddGold = value;
        }
    }

    public JSONObject ConfigJo
    {
        get
        {
            return configJo;
        }

        set
        {
            configJo = value;
        }
    }

    public bool IsShowRankBtn
    {
        get
        {
            return isShowRankBtn;
        }

        set
        {
            isShowRankBtn = value;
        }
    }

    private bool isShowCBD = false;
    public bool IsShowCBD
    {
        get
        {
            return isShowCBD;
        }

        set
        {
            isShowCBD = value;
        }
    }

    private bool isShowXW = false;
    public bool IsShowXW
    {
        get
        {
            return isShowXW;
        }

        set
        {
            isShowXW = value;
        }
    }
    private bool isShowMG = false;
    public bool IsShowMG
    {
        get
        {
            return isShowMG;
        }

        set
        {
            isShowMG = value;
        }
    }


    public int Stage
    {
        get
        {
            // Reads PlayerPrefs on every get, with the field only as fallback, so the persisted
            // value always wins over the field.
            stage = PlayerPrefs.GetInt("stage", stage);
            return stage;
        }
        set
        {
            PlayerPrefs.SetInt("stage", value);
            stage = value;
			if (desktop != null && desktop.stageNumText != null)
            {
				// Refreshes the board label only when a desktop with that text exists. The value
				// is persisted either way.
				desktop.stageNumText.text = "第<color=#FFFFFF><size=30> {n} </size></color>关".Replace("{n}", value.ToString());
            }
        }
    }
    public int TopStage
    {
        get
        {
            // Like Stage, the persisted "topStage" value takes precedence over the field on every
            // read.
            topStage = PlayerPrefs.GetInt("topStage", topStage);
            return topStage;
        }
        set
        {
            PlayerPrefs.SetInt("topStage", value);
            topStage = value;
            if (desktop != null && desktop.topStageNumText != null)
            {
                desktop.topStageNumText.text = "历史最高{n}关".Replace("{n}", value.ToString());
            }
        }
    }

    private int yesterdayPoolGold = 0;
    public int YesterdayPoolGold
    {
        get
        {
            return yesterdayPoolGold;
        }

        set
        {
            yesterdayPoolGold = value;
            if (goldPoolText != null)
            {
                goldPoolText.text = "昨日存钱罐:{n}".Replace("{n}", value.ToString());
            }
            // Only a positive amount shows the red dot. Setting zero does not hide a dot that is
            // already showing.
            if (yesterdayPoolGold > 0)
            {
                ShowPoolGoldBtnRedDot();
            }
        }
    }

    private int todayPoolGold = 0;
    public int TodayPoolGold
    {
        get
        {
            return todayPoolGold;
        }

        set
        {
            todayPoolGold = value;
            if (todayGoldPoolText != null)
            {
                todayGoldPoolText.text = "今日存钱罐:{n}".Replace("{n}", value.ToString());
            }
            // Fires once when the pool first hits the daily cap. For example, with cap 500 and
            // previous 480, setting 500 shows the toast. Setting 500 again does nothing because
            // lastTodayPoolGold is already 500. The heartbeat is skipped when the previous value
            // was 0, as when the first value loaded is already at the cap.
            if (todayPoolGold == dayMaxPoolGold
                && !isApprove
                && lastTodayPoolGold != todayPoolGold)
            {
                ShowPoolGoldBtnRedDot();
                GameCtrl.GetInstance().OpenToastUI("今日存钱罐内的金币已达最大值", "");
                if (lastTodayPoolGold != 0)
                {
                    SentManager.SendHeart();
                }
            }
            lastTodayPoolGold = todayPoolGold;
            // A zero pool clears the recorded per-merge hits kept in GameSettlementData.
            if (todayPoolGold == 0)
            {
                GameMain.GetInstance().GameSettlementData.hits.Clear();
            }
        }
    }
    public int CoinNum
    {
        get
        {
            return coinNum;
        }

        set
        {
            coinNum = value;
            if (coinText != null)
            {
                coinText.text = coinNum.ToString();
            }
            // Emits on every set, even when the value is unchanged, so listeners refresh on each
            // server sync.
            EventBus.GetInstance().Emit(EventDef.REFRESH_COIN_NUM, coinNum);
        }
    }

    public int Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;
        }
    }

    public int BallHasNum
    {
        get
        {
            return ballHasNum;
        }

        set
        {
            ballHasNum = value;
            // Refreshes the label before lastBallHasNum is updated, because RefreshBallNumText
            // compares the new count with the previous one.
            RefreshBallNumText(ballHasNum, desktop);
            lastBallHasNum = ballHasNum;
        }
    }

    public int Maxlevel
    {
        get
        {
            // Persisted highest ball level. CreateMoveBall raises it and CheckSuccess uses it as a
            // quick gate before scanning the board.
            maxlevel = PlayerPrefs.GetInt("maxlevel", maxlevel);
            return maxlevel;
        }
        set
        {
            PlayerPrefs.SetInt("maxlevel", value);
            maxlevel = value;
        }
    }

    public bool IsAudio
    {
        get
        {
            // Stored as an int in PlayerPrefs through Constant's bool/int helpers. The field is
            // only the default for a first run.
            isAudio = Constant.IntToBool(PlayerPrefs.GetInt("isAudio", Constant.BoolToInt(isAudio)));
            return isAudio;
        }
        set
        {
            PlayerPrefs.SetInt("isAudio", Constant.BoolToInt(value));
            isAudio = value;
            // Shows or hides the whole audio controller object to mute or unmute. Start calls
            // IsAudio = IsAudio once audioCtrlObj exists, which applies the persisted setting.
            audioCtrlObj.SetActive(isAudio);
        }
    }

    public bool IsVidrator
    {
        get
        {
            isVidrator = Constant.IntToBool(PlayerPrefs.GetInt("isVidrator", Constant.BoolToInt(isVidrator)));
            return isVidrator;
        }
        set
        {
            PlayerPrefs.SetInt("isVidrator", Constant.BoolToInt(value));
            isVidrator = value;
        }
    }

    public string LastStartGameTime
    {
        get
        {
            // Holds the local date of the last launch as yyyy-MM-dd. OnLoadComplet compares it
            // with today to run FastStartGame once per day.
            lastStartGameTime = PlayerPrefs.GetString("lastStartGameTime", lastStartGameTime);
            return lastStartGameTime;
        }
        set
        {
            PlayerPrefs.SetString("lastStartGameTime", value);
            lastStartGameTime = value;
        }
    }

    public float BallForce
    {
        get
        {
            return ballForce;
        }

        set
        {
            ballForce = value;
        }
    }

    public float BallLD
    {
        get
        {
            return ballLD;
        }

        set
        {
            ballLD = value;
        }
    }

    /// <summary>
    /// Wall physics material loaded from the bundle and passed to Desktop.Init when boards are
    /// built.
    /// </summary>
    private PhysicsMaterial2D wpm2d;
    private PhysicsMaterial2D bpm2d;
    public PhysicsMaterial2D Bpm2d
    {
        get
        {
            return bpm2d;
        }

        set
        {
            bpm2d = value;
        }
    }

    /// <summary>
    /// Central state machine. Update only handles input in START; MergeBall, OnClickDesktop and
    /// CheckSuccess/CheckFail all read it before acting.
    /// </summary>
    public GameState GAME_STATE = GameState.READY;

	/// <summary>
	/// Seconds without touch while playing. Past HELP_TIME_OUT, with fewer than two balls on the
	/// board, the hand-slide guide plays.
	/// </summary>
	private float helpTime;

	private float HELP_TIME_OUT = 1;

    /// <summary>
    /// Queue of fixed ball levels that GetBallLevel uses before random picks in normal mode.
    /// InitMapFirst seeds it with level-1 entries on stage 1.
    /// </summary>
    private List<int> ballLevelList = new List<int>();

    public int DayMaxPoolGold
    {
        get
        {
            return dayMaxPoolGold;
        }

        set
        {
            dayMaxPoolGold = value;
        }
    }

    public static GameMain GetInstance()
	{
		return instance;
	}

	private void Awake()
	{
		// Logging is on only in debug builds, so Debug.Log calls cost nothing visible in release.
		Debug.unityLogger.logEnabled = Debug.isDebugBuild;
		instance = this;
		mainCam = Camera.main;
		desktopCanvas = GameObject.Find("DesktopCanvas").GetComponent<Canvas>();
		effectCanvas = GameObject.Find("EffectCanvas").GetComponent<Canvas>();
		uICanvas = GameObject.Find("UICanvas").GetComponent<Canvas>();
		uI2Canvas = GameObject.Find("UI2Canvas").GetComponent<Canvas>();
		desktopGroup = desktopCanvas.transform.Find("desktopGroup").gameObject;
		menuObj = uICanvas.transform.Find("menu").gameObject;
		timeModeMenu = uICanvas.transform.Find("timeModeMenu").GetComponent<TimeModeMenu>();

		// GameCtrl is initialized before any later line in Awake or Start reaches
		// GameCtrl.GetInstance().
		GetComponent<GameCtrl>().Init();
		desktop = desktopGroup.transform.Find("desktop").GetComponent<Desktop>();
		// Width of the board area in UI units, used to slide boards in and out on a stage change.
		screenWidth = desktopGroup.GetComponent<RectTransform>().sizeDelta.x;
		bombBallBtn = uICanvas.transform.Find("bombBallBtn").GetComponent<PropBallBtn>();
		rainbowBallBtn = uICanvas.transform.Find("rainbowBallBtn").GetComponent<PropBallBtn>();
		settingBtn = menuObj.transform.Find("topGroup/topGameInfo/settingBtn").GetComponent<Button>();
		withdrawBtn = menuObj.transform.Find("topGroup/topGameInfo/coinBar/withdrawBtn").GetComponent<Button>();
		turntableBtn = menuObj.transform.Find("topGroup/topButtonGroup/turntableBtn").GetComponent<Button>();
		taskBtn = menuObj.transform.Find("topGroup/topButtonGroup/taskBtn").GetComponent<Button>();
		limitedRewardBtn = menuObj.transform.Find("topGroup/topGameInfo/limitedRewardBtn").GetComponent<Button>();
		highRewardBtn = menuObj.transform.Find("topGroup/topButtonGroup/highRewardBtn").GetComponent<Button>();
		coinTaskBtn = menuObj.transform.Find("topGroup/topButtonGroup/coinTaskBtn").GetComponent<Button>();
		inviteBtn = menuObj.transform.Find("topGroup/topButtonGroup/inviteBtn").GetComponent<Button>();
		poolGoldBtn = menuObj.transform.Find("topGroup/topButtonGroup/poolGoldBtn").GetComponent<Button>();

		menuTopGameInfoObj = menuObj.transform.Find("topGroup/topGameInfo").gameObject;
		// SetPos returns the component itself, so the lookup, tagging and field assignment happen
		// in one expression.
		onlienREBtn = menuTopGameInfoObj.transform.Find("onlienREBtn").GetComponent<OnlienREBtn>().SetPos("RedPacket1");
		onlienRE2Btn = menuTopGameInfoObj.transform.Find("onlienRE2Btn").GetComponent<OnlienREBtn>().SetPos("RedPacket2");
		medalGroup = menuTopGameInfoObj.transform.Find("medalGroup").gameObject;
		coinBar = menuTopGameInfoObj.transform.Find("coinBar").gameObject;
		coinBarBg = coinBar.transform.Find("bg");
		coinText = coinBar.transform.Find("coinText").GetComponent<Text>();

		goldPoolText = menuObj.transform.Find("topGroup/goldPoolText").GetComponent<Text>();
		todayGoldPoolText = menuObj.transform.Find("topGroup/todayGoldPoolText").GetComponent<Text>();

		// Loading-screen text that the bundle and config steps write their status messages into.
		errorText = GameCtrl.GetInstance().loadingUI.GetComponent<LoadingUI>().errorText;

		sentManager = GameObject.Find("SentManager").GetComponent<SentManager>();
		sentManager.Init();

		GameObject.Find("PoolGoldManager").GetComponent<PoolGoldManager>().Init();
		uI2Canvas.transform.Find("HelpManager").GetComponent<HelpManager>().Init();
	}

	// Use this for initialization
	void Start()
	{
		// Loading UI opens first and stays up until the START_GAME listener added in
		// ClientConfigCallback closes it.
		GameCtrl.GetInstance().OpenLoadingUI();

		// Keeps the screen awake and caps rendering at 60 fps for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
		settingBtn.onClick.AddListener(OnClickSettingBtn);
		withdrawBtn.onClick.AddListener(OnClickWithdrawBtn);
		turntableBtn.onClick.AddListener(OnClickTurntableBtn);
		taskBtn.onClick.AddListener(OnClickTaskBtn);
		poolGoldBtn.onClick.AddListener(OnClickPoolGoldBtn);
		inviteBtn.onClick.AddListener(OnClickInviteBtn);
		limitedRewardBtn.onClick.AddListener(OnClickLimitedRewardBtn);
		highRewardBtn.onClick.AddListener(OnClickHighRewardBtn);
		coinTaskBtn.onClick.AddListener(OnClickCoinTaskBtn);
		menuObj.transform.Find("flyBoxBtn").GetComponent<Button>().onClick.AddListener(OnClickFlyBoxBtn);

		// The lambdas capture the two buttons so one handler serves both red-packet buttons.
		onlienREBtn.GetComponent<Button>().onClick.AddListener(() =>
		{
			OnClickOnlienREBtn(onlienREBtn);
		});
		onlienRE2Btn.GetComponent<Button>().onClick.AddListener(() =>
		{
			OnClickOnlienREBtn(onlienRE2Btn);
		});
		

		// Every medal icon opens the task UI on its medal tab, ignored while a stage result is
		// pending.
		for (int i = 0; i < medalGroup.transform.childCount; i++)
		{

			medalGroup.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
			{
				if (IsGameWillEnd())
				{
					return;
				}
				GameCtrl.GetInstance().OpenTaskUI().GetComponent<TaskUI>().OnClickMedalTaskBtn();
			});
		}

		// Starts the asynchronous load chain. Each step launches the next from its success
		// callback.
		StartUpdateAllBundle();

		// 加载音频控制器
		audioCtrlObj = GameObject.FindGameObjectWithTag("AudioCtrl");
		// Reuses an AudioCtrl already tagged in the scene. Otherwise one is instantiated from
		// Resources.
		if (audioCtrlObj == null)
		{
			audioCtrlObj = Resources.Load<GameObject>("Prefabs/Audio/AudioCtrl");
			audioCtrlObj = GameObject.Instantiate(audioCtrlObj);
		}
		audioCtrlObj.GetComponent<AudioCtrl>().Init();
		// Self-assignment runs the setter, which writes PlayerPrefs and applies the mute state now
		// that audioCtrlObj exists.
		IsAudio = IsAudio;
	}

	/// <summary>
	/// 开启奖池图标摇动动画
	/// </summary>
	public void StartLimitedRewardBtnAnimation()
	{
		// Animates the "icon" child, not the button itself, so the button's hit area stays still.
		StartShakingAnimation(limitedRewardBtn.transform.Find("icon"));
	}

	/// <summary>
	/// 关闭奖池图标摇动动画
	/// </summary>
	public void StopLimitedRewardBtnAnimation()
	{
		StopShakingAnimation(limitedRewardBtn.transform.Find("icon"));
	}

	/// <summary>
	/// 开启任务按钮上的红点
	/// </summary>
	public void ShowTaskBtnRedDot()
	{
        Debug.Log("---------------ShowTaskBtnRedDot "); 
		// Each ?. stops the chain when a button or its "redDot" child is absent, so calls made
		// before Awake has found the buttons do nothing.
		taskBtn?.transform?.Find("redDot")?.gameObject?.SetActive(true);
	}

	/// <summary>
	/// 关闭任务按钮上的红点
	/// </summary>
	public void HideTaskBtnRedDot()
	{
		taskBtn?.transform?.Find("redDot")?.gameObject?.SetActive(false);
	}

	/// <summary>
	/// 开启转盘按钮上的红点
	/// </summary>
	public void ShowTurntableBtnRedDot()
	{
		turntableBtn?.transform?.Find("redDot")?.gameObject?.SetActive(true);
	}

	/// <summary>
	/// 关闭转盘按钮上的红点
	/// </summary>
	public void HideTurntableBtnRedDot()
	{
		turntableBtn?.transform?.Find("redDot")?.gameObject?.SetActive(false);
	}

	/// <summary>
	/// 开启存钱罐按钮上的红点
	/// </summary>
	public void ShowPoolGoldBtnRedDot()
	{
		poolGoldBtn?.transform?.Find("redDot")?.gameObject?.SetActive(true);
	}

	/// <summary>
	/// 关闭存钱罐按钮上的红点
	/// </summary>
	public void HidePoolGoldBtnRedDot()
	{
		poolGoldBtn?.transform?.Find("redDot")?.gameObject?.SetActive(false);
	}

	/// <summary>
	/// 停止所有球的运动
	/// </summary>
	public void PauseAllBallMove()
	{
		// Saves each ball's velocity into lastV and makes it Static. A second call while already
		// PAUSE returns early, so the saved velocities are not overwritten with zero.
		if (GAME_STATE == GameState.PAUSE)
		{
			return;
		}

		GAME_STATE = GameState.PAUSE;
		for (int i = 0; i < desktop.ballGroup.childCount; i++)
		{
			Ball tempB = desktop.ballGroup.GetChild(i).GetComponent<Ball>();
			tempB.lastV = tempB.rigidBody.velocity;
			tempB.rigidBody.velocity = Vector3.zero;
			tempB.rigidBody.bodyType = RigidbodyType2D.Static;
		}
		Debug.Log("------------------------------PauseAllBallMove ");
	}

	/// <summary>
	/// 开始所有球的运动
	/// </summary>
	public void PlayAllBallMove()
	{
		// Does nothing while any UI is open. Otherwise it restores each ball's saved velocity and
		// returns PAUSE to START; other states are left as they are.
		if (GameCtrl.GetInstance().HasOpenSomeUI())
		{
			return;
		}
		for (int i = 0; i < desktop.ballGroup.childCount; i++)
		{
			Ball tempB = desktop.ballGroup.GetChild(i).GetComponent<Ball>();
			tempB.rigidBody.bodyType = RigidbodyType2D.Dynamic;
			tempB.rigidBody.velocity = tempB.lastV;
		}
		if (GAME_STATE == GameState.PAUSE)
		{
			GAME_STATE = GameState.START;
		}
		Debug.Log("------------------------------PlayAllBallMove ");
	}


	/// <summary>
	/// Losing focus during normal-mode play, after the tutorial and with no success/fail report in
	/// progress, pushes a heartbeat. The callback is empty and the final argument is false.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus
			&& GAME_STATE == GameState.START
			&& !isSendHeart
			&& Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal
			&& Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal
			&& HelpManager.StepNum == HelpManager.HelpState.HelpOver
			)
		{
			SentManager.SendHeart(delegate ()
			{
			}, false);
		}

		// In time mode, regaining focus mid-stage reloads the scene after a 3 second toast instead
		// of resuming.
		if (focus && Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.time && GAME_STATE == GameState.START)
		{
			GameCtrl.GetInstance().OpenToastUI("游戏退出中断，准备重启游戏。", "");
			LeanTween.delayedCall(3, ()=> {
				ReloadGame();
			});
		}
		if(focus)
		{
			// Every refocus asks listeners, once, to refresh all UI.
			EventBus.GetInstance().EmitOnce("--h5-callback-refreshallui--", null);
		}
	}


	void OnApplicationQuit()
	{
		// Sends a final heartbeat on quit unless a success/fail report has already taken over,
		// which is marked by isSendHeart.
		if (
			!isSendHeart 
			&& Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal)
		{
			SentManager.SendHeart(delegate ()
			{
			}, false);
		}
	}

	/// <summary>
	/// 加载地图 mapjo  地图球数据
	/// </summary>
	/// <param name="mapjo">Mapjo.</param>
	public void LoadMap(JSONObject mapjo = null)
	{
		// Restores the saved board and reuses existing ball objects. With 5 saved balls and 3
		// children, 2 are instantiated. With 3 saved and 5 children, the first 2 are deactivated,
		// and the loop later destroys them. j advances only for active balls, so saved entries map
		// in order to the remaining children.
		JSONObject ballsJO = mapjo;
		// Balls already on the board count against the fixed per-stage total.
		BallHasNum = Constant.BALL_NUM - ballsJO.Count;
		int addBallNum = ballsJO.Count - GameMain.GetInstance().desktop.ballGroup.childCount;
		if (addBallNum > 0)
		{
			for (int i = 0; i < addBallNum; i++)
			{
				Instantiate(GameMain.GetInstance().ballPrf, GameMain.GetInstance().desktop.ballGroup);
			}
		}
		else
		{
			for (int i = 0; i < -addBallNum; i++)
			{
				GameMain.GetInstance().desktop.ballGroup.GetChild(i).gameObject.SetActive(false);
			}
		}
		int j = 0;
		for (int i = 0; i < GameMain.GetInstance().desktop.ballGroup.childCount; i++)
		{
			Ball tempB = GameMain.GetInstance().desktop.ballGroup.GetChild(i).GetComponent<Ball>();
			if (tempB.gameObject.activeSelf)
			{
				tempB.Init(ballsJO[j]["level"].ToInt());
				tempB.ChengeState(Ball.BallState.MOVE);
				tempB.transform.localPosition = JSONTemplates.ToVector3(ballsJO[j]["pos"]);
				j++;
			}
			else
			{
				tempB.Destroy();
				// Steps back so that the child moving into index i, once the destroyed one leaves
				// the group, is still visited.
				i--;
			}
		}
	}

	/// <summary>
	/// Join counter for the two load steps. ClientConfigCallback calls OnLoadComplet first, and
	/// LoadGameInfoData calls it second.
	/// </summary>
	private int loadIndex = 0;// 加载索引

	// 加载LoadComple
	private void OnLoadComplet()
	{
		loadIndex++;
		// Acts only on exactly the second call, so a third call changes nothing.
		if (loadIndex == 2)
		{
            // The listener that closes the loading UI is added in ClientConfigCallback before its
            // own OnLoadComplet call. The second call is made from LoadGameInfoData, which starts
            // only after that, so the listener always exists when this fires.
            EventBus.GetInstance().EmitOnce(EventDef.START_GAME);

            if (HelpManager.StepNum == HelpManager.HelpState.HelpOver)
			{
				EventBus.GetInstance().EmitOnce("--open-rankinglist-ui--");

				if (YesterdayPoolGold > 0)
				{
					GameCtrl.GetInstance().OpenPoolGoldUI();
				}
			}
			Constant.GAME_RUN_MODE_STATE = Constant.GameRunMode.normal;
			if (HelpManager.StepNum == HelpManager.HelpState.HelpOver)
            {
                // The ready ball is created before the checks, and a board restored in a finished
                // state is reported at once instead of starting the heartbeat.
                CreateReadyBall(GetBallLevel(Stage));

                if (!CheckSuccess() && !CheckFail())
                {// 如果此时不是成功和失败状态 启动心跳
                    SentManager.GetInstance().CheckStartSendHeart();

                }
            }

			// Tutorial states are ordered, so any step before ShowSecondMap resumes the guide from
			// HelpStep1.
			if (HelpManager.StepNum < HelpManager.HelpState.ShowSecondMap)
			{
				HelpManager.GetInstance().CheckHelp(HelpManager.HelpState.HelpStep1);
			}

			// These listeners are added on the completing load pass, and each scene reload
			// rebuilds this object and reaches here again.
			EventBus.GetInstance().AddListener(EventDef.WX_LOGIN_SUCCESS, delegate (object o)
			{
				ReloadGame();
			});


			EventBus.GetInstance().AddListener(EventDef.REFRESH_ALL_UI, delegate (object o)
			{
				LoadGameInfoAndRefreshMainUI();
				EventBus.GetInstance().Emit(EventDef.REFRESH_CASH_DATA);
			});

			// The date string uses local time. The first completed load of a new day runs
			// FastStartGame before the stored date is updated.
			string nowDate = System.DateTime.Now.ToString("yyyy-MM-dd");
			if (LastStartGameTime != nowDate)
			{
				FastStartGame();
			}
			LastStartGameTime = nowDate;
		}
	}

    /// <summary>
    /// With no data it fetches game/info and ignores errors. With data it reuses the payload, as
    /// RefreshMainUI does.
    /// </summary>
    public void CheckShowRedDot(JSONObject data = null)
    {
        if (data == null)
        {
		    RequestUtils.Request("game/info", null, delegate (JSONObject res) {
                ShowRedDot(res);
		    },
		    delegate (int errorcode, string error)
		    {
		    });
        }
        else
        {
            ShowRedDot(data);
        }
    }

    /// <summary>
    /// Expects a "badges" array of objects with "pos" and "has_badge". Positions other than "wheel"
    /// and "task" are ignored, and a payload without the field leaves the dots unchanged.
    /// </summary>
    void ShowRedDot(JSONObject jo)
    {
        if (!jo.HasField("badges"))
        {
            return;
        }
        for (int i = 0; i < jo["badges"].Count; i++)
        {
            JSONObject jb = jo["badges"][i];
            switch (jb["pos"].str)
            {
                case "wheel":
                    SetShowTurntableBtnRedDot(jb["has_badge"].b);
                    break;
                case "task":
                    SetShowTaskRedBtnRedDot(jb["has_badge"].b);
                    break;
                default:
                    break;
            }
        }
    }
    void SetShowTurntableBtnRedDot(bool isShow)
    {
        if (isShow)
        {
            ShowTurntableBtnRedDot();
        }
        else
        {
            HideTurntableBtnRedDot();
        }
    }
    void SetShowTaskRedBtnRedDot(bool isShow)
    {
        if (isShow)
        {
            ShowTaskBtnRedDot();
        }
        else
        {
            HideTaskBtnRedDot();
        }
    }

    /// <summary>
    /// 游戏启动
    /// </summary>
    public void FastStartGame()
	{
		// Daily reset: shows the ranking dot and restarts SuccessUI's count of consecutive
		// free-button clicks.
		desktop.SetIsShowRankBtnRedDot(true);
		GameCtrl.GetInstance().successUI.GetComponent<SuccessUI>().ContinueClickFreeBtnNum = 0;
	}

	/// <summary>
	/// 请求所有的游戏数据  并重新加载页面
	/// </summary>
	void LoadGameInfoData()
	{
        // Order matters: RefreshMainUI sets Stage from the server before InitMapFirst reads it,
        // and the saved board is restored only once the tutorial is over. A failure retries the
        // whole request after 5 seconds through Invoke by method name.
        RequestUtils.Request("game/info", null, delegate (JSONObject res) {
            RefreshMainUI(res);
			if (HelpManager.StepNum == HelpManager.HelpState.HelpOver)
			{
				LoadMap(res["base_balls"]);
			}
			InitMapFirst(Stage);
            OnLoadComplet();

        },
		delegate (int errorcode, string error)
		{
            Invoke("LoadGameInfoData",5);
        });
    }

	/// <summary>
	/// Automated play: aims at the nearest same-level ball every 0.5 s, fires 0.2 s later, and
	/// clicks through any result screen every 5 s.
	/// </summary>
	void TestRobot()
	{
		InvokeRepeating("TestRot", 5, 0.5f);
		InvokeRepeating("OnClickDesktop", 5.2f, 0.5f);
        InvokeRepeating("TestClickNextStage", 5.2f, 5);
	}

    /// <summary>
    /// Presses the primary button of whichever result UI is active, choosing revive over restart on
    /// the fail screen when revives remain.
    /// </summary>
    void TestClickNextStage()
    {
        if (GameCtrl.GetInstance().successUI.activeSelf)
        {
            GameCtrl.GetInstance().successUI.GetComponent<SuccessUI>().OnClickRewardBtn();
        }
        if (GameCtrl.GetInstance().gameOverUI.activeSelf)
        {
            GameCtrl.GetInstance().gameOverUI.GetComponent<ScoreStatisticsUI>().OnClickRestartBtn();
        }
        if (GameCtrl.GetInstance().readyUI.activeSelf)
        {
            GameCtrl.GetInstance().readyUI.GetComponent<ReadyUI>().OnClickStartGameBtn();
        }
        if (GameCtrl.GetInstance().failUI.activeSelf)
        {
            if (GameCtrl.GetInstance().failUI.GetComponent<FailUI>().hasReviveTimes)
            {
                GameCtrl.GetInstance().failUI.GetComponent<FailUI>().OnClickReviveBtn();
            }
            else
            {
                GameCtrl.GetInstance().failUI.GetComponent<FailUI>().OnClickRestartBtn();
            }
        }
        if (GameCtrl.GetInstance().restartUI.activeSelf)
        {
            GameCtrl.GetInstance().restartUI.GetComponent<RestartUI>().OnClickRestartBtn();
        }

    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed show in CheckShowFlyBoxBtn.
    /// </summary>
    private void ShowFlyBoxBtn()
    {
        menuObj.transform.Find("flyBoxBtn").gameObject.SetActive(true);
    }

    private void HideFlyBoxBtn()
    {
        menuObj.transform.Find("flyBoxBtn").gameObject.SetActive(false);
    }
    /// <summary>
    /// Stores server time minus local time, both from Constant's timestamp helpers, so other code
    /// can derive server time from the local clock.
    /// </summary>
    private void InitServerTSSub(long ts)
    {
        Debug.Log("---------------------InitServerTSSub ts"+ Constant.TimeStampToDateTime(ts.ToString(), System.DateTimeKind.Utc));
		Constant.serverTSSub = ts-Constant.GetTimeStamp(true);

		PoolGoldManager.GetInstance().InitTime(Constant.TimeStampToDateTime(ts.ToString(), System.DateTimeKind.Utc));
	}

	/// <summary>
	///  购买道具返回数据刷新首页UI
	/// </summary>
	/// <param name="data"></param>
	public void BuyPropRefreshMainUI(JSONObject data)
	{
		// Prop purchase responses carry the same counts and prices as game/info, so both prop
		// buttons refresh from them.
		bombBallBtn.SetInfo(data["bomb_ball"].ToInt(), data["bomb_ball_price"].ToInt());
		rainbowBallBtn.SetInfo(data["rainbow_ball"].ToInt(), data["rainbow_ball_price"].ToInt());
		
		CheckShowFlyBoxBtn(data);
	}

	/// <summary>
	///  使用道具返回数据刷新首页UI
	/// </summary>
	/// <param name="data"></param>
	public void UsePropRefreshMainUI(JSONObject data)
	{
		bombBallBtn.SetInfo(data["bomb_ball"].ToInt(), data["bomb_ball_price"].ToInt());
		rainbowBallBtn.SetInfo(data["rainbow_ball"].ToInt(), data["rainbow_ball_price"].ToInt());
		
		CheckShowFlyBoxBtn(data);
	}

	/// <summary>
	/// 刷新代币UI
	/// </summary>
	public void RefreshCoinUI()
	{
        RequestUtils.Request("game/info", null, delegate (JSONObject res) {
            // Spendable coins are total earned minus used. For example, 1200 total and 300 used
            // gives 900.
            CoinNum = res["total_gold"].ToInt() - res["used_gold"].ToInt();
        }, delegate (int errorcode, string error) {
        });
    }

	/// <summary>
	/// Red-envelope rewards return the gold totals and packet timers, so both are refreshed from
	/// one payload.
	/// </summary>
	public void RewardRedEnvelopeRefreshMainUI(JSONObject data)
	{
		CoinNum = data["total_gold"].ToInt() - data["used_gold"].ToInt();
        CheckShowOnlienREBtns(data);
    }

    /// <summary>
    /// A missing first timer leaves that button unchanged, while a missing second timer hides the
    /// second button.
    /// </summary>
    private void CheckShowOnlienREBtns(JSONObject data)
    {
        if (data.HasField("red_packet_left_time"))
        {
            onlienREBtn?.Init(data["red_packet_left_time"].ToFloat());
        }
        if (data.HasField("red_packet_left_time2"))
        {
            onlienRE2Btn?.Init(data["red_packet_left_time2"].ToFloat());
        }
        else
        {
            onlienRE2Btn.Hide();
        }
    }
    /// <summary>
    /// Applies the full game/info payload. Stage is set first, and a stage below 1 aborts into
    /// GameAbnormal before anything else updates. DayMaxPoolGold is set before TodayPoolGold, so
    /// the setter's cap check uses the new cap.
    /// </summary>
    public void RefreshMainUI(JSONObject data)
	{
		Debug.Log("---------------------RefreshMainUI data "+data.ToString());
        InitServerTSSub(data["ts"].i);
         Stage = data["stage"].ToInt();
        if (Stage < 1)
        {
            GameAbnormal();
            return;
        }
        CoinNum = data["total_gold"].ToInt() - data["used_gold"].ToInt();
		YesterdayPoolGold = data["yesterday_pool_gold"].ToInt();
        DayMaxPoolGold = data["max_pool_gold"].ToInt();
        TodayPoolGold = data["today_pool_gold"].ToInt();
		bombBallBtn?.SetInfo(data["bomb_ball"].ToInt(), data["bomb_ball_price"].ToInt());
		rainbowBallBtn?.SetInfo(data["rainbow_ball"].ToInt(), data["rainbow_ball_price"].ToInt());
        // Server switches for the three offer buttons. Each one also decides whether that button
        // is shown.
        IsShowCBD = data["show_cpd"].b;
        IsShowMG = data["show_mgxq"].b;
        IsShowXW = data["show_xianwan"].b;
        limitedRewardBtn.gameObject.SetActive(IsShowCBD);
        coinTaskBtn.gameObject.SetActive(IsShowMG);
        highRewardBtn.gameObject.SetActive(IsShowXW);

        if (IsShowCBD)
        {
            // Shaking starts a second later. When the offer is off, any running shake is stopped
            // and the icon is reset.
            LeanTween.delayedCall(1, () =>
            {
                StartLimitedRewardBtnAnimation();
            });
        }
        else
        {
            StopLimitedRewardBtnAnimation();
        }
        TopStage = data["max_stage"].ToInt();
        CheckShowOnlienREBtns(data);
        CheckShowRedDot(data);
        if (data.HasField("medals"))
		{
			// Shows one medal per entry in "medals", up to the number of icons, and hides the
			// rest.
			for (int i = 0;i< medalGroup.transform.childCount; i++)
			{
				if (i < data["medals"].Count)
				{
					medalGroup.transform.GetChild(i).gameObject.SetActive(true);
					medalGroup.transform.GetChild(i).GetComponent<Image>().sprite = GameCtrl.GetInstance().GetMedalSprite(data["medals"][i]["medal"].str, data["medals"][i]["level"].ToInt());
					medalGroup.transform.GetChild(i).GetComponent<Image>().SetNativeSize();
				}
				else
				{
					medalGroup.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
		}
		CheckShowFlyBoxBtn(data);
	}

	/// <summary>
	/// 请求游戏信息刷新添加及开箱子按钮
	/// </summary>
	public void SendCheckShowFlyBoxBtn()
	{
        RequestUtils.Request("game/info", null, delegate (JSONObject res) {
            CheckShowFlyBoxBtn(res);

        }, delegate (int errorcode, string error) {
        });
    }


    public void LoadGameInfoAndRefreshMainUI()
	{
        RequestUtils.Request("game/info", null, delegate (JSONObject res) {
            RefreshMainUI(res);
        }, delegate (int errorcode, string error) {
        });
    }
	/// <summary>
	/// Time until the fly-box button appears. The default of 5 is used only when the field is
	/// absent.
	/// </summary>
	private void CheckShowFlyBoxBtn(JSONObject data)
	{
		float fly_box_left_time = 5;//乱写颗大于0的数字
		if (data.HasField("fly_box_left_time"))
		{
			fly_box_left_time = data["fly_box_left_time"].ToInt();
		}
		// Only one delayed show can be pending. Each call cancels the previous one before
		// scheduling a new one.
		CancelInvoke("ShowFlyBoxBtn");
		// 0 shows the button now. A positive value hides it and shows it after that many seconds,
		// so 12 means it appears 12 s later. A negative value hides it with nothing scheduled.
		if (fly_box_left_time == 0)
		{
			ShowFlyBoxBtn();
		}
		else if (fly_box_left_time > 0)
		{
			HideFlyBoxBtn();
			Invoke("ShowFlyBoxBtn", fly_box_left_time);
		}
		else
		{
			HideFlyBoxBtn();
		}
	}

	/// <summary>
	/// Raises TopStage before setting Stage, so both labels stay consistent when a new record is
	/// reached.
	/// </summary>
	private void SetStageNumText(int m_stage)
	{
		if (m_stage > TopStage)
		{
			TopStage = m_stage;
		}
		Stage = m_stage;
	}

	/// <summary>
	/// 拉取地图成功后第一次加载
	/// </summary>
	/// <param name="m_stage"></param>
	private void InitMapFirst(int m_stage)
	{
		// Builds the first board after loading. Streak counters and settlement data are reset, and
		// the state goes straight to START with no slide animation.
		InitSettlementData();
		GameSettlementData = new GameSettlementData();

		SetStageNumText(m_stage);
		// Self-assignments rerun the setters so the ball count and best-stage labels draw onto the
		// freshly initialized desktop.
		BallHasNum = BallHasNum;

		desktop.Init(m_stage, wpm2d);

		TopStage = TopStage;
        if (Stage == 1)
        {
            // The integer Random.Range excludes its upper bound, so stage 1 queues 3 or 4
            // guaranteed level-1 balls.
            int readyNum = UnityEngine.Random.Range(3, 5);
            for (int i = 0; i < readyNum; i++)
            {
                ballLevelList.Add(1);
            }
        }
		GAME_STATE = GameState.START;
	}

	/// <summary>
	/// 拉取地图成功后第一次加载 限时模式
	/// </summary>
	/// <param name="m_stage"></param>
	public void InitTimeMapFirst(int m_stage)
	{
		// Time mode swaps in a new board at once: the new desktop is instantiated before the old
		// one is destroyed, so desktop never refers to a destroyed object.
		Desktop oldD = desktop;
		desktop = Instantiate(timeModeDesktopPrf, desktopGroup.transform);
		Destroy(oldD.gameObject);


		InitSettlementData();
		GameSettlementData = new GameSettlementData();
		BallHasNum = BallHasNum;

		desktop.TimeModeInit(m_stage);
	}

	/// <summary>
	/// 过了第一关之后初始化地图
	/// </summary>
	/// <param name="m_stage"></param>
	/// <param name="isClear"></param>
	private void InitMap(int m_stage, bool isClear = false)
	{
		// Moves to a stage with a slide animation. Calls made while a slide is running (MOVE_MAP)
		// are ignored. A new board is built off-screen to the right. Unless isClear, every
		// non-ready ball is copied onto it with its position, and the old balls are frozen. Both
		// boards then slide left, and the swap happens when the slide completes.
		if (GAME_STATE == GameState.MOVE_MAP)
		{
			return;
		}
		GAME_STATE = GameState.MOVE_MAP;
		Debug.Log("----------------------------- map move start");
		InitSettlementData();
		GameSettlementData = new GameSettlementData();
		SetStageNumText(m_stage);

		Desktop tempD = null;
		switch (Constant.GAME_RUN_MODE_STATE)
		{
			case Constant.GameRunMode.normal:
				tempD = Instantiate(desktopPrf, desktopGroup.transform);
				break;
			case Constant.GameRunMode.time:
				tempD = Instantiate(timeModeDesktopPrf, desktopGroup.transform);
				break;
		}

		// Places the incoming board exactly one board width to the right of the visible one.
		tempD.transform.localPosition = new Vector3(screenWidth, 0, 0);
		switch (Constant.GAME_RUN_MODE_STATE)
		{
			case Constant.GameRunMode.normal:
				tempD.Init(m_stage, wpm2d);
				break;
			case Constant.GameRunMode.time:
				tempD.TimeModeInit(m_stage);
				break;
		}

		// Copied balls below the new stage's minimum level are raised to it. Bomb and rainbow
		// balls keep their levels. In normal mode, stage 9 gives a minimum of 4.
		int ballMinLevel = GetBallMinLevel(m_stage);


		for (int i = 0; i < desktop.ballGroup.childCount; i++)
		{
			if (isClear)
			{
				break;
			}
			Ball oldB = desktop.ballGroup.GetChild(i).GetComponent<Ball>();
			if (oldB.GetBallState() != Ball.BallState.READY)
			{
				// The shadow is cloned into the new board's shadow group and attached to the
				// cloned ball.
				Transform sd = Instantiate(oldB.shadow, tempD.shadowGroup);
				Ball tempB = Instantiate(oldB, tempD.ballGroup);
				tempB.shadow = sd;
				tempB.transform.localPosition = desktop.ballGroup.GetChild(i).localPosition;

                if (tempB.level < ballMinLevel && tempB.level != Constant.BOMBBALL_LEVEL && tempB.level != Constant.RAINBOWBALL_LEVEL)
                {
                    tempB.Init(ballMinLevel);
                }
                else
                {
                    tempB.Init(tempB.level);
                }

				// Balls caught mid-merge or at rest start moving again on the new board, and their
				// per-stage settlement counters are cleared.
				if (tempB.GetBallState() == Ball.BallState.STATIC || tempB.GetBallState() == Ball.BallState.MERGE)
				{
					tempB.ChengeState(Ball.BallState.MOVE);
				}

				tempB.ClearSettlementData();
			}
			// Old balls stop and become Static, so they do not collide or drift while their board
			// slides away.
			oldB.rigidBody.velocity = Vector3.zero;
			oldB.rigidBody.bodyType = RigidbodyType2D.Static;
		}
		LeanTween.moveLocalX(desktop.gameObject, -screenWidth, desktopMoveTime);
		// Runs when the slide ends: the new board becomes desktop, the old one is destroyed, balls
		// refill on a clear, and the next ready ball is made.
		LeanTween.moveLocalX(tempD.gameObject, 0, desktopMoveTime).setOnComplete(() => {
			GameObject tempObj = desktop.gameObject;
			desktop = tempD;

			Destroy(tempObj);
			if (isClear)
			{
				BallHasNum = Constant.BALL_NUM;
			}
            CreateReadyBall(GetBallLevel(m_stage));
			// Returns to START only if no other transition has changed the state during the slide.
			if (GAME_STATE == GameState.MOVE_MAP)
			{
				GAME_STATE = GameState.START;
				Debug.Log("----------------------------- map move over");
			}
			if (Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal)
			{
				SentManager.GetInstance().CheckStartSendHeart();
			}

			// Half a second after arrival, a one-shot event requests the restart full-screen ad.
			LeanTween.delayedCall(0.5f, () =>
			{
				EventBus.GetInstance().EmitOnce("--restart-game-show-full-video-ad--");
			});
		});
	}

	/// <summary>
	/// 请求可用版本列表
	/// </summary>
	public void StartUpdateAllBundle()
	{
		// Points the bundle library at its download root, then resets progress and the status text
		// before fetching the version list.
		AssetBundleMagic.Instance.BundlesBaseUrl = "http://cdn.example/pinball/res_test_1";
        GameCtrl.GetInstance().SetLoadingProgress(0);
        errorText.text = "连接服务器...";
        AssetBundleMagic.DownloadVersions(delegate (string v)
		{
            errorText.text = "加载配置成功...";

            Debug.Log("Versions.txt downloaded: " + v);
			LoadBundles();
		}, delegate (string error)
		{
		    // A failed version download reloads the whole scene after 3 seconds, which restarts
		    // this chain from Start.
		    errorText.text = "网络错误，正在重试";
            LeanTween.delayedCall(3, () =>
            {
                ReloadGame();
            });
            Debug.LogError("BundlesBaseUrl  " + AssetBundleMagic.Instance.BundlesBaseUrl);
			Debug.LogError(error);
			Debug.LogWarning("The ChunkManager can't download versions. This will disable cache on bundle versions.");
		});
	}

	/// <summary>
	/// 加载AssetBundle
	/// </summary>
	public void LoadBundles()
	{
		// Unloading "data" with true also drops assets loaded from it, so a reload or retry gets a
		// fresh copy of the bundle.
		AssetBundleMagic.UnloadBundle("data", true);
		AssetBundleMagic.DownloadUpdatedBundle("data", delegate (AssetBundleMagic.Progress d)
		{
            bundleProgress = d;
		}, delegate (AssetBundle ab)
		{
            Debug.Log("------------ LoadBundles ab  ");
			LoadGameConfig(ab);
		}, delegate (string error)
		{
            // A bundle download error reloads the scene at once, with no delay.
            errorText.enabled = true;
            errorText.text = "服务器连接超时，请稍后再试。";
            Debug.LogError(error);
            ReloadGame();
		});
	}

	/// <summary>
	/// 加载游戏 Config 配置文件
	/// </summary>
	/// <param name="ab"></param>
	void LoadGameConfig(AssetBundle ab)
	{
		// Pulls every config asset out of the "data" bundle by name, into DataManager,
		// HelpManager, HowToPlayUI and the two physics materials. Client config is requested only
		// after these are in place, and game info only after client config succeeds.
		TextAsset gameconfig = ab.LoadAsset<TextAsset>("gameConfig");
		TextAsset gameData = ab.LoadAsset<TextAsset>("gameData");
		DataManager.LoadString(ab.LoadAsset<TextAsset>("leveldata").text, "leveldata");
		DataManager.LoadString(ab.LoadAsset<TextAsset>("ballConfig").text, "ballConfig");

		GameCtrl.GetInstance().howToPlayUI.GetComponent<HowToPlayUI>().aboutAdvanceRankStr = ab.LoadAsset<TextAsset>("aboutAdvanceRank").text;
		GameCtrl.GetInstance().howToPlayUI.GetComponent<HowToPlayUI>().aboutTimeRankStr = ab.LoadAsset<TextAsset>("aboutTimeRank").text;

		wpm2d = ab.LoadAsset<PhysicsMaterial2D>("wallPM");
		Bpm2d = ab.LoadAsset<PhysicsMaterial2D>("ballPM");

		// The five tutorial maps are added in numeric order, and DataManager keeps them in that
		// order.
		DataManager.AddHelpMapJo(new JSONObject(ab.LoadAsset<TextAsset>("helpMapData1").text));
		DataManager.AddHelpMapJo(new JSONObject(ab.LoadAsset<TextAsset>("helpMapData2").text));
		DataManager.AddHelpMapJo(new JSONObject(ab.LoadAsset<TextAsset>("helpMapData3").text));
		DataManager.AddHelpMapJo(new JSONObject(ab.LoadAsset<TextAsset>("helpMapData4").text));
		DataManager.AddHelpMapJo(new JSONObject(ab.LoadAsset<TextAsset>("helpMapData5").text));

		HelpManager.GetInstance().SetHelpData(new JSONObject(ab.LoadAsset<TextAsset>("helpInfo").text));

		DataManager.LoadAllGameData(new JSONObject(gameData.text));

		LoadClientConfig(delegate ()
		{
			LoadGameInfoData();

            // Approval override from the bundle: the entry whose "version" matches Version
            // supplies "review". "1" sets isApprove, "0" clears it, and any other value leaves it.
            // With no matching entry, the default "1" sets it. This runs after
            // ClientConfigCallback has already applied approve-mode UI from the server's
            // is_approve.
            JSONObject tempJO = new JSONObject(gameconfig.ToString());
            string tempStr = "1";
            for (int i = 0; i < tempJO["data"].Count; i++)
            {
                if (tempJO["data"][i]["version"].ToString() == Version)
                {
                    tempStr = tempJO["data"][i]["review"].ToString();
                }
            }

            if (tempStr == "1")
            {
                isApprove = true;
            }
            else if (tempStr == "0")
            {
                isApprove = false;
            }

        });
	}

    private JSONObject configJo;
    private bool isAddGold = false;

    // 获取配置
    void LoadClientConfig(Action onComplete)
    {
        // Retries every 5 seconds until the request succeeds. onComplete runs only after
        // ClientConfigCallback has applied the response.
        Debug.Log("------------LoadClientConfig  ");
        JSONObject data = new JSONObject();
        RequestUtils.Request("client/conf", data,
        (jo) =>
        {
            ClientConfigCallback(jo);
            if (onComplete != null)
            {
                onComplete();
            }
        },
        (code, error) =>
        {
            Debug.LogError(error);
            LeanTween.delayedCall(5, () => LoadClientConfig(onComplete));
        });
    }

    /// <summary>
    /// Applies the client config. The heartbeat settings, the merge-reward tables, the level
    /// weights and the interstitial ad settings are read from it. In approve mode, money features
    /// are hidden. Finally it adds the START_GAME listener and makes the first OnLoadComplet call.
    /// </summary>
    public void ClientConfigCallback(JSONObject jo)
    {
        Debug.Log("----------------------ClientConfigCallback  " + jo.ToString());
        if (!Constant.IsNullStr(jo.ToString()))
        {
            ConfigJo = jo;
            isApprove = Constant.IntToBool(int.Parse(jo["is_approve"].ToString()));
			heartDuration = jo["heart_duration"].ToFloat();
			heartGoldIncrement = jo["heart_gold_increment"].ToFloat();
            GameCtrl.GetInstance().successUI.GetComponent<SuccessUI>().CONTINUE_CLICK_FREE_BTN_NUM_MAX = jo["full_ad_continue_click_normal_reward_max"].ToInt();
            // merge_reward arrives as a JSON string with escape backslashes. They are stripped
            // before parsing. Its "golds" rows become [gold, poolThreshold] pairs for GetGold, and
            // "rates" holds the combo multipliers.
            JSONObject mergeJO = new JSONObject(jo["merge_reward"].str.Replace("\\", ""));
            StatisticsConfig.MERGE_GOLD_WEIGHT = new int[mergeJO["golds"].Count, 2];
            StatisticsConfig.CONTINUE_MERGE_RATES = new int[mergeJO["rates"].Count];
            StatisticsConfig.POOL_GOLD_PERCEN = mergeJO["pool_gold_percent"].ToFloat();
            if (jo.HasField("level_data"))
            {
                DataManager.SetNormalModeCreateballLevelWerght(jo["level_data"]);
            }

            for (int i = 0; i < mergeJO["golds"].Count; i++)
            {
                // Every row is copied using the width of row 0, and the table has room for two
                // columns.
                for (int j = 0; j < mergeJO["golds"][0].Count; j++)
                {
                    StatisticsConfig.MERGE_GOLD_WEIGHT[i, j] = mergeJO["golds"][i][j].ToInt();
                }
            }
            for (int i = 0; i < mergeJO["rates"].Count; i++)
            {
                StatisticsConfig.CONTINUE_MERGE_RATES[i] = mergeJO["rates"][i].ToInt();
            }


            DataManager.InsterAdConfig = JsonUtility.FromJson<InsterAdConfig>(jo.ToString());
            Debug.Log("---------------------------InsterAdConfig " + DataManager.InsterAdConfig);
        }

        // Approve mode hides withdraw, tasks, wheel, pool, medals and red packets, narrows the
        // coin bar to 335, and marks the tutorial as done.
        if (GameMain.GetInstance().isApprove)
        {
            GameCtrl.GetInstance().settingUI.GetComponent<SettingUI>().InitApproveUI();
            IsShowRankBtn = false;
            desktop.rankingListBtn.gameObject.SetActive(IsShowRankBtn);
            withdrawBtn.gameObject.SetActive(false);
            taskBtn.gameObject.SetActive(false);
            turntableBtn.gameObject.SetActive(false);
            poolGoldBtn.gameObject.SetActive(false);
            medalGroup.gameObject.SetActive(false);
            onlienREBtn.Hide();
            onlienRE2Btn.Hide();
            Vector2 size = coinBarBg.GetComponent<RectTransform>().sizeDelta;
            size.x = 335;
            coinBarBg.GetComponent<RectTransform>().sizeDelta = size;
            HelpManager.StepNum = HelpManager.HelpState.HelpOver;

			// && binds tighter than ||. The guidelines open either when they have never been
			// shown, or after an exit on disagreement when the protocol was never accepted.
			if (isShowProtocol && PlayerPrefs.GetInt("showdProtocol", 0) == 0 ||
				isShowProtocol && isDisagreeProtocolExit && PlayerPrefs.GetInt("isProtocolOK", 0) == 0)
			{
				GameCtrl.GetInstance().OpenProtectionGuidelinesUI();
			}
		}

		EventBus.GetInstance().AddListener(EventDef.START_GAME, delegate (object res)
		{
            errorText.text = "100%";
            GameCtrl.GetInstance().SetLoadingProgress(1);
            GameCtrl.GetInstance().CloseLoadingUI();
        });

        // First of the two OnLoadComplet calls, made after the START_GAME listener above is
        // registered.
        OnLoadComplet();
	}

	/// <summary>
	/// Stops play and the heartbeat, then shows a toast and the error UI. A positive dTime selects
	/// the timeout message. Debug builds append the original message.
	/// </summary>
	public void GameAbnormal(string msg="", float dTime=0)
	{
		GAME_STATE = GameState.STOP;
		SentManager.GetInstance().StopSendHeart();
		Debug.LogError("-------------------------GameAbnormal-游戏异常 "+ msg+ "  dTime "+dTime);
		string cause = msg;

		if (dTime > 0)
		{
			msg = "网络连接超时,请检查网络后重试。 dTime "+dTime;
			if (Debug.isDebugBuild)
			{
				msg = msg + "msg: " + cause;
			}
			GameCtrl.GetInstance().OpenToastUI(msg, "");
			GameCtrl.GetInstance().OpenErrorInfoUI(msg);
			return;
		}

		msg = "网络不稳定,请检查网络后重试。";
		if (Debug.isDebugBuild)
		{
			msg = msg + cause;
		}
		GameCtrl.GetInstance().OpenToastUI(msg, "");
		GameCtrl.GetInstance().OpenErrorInfoUI(msg);
	}

	/// <summary>
	/// True as soon as any ball on the board has a non-zero velocity.
	/// </summary>
	public bool HasMoveBall()
	{
		for (int i = 0; i < desktop.ballGroup.childCount; i++)
		{
			if (desktop.ballGroup.GetChild(i).GetComponent<Ball>().rigidBody.velocity.magnitude > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 复活
	/// </summary>
	public void ReviveGame()
	{
		// Revive keeps the stage but clears map data and the board, so the isClear slide refills
		// BallHasNum to BALL_NUM.
		DataManager.ClearMapData();
		InitMap(Stage, true);
	}

	/// <summary>
	/// 重新开始游戏
	/// </summary>
	public void RestartGame()
	{
		// Restart goes back to stage 1 with a cleared board, after the ad check with the restart
		// delay and rate. STOP does not block InitMap, which rejects only MOVE_MAP.
		GAME_STATE = GameState.STOP;
		SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.restart_ad_delay, DataManager.InsterAdConfig.restart_ad_rate, "restart_ad");
		DataManager.ClearMapData();
        InitMap(1,true);
    }

    /// <summary>
    /// 重启游戏
    /// </summary>
    public static void ReloadGame()
    {
        // Full reset: stops the heartbeat, cancels all tweens (including pending delayed calls),
        // clears DataManager and reloads "OneScene". Awake and Start then rebuild everything.
        Debug.Log("-------------------------ReloadGame");
        SentManager.GetInstance().StopSendHeart();
        LeanTween.cancelAll();
        DataManager.Clear();
        GC.Collect();
        SceneManager.LoadScene("OneScene");
    }

    /// <summary>
    /// 返回普通模式
    /// </summary>
    public static void BackNormalGame()
    {
        // Forces normal mode and adds a handler that opens the ranking list with false when
        // OnLoadComplet emits "--open-rankinglist-ui--", then reloads the scene.
        Constant.GAME_RUN_MODE_STATE = Constant.GameRunMode.normal;
        EventBus.GetInstance().AddListener("--open-rankinglist-ui--", delegate (object o)
        {
            GameCtrl.GetInstance().OpenRankingListUI(false);
        });
        ReloadGame();
    }

    /// <summary>
    /// 游戏是否将要结束
    /// </summary>
    /// <returns></returns>
    public bool IsGameWillEnd()
    {
        // True for READY_SUCCESS, SEND_SUCCESS, SUCCESS, SEND_FAIl and FAIL. Menu buttons use it
        // to ignore clicks while a result is pending or shown.
        return GAME_STATE >= GameState.READY_SUCCESS && GAME_STATE <= GameState.FAIL;
    }

    /// <summary>
    /// 点击设置按钮
    /// </summary>
    void OnClickSettingBtn()
    {
		if (IsGameWillEnd())
		{
			return;
		}

		GameCtrl.GetInstance().OpenSettingUI();
    }

	/// <summary>
	/// 点击存钱罐按钮
	/// </summary>
	void OnClickPoolGoldBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		// Passes whether a stage is in progress, so the pool UI knows if it opened mid-play.
		GameCtrl.GetInstance().OpenPoolGoldUI(GAME_STATE == GameState.START);
	}

	void OnClickTaskBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		GameCtrl.GetInstance().OpenTaskUI().GetComponent<TaskUI>().OnClickLevelTaskBtn();
	}

	/// <summary>
	/// 点击提现按钮
	/// </summary>
	void OnClickWithdrawBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		GameCtrl.GetInstance().OpenWithdrawUI();
	}

    /// <summary>
    /// 点击挑战按钮
    /// </summary>
    void OnClickTurntableBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		Debug.Log("-----------------------OnClickTurntableBtn  ");
		GameCtrl.GetInstance().OpenLuckyTurntableUI();
	}

    /// <summary>
    /// 点击邀请按钮
    /// </summary>
    void OnClickInviteBtn()
    {
		if (IsGameWillEnd())
		{
			return;
		}
		Debug.Log("-----------------------OnClickInviteBtn  ");
		GameCtrl.GetInstance().OpenInviteUI();
    }

	/// <summary>
	/// 限时好礼
	/// </summary>
	void OnClickLimitedRewardBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		Debug.Log("-----------------------OnClickLimitedRewardBtn  ");
		SentManager.GetInstance().ShowCBD();
	}

	/// <summary>
	/// 高额补贴
	/// </summary>
	void OnClickHighRewardBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		Debug.Log("-----------------------OnClickHighRewardBtn  ");
		SentManager.GetInstance().ShowXW();
	}

	/// <summary>
	/// 赚钱任务
	/// </summary>
	void OnClickCoinTaskBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		Debug.Log("-----------------------OnClickCoinTaskBtn  ");
		SentManager.GetInstance().ShowMG();
	}



	void OnClickFlyBoxBtn()
	{
		if (IsGameWillEnd())
		{
			return;
		}
		GameCtrl.GetInstance().OpenFlyBoxUI();
	}

	/// <summary>
	/// Both red-packet buttons share this handler. The clicked button is passed on so the envelope
	/// UI knows which one opened it.
	/// </summary>
	void OnClickOnlienREBtn(OnlienREBtn oBtn)
	{
		if (IsGameWillEnd())
		{
			return;
		}
		GameCtrl.GetInstance().OpenRedEnvelopeUI(oBtn);
	}

    /// <summary>
    /// 准备炸弹球
    /// </summary>
    public void ReadyBombBall()
    {
        // isNow skips the normal delay. A bomb or rainbow ball already on the launcher is kept
        // rather than replaced.
        Debug.Log("-----------------------ReadyBombBall  ");
        CreateReadyBall(Constant.BOMBBALL_LEVEL,true);
    }

    /// <summary>
    /// 准备炸彩虹球
    /// </summary>
    public void ReadyRainbowBall()
    {
        Debug.Log("-----------------------ReadyRainbowBall  ");
        CreateReadyBall(Constant.RAINBOWBALL_LEVEL,true);
    }

    /// <summary>
    /// Robot aim: picks the non-ready ball of the ready ball's level that is nearest the launcher.
    /// minDis == 0 marks that none has been found yet. With no match, it aims at a random point
    /// below the board centre.
    /// </summary>
    void TestRot()
	{
        if (GAME_STATE != GameState.START || ReadyBall == null)
        {
            return;
        }
		Vector2 jP = new Vector2(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2.5f, -1f));
		float minDis = 0;
		if (desktop.ballGroup.childCount > 0)
		{
			for (int i = 0; i < desktop.ballGroup.childCount; i++)
			{
				Ball tempB = desktop.ballGroup.GetChild(i).GetComponent<Ball>();
				if (tempB.level == ReadyBall.level && tempB.GetBallState() != Ball.BallState.READY)
				{
					float dis = (tempB.transform.position - desktop.launcher.transform.position).magnitude;
					if ((minDis > 0 && dis < minDis) || minDis == 0)
					{
						minDis = dis;
						jP = tempB.transform.position;
					}
				}
			}
		}

		desktop.launcher.SetMouseP(jP);
		desktop.launcher.HideLien();
	}

	/// <summary>
	/// 创建一颗准备球
	/// </summary>
	public void CreateReadyBall(int level, bool isNow = false, Action onComplete = null)
	{
		// Does nothing after success or with no balls left. isCreatingReadyBall stays true until
		// the scale-in finishes, which blocks OnClickDesktop and stops AddBallHasNum from starting
		// a second creation.
		if (GAME_STATE == GameState.SUCCESS ||
		    BallHasNum == 0)
		{
			return;
		}
        isCreatingReadyBall = true;
		float waitTime = readyTime * 0.9f;
		if (isNow)
		{
			waitTime = 0;
		}
		LeanTween.delayedCall(waitTime, () =>
		{
			// An existing normal ready ball is destroyed and replaced. A bomb or rainbow ball
			// aborts the creation so a bought prop is never lost.
			if (ReadyBall != null)
			{
                if (ReadyBall.level == Constant.BOMBBALL_LEVEL || ReadyBall.level == Constant.RAINBOWBALL_LEVEL)
                {
                    isCreatingReadyBall = false;
                    return;
                }
                ReadyBall.GetComponent<Ball>().Destroy();
            }
            

            // The ball is made Static at the launcher and starts 10 local units below it at zero
            // scale, then grows in place.
            ReadyBall = Instantiate(ballPrf, desktop.readyBallP.transform);
			ReadyBall.ChengeState(Ball.BallState.READY);
			ReadyBall.transform.localScale = Vector3.zero;

			ReadyBall.Init(level);
			ReadyBall.rigidBody.bodyType = RigidbodyType2D.Static;
			ReadyBall.transform.position = desktop.launcher.transform.position;

			ReadyBall.transform.localPosition += Vector3.down * 10;

            LeanTween.scale(ReadyBall.gameObject, Vector3.one, readyTime * 0.1f).setOnComplete(() => {
                isCreatingReadyBall = false;
                if (onComplete!=null)
                {
                    onComplete();
                }
            });
        });
	}

    /// <summary>
    /// 创建一个会动的球
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="lP">L p.</param>
    /// <param name="v">The velocity.</param>
    Ball CreateMoveBall(int level, Vector3 lP, Vector3 v)
    {
        // Velocity and MOVE state are applied only after the 0.1 s scale-in. Maxlevel and the
        // success check are updated at that point too, so a merged ball counts only once it has
        // appeared.
        Ball tempB = Instantiate(ballPrf, desktop.ballGroup);
        tempB.Init(level);
        tempB.transform.localScale = Vector3.zero;
        tempB.transform.localPosition = lP;
        LeanTween.scale(tempB.gameObject, Vector3.one, 0.1f).setOnComplete(() =>
        {
            tempB.ChengeState(Ball.BallState.MOVE);
            tempB.rigidBody.velocity = v;
            if (level > Maxlevel)
            {
                Maxlevel = level;
            }
            CheckSuccess();
        });
        return tempB;
    }

    private bool isCreatingReadyBall = false;

    /// <summary>
    /// 检测是否通关
    /// </summary>
    bool CheckSuccess ()
	{
		// Maxlevel is only a quick gate. The scan finds an actual ball at or above the target
		// level. Normal mode reports success to the server. Time mode advances Stage and slides to
		// the next board at once. Returns true when a qualifying ball was found.
		if (Maxlevel >= desktop.targetBall.level && GAME_STATE != GameState.SEND_SUCCESS)
		{
			// 找到击中的球
			for (int i = 0; i < desktop.ballGroup.childCount; i++)
			{
				Ball tempB = desktop.ballGroup.GetChild(i).GetComponent<Ball>();
				if (tempB.level >= desktop.targetBall.level)
				{
					switch (Constant.GAME_RUN_MODE_STATE)
					{
						case Constant.GameRunMode.normal:
							//发送服务器关数 
							SendSuccess(tempB);
							break;
						case Constant.GameRunMode.time:
							Stage++;
							NextStage();
							break;
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 发送心跳及当前数据
	/// </summary>
	/// <param name="b"></param>
    void SendSuccess(Ball b)
    {
        // SEND_SUCCESS is set first, so later CheckSuccess calls skip while the report is in
        // flight. Without a heartbeat index it fetches one and calls itself again. It stops the
        // heartbeat and posts the heart data. An error shows a toast and reloads the scene after 5
        // s.
        Debug.Log("-----------SendSuccess");
        GAME_STATE = GameState.SEND_SUCCESS;
        if (!SentManager.CheckHasHeartIndex())
        {
            SentManager.GetHeartIndex(() => {
                Debug.Log("--------GetHeartIndex----SendSuccess");
				SendSuccess(b);
            });
            return;
        }

        if (GAME_STATE == GameState.SUCCESS)
        {
            return;
        }
        SentManager.GetInstance().StopSendHeart();
        isSendHeart = true;

        bool hasMove;
        JSONObject jsonD = DataManager.GetHeartData(out hasMove, false);
        RequestUtils.Request("game/stage/base/success", jsonD, delegate (JSONObject res) {
            Debug.Log("---------------------------STAGE_SUCCESS res "+ res.ToString());
            Success(b, res);
        },
        delegate (int code, string error)
        {
            GameCtrl.GetInstance().OpenToastUI("数据更新，游戏准备重新加载","");
            
            LeanTween.delayedCall(5, () =>
            {
                ReloadGame();
            });
        });
    }

    public bool CheckFail()
    {
        // Fails only when no balls remain and no failure report is already running. Returns true
        // only on the call that starts the report.
        if (BallHasNum > 0 || GAME_STATE == GameState.SEND_FAIl)
        {
            return false;
        }
        GAME_STATE = GameState.SEND_FAIl;
        if (!SentManager.CheckHasHeartIndex())
        {
            SentManager.GetHeartIndex(() => {
                SendFail();
            });
        }
        else
        {
            SendFail();
        }
        return true;
    }
    void SendFail()
    {
            // The ball count is checked again, because a 5 s retry may run after balls were
            // refunded. In that case nothing is sent.
            if (BallHasNum <= 0)
            {
                SentManager.GetInstance().StopSendHeart();
                isSendHeart = true;
                
                bool hasMove;
                JSONObject jsonD = DataManager.GetHeartData(out hasMove, false);
                RequestUtils.Request("game/stage/base/fail", jsonD, delegate (JSONObject res) {
                    Fail(res);
                },
                delegate (int code, string error)
                {
                    GameCtrl.GetInstance().OpenToastUI("数据更新，准备重试", "");
                    LeanTween.delayedCall(5, () =>
                    {
                        SendFail();
                    });
                });
            }
    }

	/// <summary>
	/// 失败
	/// </summary>
	/// <param name="data"></param>
	void Fail(JSONObject data)
	{
        // Captures the best combos, marks FAIL, and opens the simple or full fail UI depending on
        // approve mode.
        AllBallStop();
		SettlementData();
        GAME_STATE = GameState.FAIL;
        if (isApprove)
        {
            GameCtrl.GetInstance().OpenSimpleFailUI(data);
        }
        else
        {
            GameCtrl.GetInstance().OpenFailUI(data);
        }

        AudioCtrl.GetInstance().PlayFailAudio();
	}


	/// <summary>
	/// 下一关
	/// </summary>
	public void NextStage()
	{
		// Uses the current Stage. Time mode's CheckSuccess increments Stage first, and other
		// callers are expected to have set it.
		InitMap(Stage);
	}



	/// <summary>
	/// 添加球数
	/// </summary>
	public void AddBallHasNum(int num)
    {
		// When no ready ball exists or is being made and the tutorial is over, a new one is
		// created right away. Otherwise only the count changes and the next CreateReadyBall picks
		// it up.
		if (!isCreatingReadyBall && ReadyBall == null && HelpManager.StepNum == HelpManager.HelpState.HelpOver)
        {
            BallHasNum += num;
            CreateReadyBall(GetBallLevel(Stage), true);
        }
        else
        {
            BallHasNum += num;
        }
    }
    /// <summary>
    /// 检测球数是否正确
    /// </summary>
    public void CheckBallHasNum()
	{
		// Expected count is BALL_NUM minus the balls on the board. If that is positive and
		// differs, the difference is added, which can be negative. For example, 3 balls on the
		// board and BallHasNum at BALL_NUM - 5 gives +2.
		if (BallHasNum != Constant.BALL_NUM - desktop.ballGroup.childCount && Constant.BALL_NUM - desktop.ballGroup.childCount > 0)
		{
			AddBallHasNum(Constant.BALL_NUM - desktop.ballGroup.childCount - BallHasNum);
		}
    }
    // 所有球停止运动
    public void AllBallStop()
    {
    }



    /// <summary>
    /// 通关
    /// </summary>
    void Success(Ball b, JSONObject data)
	{
		// Runs once per stage, guarded by SUCCESS. It refunds a ball and freezes the winning ball,
		// then plays the jump effect toward the target. After the jump it records settlement,
		// removes the ball, and opens the success UI 0.8 s later with the server's gold, pos and
		// ad_count.
		if (GAME_STATE == GameState.SUCCESS)
		{
			return;
		}
		GAME_STATE = GameState.SUCCESS;
		Debug.Log(" is successis successis successis successis successis successis success");
        AddBallHasNum(1);
        b.ChengeState(Ball.BallState.STATIC);
        // 目标球跳起来
        AllBallStop();
		EffectsManager.GetInstance().BallJump(b.gameObject, b.transform.localScale, b.transform.position, desktop.targetBall,
        delegate()
        {
			SettlementData();
            EffectsManager.GetInstance().PlayMergeEffects(b.transform.localPosition, 2);
                b.GetComponent<Ball>().Destroy();
				SuccessUI.UIParams p = new SuccessUI.UIParams() { 
					gold = data["gold"].ToInt(),
					pos = data["pos"].str,
					ad_count = data["ad_count"].ToInt(),
					data = GameSettlementData
				};
                LeanTween.delayedCall(0.8f, () =>
                {
                    if (isApprove)
                    {
						GameCtrl.GetInstance().OpenSimpleSuccessUI(p);
                    }
                    else
                    {
						GameCtrl.GetInstance().OpenSuccessUI(p);
                    }
                });
                AudioCtrl.GetInstance().PlayTargetBallAudio();
                AudioCtrl.GetInstance().PlaySuccessAudio();
            }
        );
	}

	/// <summary>
	/// 合并球
	/// </summary>
	public void MergeBall(Ball ball1, Ball ball2)
    {
        // Ignored unless both balls are free and play is in START. A merge that will produce the
        // target level switches to READY_SUCCESS, which blocks further merges and shots until the
        // result. Both balls lose their colliders, become Static and tween to their midpoint. When
        // the tween ends, the new ball (ball1.level + 1) is created there, and counters, rewards
        // and score are updated.
        if (ball1.GetBallState() == Ball.BallState.MERGE || ball2.GetBallState() == Ball.BallState.MERGE
			|| ball1.GetBallState() == Ball.BallState.READY || ball2.GetBallState() == Ball.BallState.READY
			|| GAME_STATE != GameState.START)
        {
            return;
        }
		if (ball1.level == desktop.targetBall.level - 1 || ball2.level == desktop.targetBall.level - 1)
		{
			GAME_STATE = GameState.READY_SUCCESS;
		}
        ball1.ChengeState(Ball.BallState.MERGE);
        ball2.ChengeState(Ball.BallState.MERGE);
        Vector3 cP = (ball1.transform.localPosition + ball2.transform.localPosition) * 0.5f;
        // The new ball takes the faster ball's velocity. If both are under 0.5, it takes the
        // faster one's direction at mergeVRate. A speed of 0.3 along x gives 3 along x.
        Vector3 tempV = ball1.rigidBody.velocity.magnitude > ball2.rigidBody.velocity.magnitude ? ball1.rigidBody.velocity : ball2.rigidBody.velocity;
        if (ball1.rigidBody.velocity.magnitude < 0.5f)
        {
            if (ball2.rigidBody.velocity.magnitude < 0.5f)
            {
                tempV = ball1.rigidBody.velocity.magnitude > ball2.rigidBody.velocity.magnitude ?
                    ball1.rigidBody.velocity.normalized * mergeVRate : ball2.rigidBody.velocity.normalized * mergeVRate;
            }
        }

		ball1.GetComponent<CircleCollider2D>().enabled = false;
		ball2.GetComponent<CircleCollider2D>().enabled = false;
        ball1.rigidBody.bodyType = RigidbodyType2D.Static;
        ball2.rigidBody.bodyType = RigidbodyType2D.Static;
        LeanTween.moveLocal(ball1.gameObject, cP, mergeMoveTime);
        LeanTween.moveLocal(ball2.gameObject, cP, mergeMoveTime);
        Vector3 ball1P = ball1.transform.position;
        LeanTween.delayedCall(mergeMoveTime, () =>
        {
            // 合并成功
            mergeNum++;

            continueMergeNum++;

            AudioCtrl.GetInstance().PlayMergeAudio(continueMergeNum);
            // Each merge refunds one shot, so chains of merges extend the stage.
            AddBallHasNum(1);

			if (!isMerge)
			{
				isMerge = true;
				exactContinueMergeNum++;
				if (exactContinueMergeNum == 2)
				{
					GameSettlementData.TotalExactContinueMergeNum++;
				}
			}
			CheckContinueMerge();
			switch (Constant.GAME_RUN_MODE_STATE)
			{
				case Constant.GameRunMode.normal:
					SettlementCoinAndGold(continueMergeNum, ball1P);
					break;
				case Constant.GameRunMode.time:
					TimeModeGame.GetInstance().SettlementTimeModeScore(continueMergeNum, ball1.level == Constant.RAINBOWBALL_LEVEL || ball2.level == Constant.RAINBOWBALL_LEVEL);
					break;
			}

			// A pending "sentHeart" handler takes over if it exists. Otherwise normal mode sends a
			// heartbeat once the heartbeat interval has passed.
			if (!GameCtrl.Handlers.InvokeKeyAndRemove("sentHeart") && Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal)
            {
                // 发送心跳
                SentManager.GetInstance().CheckHeartDurationSendHeart();
            }
			Ball tempB = CreateMoveBall(ball1.level + 1, cP, tempV);
			EffectsManager.GetInstance().PlayMergeEffects(tempB.transform.localPosition + Vector3.down * 100,continueMergeNum);
			// Chain depth is the larger parent count plus one. For parents at 1 and 0 the result
			// is 2, and the first ball reaching 2 adds to TotalOrderMergeNum.
			tempB.OrderMergeNum = ball1.OrderMergeNum > ball2.OrderMergeNum ? ball1.OrderMergeNum + 1 : ball2.OrderMergeNum + 1;
			if (tempB.OrderMergeNum == 2)
			{
				GameSettlementData.TotalOrderMergeNum++;
			}
			orderMergeBallList.Add(tempB);
			if (ball1 != null)
			{
				ball1.GetComponent<Ball>().Destroy();
			}
			if (ball2 != null)
			{
				ball2.GetComponent<Ball>().Destroy();
			}

			// Each merge scores 1, plus the chain depth when it is at least 2, plus the fired
			// ball's PinNum when that is at least 2. CheckContinueMerge adds another point for
			// combos of 2 or more.
			Score += 1;
			if (tempB.OrderMergeNum >= 2)
			{
				Score += tempB.OrderMergeNum;
			}
			if (fireBall.PinNum >= 2)
			{
				Score += fireBall.PinNum;
				GameSettlementData.BestPinNum = fireBall.PinNum;
				GameSettlementData.TotalPinNum++;
			}
		});
        sentManager.SetVibrator(50);
    }

	/// <summary>
	/// 结算金币和功勋值
	/// </summary>
	/// <param name="_continueMNum"></param>
	public void SettlementCoinAndGold(int _continueMNum, Vector3 ball1P)
	{
		// Splits the merge gold between the pool and coins. With 40 gold and a 25 percent pool
		// share, 10 goes to the pool and 30 to coins. The coin share is computed before
		// AddPoolGold applies its own skip and cap. IsAddGold is true only during this call.
		IsAddGold = true;
		int addedGold = GetGold(_continueMNum);
		int poolAddGold = Mathf.FloorToInt(addedGold * StatisticsConfig.POOL_GOLD_PERCEN * 0.01f);
		AddPoolGold(poolAddGold, ball1P);
		AddCoin(addedGold - poolAddGold);
		GameSettlementData.AddHits(_continueMNum);
		IsAddGold = false;
	}

	/// <summary>
	/// 根据连续击中数计算奖励金币
	/// </summary>
	/// <param name="cmn"></param>
	/// <returns></returns>
	public int GetGold(int cmn)
	{
		// 找出在哪个连续击中数内
		int tempGold = 0;
		// Uses the first row whose threshold is above TodayPoolGold, then the combo multiplier.
		// With rows [10,100],[5,300] and today's pool at 150, the base is 5. With rates [1,2,3],
		// combo 2 uses rates[1] and gives 10. Combo 3 is not below the length, so the last rate
		// gives 15. No matching row yields 0. cmn is at least 1 here.
		for (int i = 0; i < StatisticsConfig.MERGE_GOLD_WEIGHT.GetLength(0); i++)
		{
			if (TodayPoolGold < StatisticsConfig.MERGE_GOLD_WEIGHT[i, 1])
			{
				tempGold = StatisticsConfig.MERGE_GOLD_WEIGHT[i, 0];
				break;
			}
		}
		//倍增器 计算
		if (cmn < StatisticsConfig.CONTINUE_MERGE_RATES.Length)
		{
			tempGold *= StatisticsConfig.CONTINUE_MERGE_RATES[cmn - 1];
		}
		else
		{
			tempGold *= StatisticsConfig.CONTINUE_MERGE_RATES[StatisticsConfig.CONTINUE_MERGE_RATES.Length - 1];
		}

		return tempGold;
	}


	/// <summary>
	/// 增加金币
	/// </summary>
	/// <param name="num"></param>
	public void AddCoin(int num)
	{
		// Zero or negative amounts are ignored, so clipped rewards never subtract coins or play
		// the effect.
		if (num <= 0)
		{
			return;
		}
		CoinNum += num;
		EffectsManager.GetInstance().ShowAddCoinEffect(this.coinText.transform.position, num);
	}

	/// <summary>
	/// 添加奖池金币
	/// </summary>
	/// <param name="num"></param>
	private void AddPoolGold(int num, Vector3 ballP)
	{
		// Adds nothing while yesterday's pool is still unclaimed. Otherwise the amount is clamped
		// to the daily cap: with cap 500 and 490 already saved, 30 becomes 10. A clamp that leaves
		// 0 or less adds nothing.
		if (YesterdayPoolGold > 0)
		{
			return;
		}

		if (TodayPoolGold + num> DayMaxPoolGold)
		{
			num = DayMaxPoolGold - TodayPoolGold;
		}

		if (num <= 0)
		{
			return;
		}


        GameSettlementData.poolGold += num;
		GameSettlementData.HeartPoolGold += num;
		TodayPoolGold += num;
		if (!isApprove)
		{
			// The fly-to-button effect and gold popup play only outside approve mode. The totals
			// update either way.
			EffectsManager.GetInstance().FlyGoldEffect(ballP, poolGoldBtn.transform.position, delegate ()
			{
				EffectsManager.GetInstance().ShowPoolGoldEffect(poolGoldBtn.transform.position, num);
			});
		}
	}

	private void CheckContinueMerge()
	{
		// The first time a shot's combo reaches 2 is counted once. Every merge at 2 or more adds a
		// point and shows the combo text.
		if (continueMergeNum == 2)
		{
			GameSettlementData.TotalContinueMergeNum++;
		}
		if (continueMergeNum >= 2)
		{
			Score += 1;
			EffectsManager.GetInstance().ShowContinueMergeText(continueMergeNum);
		}
	}

	void StartHelpTime()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Loading progress updates even before play. Multi-touch frames are skipped entirely.
		// Input and the help timer run only in START after the tutorial.
		if (GameCtrl.GetInstance().loadingUI.activeSelf && bundleProgress != null)
		{
			GameCtrl.GetInstance().SetLoadingProgress(bundleProgress.GetProgress());
		}

		// 双点触控时禁止操作
		if (Input.touchCount > 1)
		{
			return;
		}

		if (GAME_STATE != GameState.START || HelpManager.StepNum !=  HelpManager.HelpState.HelpOver)
		{
			return;
		}

		if (Input.touchCount == 0)
		{
			// Mouse input has no touches, so on desktop the timer keeps running until a mouse
			// press resets it.
			helpTime += Time.deltaTime;

			if (desktop.ballGroup.childCount < 2 && helpTime >= HELP_TIME_OUT)
			{
				HelpManager.GetInstance().HandSlideGuide();
			}
		}
		else
		{
			helpTime = 0;
		}

		if (Input.GetMouseButtonDown(0))
		{
			helpTime = 0;
			if (GameCtrl.GetInstance().HasOpenSomeUI())
			{
				return;
			}
			HelpManager.GetInstance().StopMouseMove();

			sTWPMouseP = mainCam.ScreenToWorldPoint(Input.mousePosition);
			ray2d.origin = sTWPMouseP;
			ray2d.direction = Vector2.zero;

			// A zero direction makes RaycastAll report the colliders at the pressed point. Aiming
			// starts only when the board background is hit and no "button"-tagged collider is.
			tempInfoArray = Physics2D.RaycastAll(ray2d.origin, ray2d.direction);
			if (tempInfoArray.Length != 0)
			{
				bool hasButton = false;
				bool hasDesktopBg = false;

				foreach (RaycastHit2D item in tempInfoArray)
				{
					if (item.transform.gameObject.CompareTag("button"))
					{
						hasButton = true;
					}
					if (item.transform.gameObject.CompareTag("desktopBg"))
					{
						hasDesktopBg = true;
					}
				}
				if (!hasButton && hasDesktopBg)
				{
					isDrage = true;
					// 显示引导线
					desktop.launcher.ShowLien();
					desktop.launcher.SetMouseP(sTWPMouseP);
				}
			}
		}
		if (Input.GetMouseButton(0))
		{
			if (isDrage)
			{

				sTWPMouseP = mainCam.ScreenToWorldPoint(Input.mousePosition);
				desktop.launcher.SetMouseP(sTWPMouseP);
			}

		}


		// 抬起
		if (Input.GetMouseButtonUp(0))
		{

			// Release fires only if the press started an aim. Drags begun on buttons never fire.
			if (isDrage)
			{
				// 发射
				OnClickDesktop();
				// 取消
				CancelDesktopDrage(true);
			}
		}

		// 按两下关闭
		quitTime += Time.deltaTime;
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (quitTime < ON_QUIT_TIME) Application.Quit();
			else
			{
				quitTime = 0;
				GameCtrl.GetInstance().OpenToastUI("再次点击后退键退出游戏!", "");
			}
		}
	}

	/// <summary>
	/// Clearing isDrage stops Update from moving the aim or firing on release.
	/// </summary>
	public void CancelDesktopDrage(bool isHideLien = true)
	{
		isDrage = false;
		if (isHideLien)
		{
			desktop.launcher.HideLien();
		}
	}

	/// <summary>
	/// 结算数据
	/// </summary>
	public void SettlementData()
	{
		// Copies the current streak counters into GameSettlementData as the reported best values.
		GameSettlementData.BestContinueMergeNum = continueMergeNum;
		GameSettlementData.BestExactContinueMergeNum = exactContinueMergeNum;
	}

	/// <summary>
	/// 初始化结算数据
	/// </summary>
	public void InitSettlementData()
	{
		// Called at every board build, so combo streaks never carry across stages.
		continueMergeNum = 0;
		exactContinueMergeNum = 0;
	}


	/// <summary>
	/// Fires the ready ball when play is in START, balls remain and no ready ball is being made.
	/// The isMerge test keeps the exact-streak count only if the previous shot merged. It then
	/// spends a ball, resets the combo, moves the ball into ballGroup, applies one force impulse
	/// along the aim, records it as fireBall and queues the next ready ball.
	/// </summary>
	public void OnClickDesktop()
	{
		if (GAME_STATE != GameState.START 
            || BallHasNum <= 0
		    || isCreatingReadyBall)
		{
			return;
		}

		if (ReadyBall != null)
		{

			// 初始化统计数据
			// 所有结算数据 
			SettlementData();
			// 已经合并的 连续合并不初始化
			if (isMerge)
			{
				isMerge = false;
			}
			// 刚发射的球发生了撞击后 初始化精准合并统计数据
			else
			{
				exactContinueMergeNum = 0;
			}
            hasMoveBall = true;
            BallHasNum--;
            FireBallNum++;
            continueMergeNum = 0;
            ReadyBall.transform.SetParent(desktop.ballGroup);
			ReadyBall.rigidBody.bodyType = RigidbodyType2D.Dynamic;
			ReadyBall.rigidBody.AddForce(desktop.launcher.GetLienDirection() * BallForce);
            ReadyBall.ChengeState(Ball.BallState.MOVE);
            fireBall = ReadyBall;
            ReadyBall = null;
            for (int i = 0; i < orderMergeBallList.Count; i++)
            {
                orderMergeBallList[i].OrderMergeNum = 0;
            }
            orderMergeBallList.Clear();
			if (HelpManager.StepNum == HelpManager.HelpState.HelpOver)
			{
                CreateReadyBall(GetBallLevel(Stage));
            }
			
        }
	}

    /// <summary>
    /// In normal mode, queued levels from ballLevelList are used first. After that the level is a
    /// weighted random from the stage minimum up to one below the target.
    /// </summary>
    public int GetBallLevel(int m_stage)
    {
        if (Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal)
        {
            if (ballLevelList.Count > 0)
            {
                int level = ballLevelList[0];
                ballLevelList.RemoveAt(0);

                return level;
            }
        }

        int min = GetBallMinLevel(m_stage);
        return RandomRangeLevel(m_stage, min, desktop.targetBall.level - 1);
    }

    /// <summary>
    /// Normal mode stays at 1 up to stage 6, then uses stage minus 5, so stage 7 gives 2. Time mode
    /// uses the stage number itself.
    /// </summary>
    private static int GetBallMinLevel(int m_stage)
    {
        switch (Constant.GAME_RUN_MODE_STATE)
        {
            case Constant.GameRunMode.normal:
                int rl = 1;
                if (m_stage >= 7)
                {
                    rl = m_stage - 5;
                }
                return rl;
            case Constant.GameRunMode.time:
                return m_stage;
            default:
                return m_stage;
        }
    }

    /// <summary>
    /// Weighted pick over at most 10 levels. With min 2, max 4 and weights 5,3,2, the total is 10.
    /// A draw of 6 passes the first cumulative sum (5) and stops at 8, returning 3. If every weight
    /// is zero, no sum exceeds the draw and min is returned.
    /// </summary>
    int RandomRangeLevel(int m_stage, int min, int max)
	{
        int count = max - min + 1;
        if (count > 10)
        {
            Debug.LogError("---------------- RandomRangeLevel count > 10");
            count = 10;
        }
		int totalW = 0;
		for (int i = 0; i < count; i++)
		{
            int weight = DataManager.GetCreateballLevelWerght(m_stage, i);
            totalW += weight;
        }
		int r = UnityEngine.Random.Range(0, totalW);
		int wSum = 0;
		for (int i = 0; i < count; i++)
		{
            int weight = DataManager.GetCreateballLevelWerght(m_stage, i);
            wSum += weight;
            if (r < wSum)
            {

                return min + i;
            }

        }
		Debug.LogError("----------------RandomRangeLevel return min r " + r+" wSum "+wSum+" m_stage "+m_stage);
		Debug.LogError("----------------min " + min+" max "+max+" totalW "+ totalW);
		return min;
	}

	/// <summary>
	/// One cycle rotates to -15 degrees in 0.1 s, +15 in 0.2 s, -15 in 0.2 s and back to 0 in 0.1
	/// s, waits 2 s, then restarts. The wait is tied to the icon's GameObject, so cancelling that
	/// object ends the loop.
	/// </summary>
	public void StartShakingAnimation(Transform transformBtnIcon)
    {
        if (transformBtnIcon == null)
        {
            return;
        }
        StopShakingAnimation(transformBtnIcon);
        LeanTween.rotateZ(transformBtnIcon.gameObject, -shakingAge, shakingV * 0.5f).setOnComplete(() =>
        {
            LeanTween.rotateZ(transformBtnIcon.gameObject, shakingAge, shakingV).setOnComplete(() =>
            {
                LeanTween.rotateZ(transformBtnIcon.gameObject, -shakingAge, shakingV).setOnComplete(() =>
                {
                    LeanTween.rotateZ(transformBtnIcon.gameObject, 0, shakingV * 0.5f).setOnComplete(() =>
                    {
                        LeanTween.delayedCall(transformBtnIcon.gameObject, 2, () =>
                        {
                            StartShakingAnimation(transformBtnIcon);
                        });
                    });
                });
            });
        });
    }

    public void StopShakingAnimation(Transform transformBtnIcon)
    {
        if (transformBtnIcon == null)
        {
            return;
        }
        // Cancels every tween on the icon, including the pending restart, and resets its rotation
        // so it never stops tilted.
        LeanTween.cancel(transformBtnIcon.gameObject);
        transformBtnIcon.gameObject.transform.rotation = Quaternion.identity;
    }

	private float shakingV = 0.2f;
	private float shakingAge = 15;

	private string ballNumTextRedColor = "f04242";
	private string ballNumTextNStr = "";
	/// <summary>
	/// Counts of 2 or less turn the text to one colour and, when the count has just dropped to a
	/// non-zero value with no UI open, show the "balls left" banner. Counts above 2 use the other
	/// colour. Single digits get a space on each side, so 5 renders as " 5 " and the label width
	/// stays steady.
	/// </summary>
	public void RefreshBallNumText(int ballNum, Desktop des)
    {
        if (ballNum <= 2)
        {
            ballNumTextRedColor = "f04242";
            if (ballNum < lastBallHasNum && ballNum != 0 && !GameCtrl.GetInstance().HasOpenSomeUI())
            {
				GameCtrl.GetInstance().OpenToastBannerUI("剩余" + ballNum + "球");
            }
        }
        else
        {
            ballNumTextRedColor = "ffffff";
        }

        if (ballNum < 10)
        {
            ballNumTextNStr = " ";
        }
        else
        {
            ballNumTextNStr = "";
        }
        des.ballNumText.text = "<color=#" + ballNumTextRedColor + ">" + "剩{n}球".Replace("{n}", ballNumTextNStr + ballNum.ToString() + ballNumTextNStr) + "</color>";
    }
}
