/// <summary>
/// Event names for the string-keyed EventBus. A listener and an emitter meet only when they use the
/// exact same string, so each value here must stay distinct, and renaming a value silently
/// disconnects code that spells the string itself. The const names are inlined into callers at
/// compile time, while the static readonly ones are read at run time.
/// </summary>
public class EventDef {

    /// <summary>
    /// Only equality of these values matters; their text carries no meaning to EventBus.
    /// </summary>
    public const string H5_CALLBACK_REFRESHALLUI = "--h5-callback-refreshallui--";
    public const string CHECK_HAS_OPEN_2LEVEL_UI = "--check-has-open-2level-ui--";
    public const string OPEN_RANKINGLIST_UI = "--open-rankinglist-ui--";
    public const string OPEN_POOLGOLD_UI = "--open-poolgold-ui--";
    public const string OPEN_RANKING_PANEL = "--open-ranking-panel--";
    public const string OPEN_TASK_PANEL = "--open-task-panel--";
    public const string RESTART_GAME_SHOW_FULL_VIDEO_AD = "--restart-game-show-full-video-ad--";

    public static readonly string WX_LOGIN_SUCCESS = "--wx-login-success--";
    public static readonly string WX_LOGIN_FAIL = "--wx-login-fail--";
    public static readonly string UPDATE_USER_WX_INFO = "--update-user-wx-info--";
    public static readonly string UPDATE_USER_COIN = "--update-user-coin--";
    public static readonly string UPDATE_USER_MONEY = "--update-user-money--";
    public static readonly string UPDATE_MONEY_EXCHANGE_RATE = "--update-money-exchange-rate--";
    public static readonly string UPDATE_CLOCK_IN_INFO = "--update-clock-in-info--";
    public static readonly string REFRESH_ALL_UI = "--refresh-all-ui--";

    // 更新兑换商城界面
    public static readonly string UPDATE_CASH_PAD = "--update-cash-pad--";
    // (横向滑动刷新数据完成后)重置ScrollView位置
    public static readonly string RELAYOUT_CASH_SV = "--relayout-cash-scrollview--";

    // 任务系统
    public static readonly string REFRESH_TASK_DATA = "--refresh-task-data--";
    /// <summary>
    /// Each feature section below pairs a REFRESH name with a LOAD ... SUCCESS name; these are
    /// separate strings, so a listener on one never receives the other.
    /// </summary>
    public static readonly string LOAD_TASK_DATA_SUCCESS = "--load-task-data-success--";

    // 领取金币记录
    public static readonly string RANKING_GOLD_RECORD_DATA = "--ranking-gold-record-data--";

    // 排行榜
    public static readonly string REFRESH_RANK_DATA = "--refresh-rank-data--";
    /// <summary>
    /// Rank records have their own refresh and load-success pair, separate from the ranking list's
    /// pair.
    /// </summary>
    public static readonly string REFRESH_RANK_RECORD_DATA = "--refresh-rank-record-data--";
    public static readonly string LOAD_RANK_DATA_SUCCESS = "--load-rank-data-success--";
    public static readonly string LOAD_RANK_RECORD_DATA_SUCCESS = "--load-rank-record-data-success--";

    // 提现
    public static readonly string REFRESH_CASH_DATA = "--refresh-cash-data--";
    public static readonly string LOAD_CASH_DATA_SUCCESS = "--load-cash-data-success--";

    // 幸运转盘
    public static readonly string REFRESH_TURNTABLE_DATA = "--refresh-turntable-data--";
    public static readonly string LOAD_TURNTABLE_DATA_SUCCESS = "--load-turntable-data-success--";

    // 原生任务
    public static readonly string NATIVE_TASK_SUCCESS = "--native-task-success--";
    public static readonly string NATIVE_TASK_FAIL = "--native-task-fail--";

    // 播放插屏广告
    public static readonly string PLAY_INSTER_AD = "play-inster-ad";

    // 开始游戏(底部界面开始游戏)
    public static readonly string START_GAME = "--start-game--";

    /// <summary>
    /// The RENDER_ names share suffixes with the UPDATE_ names above (coin, money, exchange rate,
    /// clock-in, cash pad) but are different strings, so listening to one does not catch the other.
    /// </summary>
    public static readonly string RENDER_USER_COIN = "--render-user-coin--";
    public static readonly string RENDER_USER_MONEY = "--render-user-money--";
    public static readonly string RENDER_MONEY_EXCHANGE_RATE = "--render-money-exchange-rate--";
    public static readonly string RENDER_CLOCK_IN_INFO = "--render-clock-in-info--";
    public static readonly string RENDER_CASH_PAD = "--render-cash-pad--";
    public static readonly string LOAD_INVITE_DATA_SUCCESS = "--load-invite-data-success--";

    // 刷新金币数量(此事件会依次刷新 开始界面、排行榜、赚钱界面等多处金币数量显示)
    public static readonly string REFRESH_COIN_NUM = "--refresh-coin-num--";
}
