/*
 * Shared static helpers and settings for the ball game: server endpoint paths, tuning values,
 * enums, and functions that turn ball levels, amounts, times and hex colours into display values.
 * LevelInfoToKMG takes its unit suffixes from DataManager.GetBallNumUnit by band index.
 * LevelInfoToKMGPow appends its own band number, and ConvertToKMG uses fixed K, M, G and T
 * letters. The time helpers measure from the Unix epoch, and GetServerTimeStamp adds serverTSSub,
 * which stays 0 until something assigns it. Static fields such as MyUID, serverTSSub, keyL,
 * GameModeState and GAME_RUN_MODE_STATE are shared mutable state. CountDownTimer and the sway
 * helpers cancel every tween on their target before starting.
 */
using System.Text;
using System.Security.Cryptography;
using System;
using UnityEngine;
using UnityEngine.UI;
public static class Constant
{
    #region 游戏配置数据
    public static int MyUID = 0;
    //球半径大小
    public static float BALL_RADIUS_MIN = 57.5f;
    public static float BALL_RADIUS_MAX = 108f;

    public const string GAME_NAME = "弹球消消消";
    #endregion
    /// <summary>
    /// Base address ending in a slash; the endpoint paths in the region below are relative and have
    /// no leading slash, so a path appended directly to it forms a full address.
    /// </summary>
    public const string URL = "http://test-api.example/";
    /// <summary>
    /// 接口加密Token
    /// </summary>
    public const string TestToken = "YOUR_API_TOKEN";
    public const string TestUID = "10426";
    public const string TestChannel = "xiaomi_xxxxx";
    public const int TestVersionCode = 1;

    #region 接口地址
    /// <summary>
    /// Each constant in this region is a path relative to URL, grouped by feature; the trailing
    /// comments name the feature each path serves.
    /// </summary>
    public const string VISIT = "user/visit";
    public const string GAME_INFO = "game/info";
    public const string TUTORIAL_FINISH="game/tutorial/finish";
    public const string RANKINGLIST_PRAISE = "game/race/rank/praise";//排行榜点赞
    public const string RANKINGLIST_IMPROVE_PRAISE = "game/improve/rank/praise";//挂机模式排行榜点赞
    public const string HEART_BASE="game/base/heart";//进入心心池，获取心心池信息
    public const string STAGE_BASE_FAIL = "game/stage/base/fail";//关卡模式中失败
    public const string STAGE_BASE_SUCCESS = "game/stage/base/success";//关卡模式中胜利
    public const string STAGE_BASE_REWARD = "game/stage/base/reward";//关卡模式中随机奖励
    public const string STAGE_BASE_REVIVE = "game/stage/base/revive";//关卡模式中复活
    public const string STAGE_BASE_RESTART = "game/stage/base/restart";//关卡模式中重新开始次数
    public const string USE_PROP = "game/item/use";//道具的使用
    public const string BUY_PROP = "game/item/add";//道具的购买
    public const string BUY_UI_INFO = "game/item/info";//购买页面信息
    public const string TIME_RACE_INFO = "game/race/info";//限时模式排名前100数据
    public const string TIME_RACE_START = "game/race/start";//开始限时模式
    public const string TIME_RACE_FINISH = "game/race/finish";//结束限时模式
    public const string RANK_INFO = "game/race/rank/info";//排名数据
    public const string RANK_YESTERDAY_INFO = "game/race/rank/yesterday/info";//昨日排名数据
    public const string RANK_ADD_INFO = "game/race/rank";//【旧版】获取自己本日的排行数据
    public const string RANK_YESTERDAY_ADD_INFO = "game/race/rank/yesterday";//获取昨日的排行数据
    public const string RANK_IMPROVE_INFO = "game/improve/rank/info";//挂机模式排名前100数据
    public const string RANK_IMPROVE_YESTERDAY_INFO = "game/improve/rank/yesterday/info";//挂机模式昨日排名数据
    public const string RANK_IMPROVE_ADD_INFO = "game/improve/rank";//【旧版】获取自己本日的排行数据(挂机模式)
    public const string RANK_IMPROVE_YESTERDAY_ADD_INFO = "game/improve/rank/yesterday";//获取昨日的排行数据(挂机模式)
    public const string AD_CLICK_INFO= "game/ad/click/info";//广告点击信息请求接口
    public const string FLY_BOX_SUCCESS= "game/flybox/success";//球撞击宝箱触发成功,获取奖励
    public const string FLY_BOX_REWARD = "game/flybox/reward";//宝箱随机奖励类型
    public const string TIME_RANK_HISTORY="game/race/rank/history";//限时模式历史排行
    public const string ADVANCE_RANK_HISTORY = "game/improve/rank/history";//挂机模式历史排行
    public const string POOLGOLD_INFO = "game/poolgold/info";//金豆盒领取前的信息
    public const string POOLGOLD_RECEIVE = "game/poolgold/receive";//金豆盒领取
    public const string POOLGOLD_ADDLIMIT = "game/poolgold/scale";//金豆盒上限增加
    public const string REDENVELOPE_REWARD = "game/redpacket/receive";//红包是否激活在允许提现
    public const string DAY_TASK_INFO = "game/day/task/info";//每日任务
    public const string LEVEL_TASK_INFO = "game/stage/task/info";//关卡任务
    public const string MEDAL_TASK_INFO = "game/medal/task/info";//勋章
    public const string DAY_TASK_REWARD = "game/day/task/reward";//每日任务奖励领取
    public const string LEVEL_TASK_REWARD = "game/stage/task/reward";//关卡任务奖励领取
    public const string MEDAL_TASK_REWARD = "game/medal/task/reward";//勋章任务奖励领取
    public const string FRUIT_GAINSELL = "game/fruit/gainsell";//心心坚果解密与出售
    public const string WX = "user/wx";
    public const string GAMEDATA = "user/game";
    public const string LEVELLIST = "stage/list";
    public const string CONFIG = "client/conf";//配置信息
    public const string VERSION = "client/version";

    //广告相关
    public const string AD = "ad/conf";//广告配置

    public const string PAYINFO = "pay/info";//支付信息
    public const string PAYLIST = "pay/list";//商品列表
    public const string PAYSTART = "pay/start";//支付
    public const string PAYHISTORY = "pay/history";// 支付历史列表

    public const string GOLDHISTORY = "game/gold/history";// 历史流水账单

    public const string REWARD = "reward";// 客户端暴露的奖励领取接口(实体奖励) 
    public const string REWARDAD = "rewardad";// 客户端暴露的奖励领取接口(实体奖励) 

    public const string REWARD_AD_CONFIG = "reward/ad";


    public const string TASKLIST = "task/list";//任务列表信息

    public const string ANDOID_CLASS = "UnityBridge";
    public const string ANDOID_METHOD_POST = "postMessage";
    public const string USER_REDPACKET_GET = "user/redpacket/get";
    public const string TURNTABLE_DATA = "task/wheel/info";
    public const string TURNTABLE_RUN = "task/wheel/lottery";
    public const string TURNTABLE_RECEIVE = "game/wheel/lottery/reward";
    public const string TURNTABLE_HISTORY = "game/wheel/history";
    public const string TURNTABLE_RESET = "game/wheel/reset";
    public const string GRASS_INFO = "game/grass/info";
    public const string CUT_GRASS = "game/grass/clear";
    public const string FRUIT_GAIN_INFO = "game/fruit/gain/info";
    public const string FRUIT_GAIN = "game/fruit/gain";
    public const string CASK_INFO = "game/bag/info";
    public const string MARKET_INFO = "game/market/info";
    public const string INVITE_INFO = "user/invite/info";
    public const string INVITE_RECORD = "user/invite/history";
    public const string MARKET_SELL = "game/market/sell";
    public const string MARKET_FUTUREPRICE = "game/market/futureprice";
    public const string CONDITION_UPDATE = "condition/update";
    public const string TOOL_OPENSPECIAL = "tool/openspecial";
    public const string TASKSPECIAL_INCOMPLETE_INFO = "task/special/watchad";

    #endregion
    public const int SCREEN_WIDTH = 1080;

    /// <summary>
    /// Divisor shared by the formatters below: LevelInfoToKMG and ConvertToKMG step their bands by
    /// powers of it, and WaterNumFormat divides by it once.
    /// </summary>
    public const int WATER_UNIT = 1000;
    //最大节点，如果大于此节点则从下方扔球
    public const float BALL_LEVEL_MAX = 30;
    public const float BALL_INTERVAL = 0.5f;
    public const int SUCCESS_ADD_BALL_COUNT = 2;//成功爆炸销毁时添加固定数目的球
	public const int BALL_NUM = 20;//默认底部为固定20颗球
    public const int START_LOOP_STAGE = 7;//默认出现的起始循环关卡数
    public const int HIDE_TARGET_TIP_STAGE = 7;//达到此关卡后不再显示目标球提示
    public const string STAGE_SHOW_TXT = StrConfig.STAGE_NUM_TEXT_STR;
    public const string TOP_STAGE_SHOW_TXT = StrConfig.TOP_STAGE_NUM_TEXT_STR;
    public const int HEART_INDEX_DEFAULT = -1;//心心逮捕侠的球的默认索引值

    //小于自己5级数字，金币按倍率计算
    //小于自己10级数字，钻石按倍率计算
    public const int BALL_TARGET_SUB_LEVEL = 5;
    public const int TIME_MODE_BALL_TARGET_SUB_LEVEL = 10;
    public const int BALL_RADIUS_LEVEL_NUM = 10;//半径最大的小球的层级
    /// <summary>
    /// A struct used only to group string constants; it carries no instance data.
    /// </summary>
    public struct ConditionType
    {
        public const string ad = "ad";
        public const string adset = "adset";
        public const string special = "special";
        public const string share = "share";
    }

    #region 统一按球数格式化
    /// <summary>
    /// 统一按球数格式化
    /// </summary>
    /// <param name="level"></param>
    /// <param name="isMoveBall"></param>
    /// <returns></returns>
    public static string LevelInfoToKMGPow(int level, bool isMoveBall = true)
    {
        string strUnit = "";
        decimal sumData;
        // Below 12 the count is 2^level printed whole; 2^11 = 2048 is the largest such value, so
        // every level under 12 ends in the first return, e.g. level 5 gives "32" and a negative
        // level floors to 0.
        if (level < 12)
        {
            //碰撞球，创建球
            //小于K使用 个   2的0次幂到2的11次幂 个球
            sumData = (decimal)Mathf.Pow(2, level);
            int wl = Constant.WATER_UNIT;
            if (System.Math.Abs(sumData) <= 2048)
            {
                //数据不大于 2048
                strUnit = "";
                return System.Math.Floor(sumData) + strUnit;
            }
            else if (System.Math.Abs(sumData) < (decimal)Math.Pow(wl, 2))
            {
                strUnit = DataManager.GetBallNumUnit(0);
                return System.Math.Floor(sumData / wl) + strUnit;
            }
        }
       
        //小于M   个，千，万，十万，百万
        int unitIndex = level / 10 - 1 + 1;
        float exponent = level % 10;
        // A last digit of 1 or 0 borrows one from the unit: level 21 becomes 2^11 with unit 1
        // ("2048 a1"), level 20 becomes 2^10 with unit 1 ("1024 a1"), while level 22 gives "4 a2"
        // and level 12 gives "4 a1".
        if (exponent == 1)
        {
            exponent = 11;
            unitIndex--;
        }
        if (exponent == 0)
        {
            exponent = 10;
            unitIndex--;
        }
        float num = Mathf.Pow(2, exponent);
        string buStr;
        // With isMoveBall the number and suffix are wrapped in rich-text size tags, the number
        // bold at 120 and the suffix at 60 on the next line; otherwise the same two parts are
        // returned as plain text.
        if (isMoveBall)
        {
            buStr = "\n<size=60>a" + unitIndex + "</size>";
            return "<size=120><b>" + num + "</b></size>" + buStr;
        }
        buStr = "\na" + unitIndex;
        return num + buStr;
    }

    #endregion
    #region 统一按球数格式化
    /// <summary>
    /// 统一按球数格式化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string LevelInfoToKMG(decimal data)
    {
        //碰撞球，创建球
        //小于K使用 个  
        string strUnit = "";
        decimal sumData = data;
        int wl = Constant.WATER_UNIT;
        // Up to 2048 the value prints whole. Above that, each band divides by the next power of
        // 1000 and appends the unit for band index 0 through 7: 2049 prints floor(2.049) = 2 plus
        // unit 0, and 5,000,000 prints 5 plus unit 1.
        if (System.Math.Abs(sumData) <= 2048)
        {
            //数据不大于 2048
            strUnit = "";
            // Math.Abs picks the band by magnitude, but Floor moves negatives downward, so -2500
            // prints -3 plus unit 0.
            return System.Math.Floor(data) + strUnit;
        }
        else if (System.Math.Abs(sumData) < (decimal)Math.Pow(wl, 2))
        {
            strUnit = DataManager.GetBallNumUnit(0);
            return System.Math.Floor(data / wl) + strUnit;
        }
        //小于M   个，千，万，十万，百万
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 3))
        {
            strUnit = DataManager.GetBallNumUnit(1);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 2)) + strUnit;
        }
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 4))
        {
            strUnit = DataManager.GetBallNumUnit(2);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 3)) + strUnit;
        }
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 5))
        {
            strUnit = DataManager.GetBallNumUnit(3);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 4)) + strUnit;
        }
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 6))
        {
            strUnit = DataManager.GetBallNumUnit(4);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 5)) + strUnit;
        }
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 7))
        {
            strUnit = DataManager.GetBallNumUnit(5);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 6)) + strUnit;
        }
        else if (Math.Abs(sumData) < (decimal)Math.Pow(wl, 8))
        {
            strUnit = DataManager.GetBallNumUnit(6);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 7)) + strUnit;
        }
        else
        {
            // Everything from 1000^8 upward stays in band 7, so the printed number can grow past
            // three digits there.
            strUnit = DataManager.GetBallNumUnit(7);
            return System.Math.Floor(data / (decimal)Math.Pow(wl, 8)) + strUnit;
        }
    }
    #endregion

    #region 转换为KMG方法
    /// <summary>
    /// 转换为KMG方法
    /// </summary>
    /// <param name="data"></param>
    /// <param name="decimalPlaces"></param>
    /// <returns></returns>
    public static string ConvertToKMG(decimal data, int decimalPlaces = 2)
    {
        //碰撞球，创建球
        //小于K使用 个  
        string strUnit = "";
        int wl = Constant.WATER_UNIT;
        // Bands step by 1000 from a threshold of 1000 rather than 2048. Decimal Math.Round rounds
        // halves to even: 1,234,567 gives "1.23M", 1125 gives "1.12K", and values of 1000^4 or
        // more all use T.
        if (System.Math.Abs(data) < wl)
        {
            //数据小于 1000
            strUnit = "";
            return System.Math.Round(data, decimalPlaces) + strUnit;
        }
        else if (System.Math.Abs(data) < (decimal)Math.Pow(wl, 2))
        {
            strUnit = "K";
            return System.Math.Round(data / wl, decimalPlaces) + strUnit;
        }
        //小于M   个，千，万，十万，百万
        else if (Math.Abs(data) < (decimal)Math.Pow(wl, 3))
        {
            strUnit = "M";
            return System.Math.Round(data / (decimal)Math.Pow(wl, 2), decimalPlaces) + strUnit;
        }
        else if (Math.Abs(data) < (decimal)Math.Pow(wl, 4))
        {
            strUnit = "G";
            return System.Math.Round(data / (decimal)Math.Pow(wl, 3), decimalPlaces) + strUnit;
        }
        else
        {
            strUnit = "T";
            return System.Math.Round(data / (decimal)Math.Pow(wl, 4), decimalPlaces) + strUnit;
        }
    }
    #endregion

    #region HexToColor转换方法
    /// <summary>
    /// HexToColor转换方法
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color HexToColor(string hex)
    {
        // Both prefixes are removed wherever they occur, so "#FF8000" and "0xFF8000" parse alike.
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        float colorV = 255f;
        float a = 255f / colorV;
		// The first six remaining characters are the red, green and blue bytes scaled to 0..1, so
		// "FF8000" gives (1, 0.502, 0). Fewer than six characters make Substring throw, and
		// non-hex digits make Byte.Parse throw.
		float r = System.Byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / colorV;
		float g = System.Byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / colorV;
		float b = System.Byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / colorV;
        // Alpha is read only when exactly eight characters remain; any other length keeps the
        // opaque default of 1 (255/255).
        if (hex.Length == 8)
        {
            a = System.Byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) / colorV;
        }
        return new Color(r, g, b, a);
    }
    #endregion
      #region 数字转汉字方法
    /// <summary>
    /// 数字转汉字方法
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public static string NumberToChinese(int number)
    {
        string str = string.Empty;
        string numStr = number.ToString();
        // The first character picks the digit; anything other than 1 to 9, including 0 itself,
        // becomes 零.
        switch (numStr.Substring(0, 1))
        {
            case "1":
                str = "一";
                break;
            case "2":
                str = "二";
                break;
            case "3":
                str = "三";
                break;
            case "4":
                str = "四";
                break;
            case "5":
                str = "五";
                break;
            case "6":
                str = "六";
                break;
            case "7":
                str = "七";
                break;
            case "8":
                str = "八";
                break;
            case "9":
                str = "九";
                break;
            default:
                str = "零";
                break;
        }
        if (numStr.Length > 1)
        {
            // The unit depends only on the digit count: 2 and 6 digits add 十, 3 and 7 add 百, 4
            // adds 千, 5 adds 万, and longer numbers add nothing. For 123 this gives 一 + 百, then 23
            // recurses to 二十三, producing 一百二十三.
            switch (numStr.Length)
            {
                case 2:
                case 6:
                    str = str + "十";
                    break;
                case 3:
                case 7:
                    str = str + "百";
                    break;
                case 4:
                    str = str + "千";
                    break;
                case 5:
                    str = str + "万";
                    break;
                default:
                    str = str+"";
                    break;
            }
            // The remainder is reparsed as an int, so zeros right after the leading digit are
            // dropped before the next call; a zero remainder (10, 20, 100) adds nothing.
            int rest = int.Parse(numStr.Substring(1, numStr.Length - 1));
            if (rest > 0)
            {
                str = str + NumberToChinese(rest);
            }
        }
        return str;
    }
    #endregion
 
    #region FormatTime方法
    /// <summary>
    /// FormatTime方法
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string FormatTime(float s)
    {
        // The int casts drop fractions, so 3725.9 splits into h 1, m 2, i 5.
        int h = ((int)s) / 3600;
        s -= h * 3600;
        int m = ((int)s) / 60;
        s -= m * 60;
        int i = ((int)s);
        string str = "";
        // There are three shapes: h:mm:ss with unpadded hours when there is at least an hour,
        // mm:ss under an hour, and 00:ss under a minute. So 3725 gives "1:02:05" and 65 gives
        // "01:05".
        if (h > 0)
        {
            str = h.ToString() + ":" + m.ToString("00") + ":" + i.ToString("00");
        }
        if (h == 0 && m > 0)
        {
            str = m.ToString("00") + ":" + i.ToString("00");
        }
        if (h == 0 && m == 0)
        {
            str = "00:" + i.ToString("00");
        }
        // A negative input leaves i negative (-5 gives h 0, m 0, i -5), and the result is an empty
        // string.
        if (i < 0)
        {
            return "";
        }
        return str;
    }
    #endregion
    #region AccCDFormatTime方法
    /// <summary>
    /// AccCDFormatTime方法
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string AccCDFormatTime(float s)
    {
        int h = ((int)s) / 3600;
        s -= h * 3600;
        int m = ((int)s) / 60;
        s -= m * 60;
        int i = ((int)s);
        string str = "";
        // All three fields are always padded, so 59 gives "00:00:59" and 3725 gives "01:02:05";
        // 100 hours or more print as many hour digits as needed.
        str = h.ToString("00") + ":" + m.ToString("00") + ":" + i.ToString("00");
        if (i < 0)
        {
            return "";
        }
        return str;
    }
    #endregion
    #region FormatMass方法
    public static int FormatMass(float m)
    {
        // Scales by 0.001 and rounds to the nearest whole number: 1499 gives 1 and 1501 gives 2.
        return Mathf.RoundToInt(m * 0.001f);
    }
    #endregion
    //单位名称
    public const string MASS_UNIT = "g";
    public const string APPLE_UNIT = "个";
    #region GetTimeStampStr方法
    /// <summary>
    /// GetTimeStampStr方法
    /// </summary>
    /// <param name="bflag"></param>
    /// <returns></returns>
    public static string GetTimeStampStr(bool bflag = false)
    {
        // The default passes false, so the appended stamp is in milliseconds, unlike
        // GetTimeStamp's own default of seconds; the "?v=" suffix therefore changes every
        // millisecond.
        return "?v=" + GetTimeStamp(bflag);
    }
    /// <summary>
    /// 时间戳与服务器相差的秒数
    /// </summary>
    public static long serverTSSub = 0;
    /// <summary>
    /// GetTimeStamp() defaults to seconds, so serverTSSub must also hold seconds for the sum to be
    /// a server-side Unix time.
    /// </summary>
    public static long GetServerTimeStamp()
    {
        return GetTimeStamp()+serverTSSub;
    }
    #endregion
    #region GetTimeStamp方法
    /// <summary>
    /// GetTimeStamp方法
    /// </summary>
    /// <param name="bflag"></param>
    /// <returns></returns>
    public static long GetTimeStamp(bool bflag = true)
    {
        // DateTime subtraction compares ticks and ignores Kind, so UtcNow minus this
        // unspecified-kind epoch is Unix time.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
        long ret;
        if (bflag)
        {
            // Convert.ToInt64 rounds to the nearest whole value, with halves going to even, rather
            // than truncating, so a stamp 0.6 s past a second counts as the next second.
            ret = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        }
        return ret;
    }
    #endregion
    #region TimeStampToDateTime方法
    /// <summary>
    /// TimeStampToDateTime方法
    /// </summary>
    /// <param name="timeStamp"></param>
    /// <param name="stk"></param>
    /// <returns></returns>
    public static DateTime TimeStampToDateTime(String timeStamp, DateTimeKind stk)
    {
        // The epoch takes the caller's Kind. Utc yields the local clock time of the stamp, while
        // Local or Unspecified is treated as already local and left as is. timeStamp is parsed as
        // seconds with double.Parse, which throws on non-numeric text.
        return TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1, 0, 0, 0, stk), TimeZoneInfo.Local).AddSeconds(double.Parse(timeStamp));
    }
    #endregion
    #region DateTimeToTimeStamp方法
    /// <summary>
    /// DateTimeToTimeStamp方法
    /// </summary>
    /// <param name="dateTime"></param>
    /// <param name="bflag"></param>
    /// <returns></returns>
    public static long DateTimeToTimeStamp(DateTime dateTime, bool bflag = true)
    {
        // The subtraction ignores Kind, so the input is read as if it were UTC; pass a UTC
        // DateTime to get a Unix stamp, because a local one comes out shifted by the zone offset.
        TimeSpan ts = dateTime - new DateTime(1970, 1, 1, 0, 0, 0);
        long ret;
        if (bflag)
        {
            ret = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        }

        return ret;
    }
    #endregion
    /// <summary>
    /// Counter kept across calls. GetEventKay adds 57.29578 to it on every call and appends it to
    /// the millisecond stamp, so two calls in the same millisecond still return different strings.
    /// </summary>
    private static float keyL = 0;
    #region GetEventKay方法
    /// <summary>
    /// GetEventKay方法
    /// </summary>
    /// <returns></returns>
    public static string GetEventKay()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        keyL += 57.29578f;
        return Convert.ToInt64(ts.TotalMilliseconds) + keyL.ToString();
    }
    #endregion
    #region IsURLStr方法
    /// <summary>
    /// IsURLStr方法
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static bool IsURLStr(string s)
    {
        if (s.Contains("https://"))
        {
            return true;
        }
        return false;
    }
    #endregion
    #region IsNullStr方法
    /// <summary>
    /// IsNullStr方法
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static bool IsNullStr(string s)
    {
        // True for null, for the empty string, and for the literal text null in the three casings
        // listed; other casings such as "nUll" and whitespace-only strings return false.
        if (s == null || s.Equals("null") || s.Equals("Null") || s.Equals("NULL") || s.Equals("") || string.IsNullOrEmpty(s))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region BoolToInt方法
    /// <summary>
    /// BoolToInt方法
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int BoolToInt(bool v)
    {
        if (v)
            return 1;
        else
            return 0;
    }
    #endregion
    #region IntToBool方法
    /// <summary>
    /// IntToBool方法
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static bool IntToBool(int v)
    {
        // Only 1 maps to true and every other value, including 2 and -1, maps to false, so this
        // inverts BoolToInt but is not a general nonzero test.
        if (v == 0)
            return false;
        if (v == 1)
            return true;
        return false;
    }
    #endregion
    #region IsNumber方法
    /// <summary>
    /// IsNumber方法
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static bool IsNumber(string message)
    {
        // Convert.ToInt32 throws on decimals such as "1.5", on non-digit text and on values
        // outside the int range; any exception turns into false.
        try
        {
            Convert.ToInt32(message);
            return true;
        }
        catch
        {
            return false;
        }
    }
    #endregion
    #region FloatToNor方法
    /// <summary>
    /// FloatToNor方法
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public static float FloatToNor(float f)
    {
        // Returns the sign as -1, 0 or 1; NaN fails both comparisons and returns 0.
        if (f > 0)
        {
            return 1;
        }
        else if (f < 0)
        {
            return -1;
        }
        return 0;
    }
    #endregion

    #region CountDownTimer方法
    /// <summary>
    /// CountDownTimer方法
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="startTime"></param>
    /// <param name="callBack"></param>
    /// <param name="isCountDown"></param>
    public static void CountDownTimer(GameObject obj, float startTime, Action<float> callBack, bool isCountDown = true)
    {
        // Rounding first keeps the counter whole. Cancelling every tween on obj stops a previous
        // timer, but it also stops any other LeanTween animation running on that object.
        startTime = Mathf.Round(startTime);
        LeanTween.cancel(obj);
        if (isCountDown)
        {
            // The callback fires once at once and then once per second. Counting down from 3 it
            // receives 3, 2, 1 and 0: on the tick where startTime has reached 0 the repeat is
            // cancelled, yet the callback still runs once more in that tick.
            callBack(startTime--);
            LeanTween.delayedCall(obj, 1f, () =>
            {
                if (startTime <= 0)
                {
                    LeanTween.cancel(obj);
                }
                callBack(startTime--);
                return;
            }).setRepeat(-1);
        }
        else
        {
            // Counting up to 3 follows the same pattern and delivers 0, 1, 2 and 3, stopping on
            // the tick where time reaches startTime.
            int time = 0;
            callBack(time++);
            LeanTween.delayedCall(obj, 1f, () =>
            {
                if (time >= startTime)
                {
                    LeanTween.cancel(obj);
                }
                callBack(time++);
                return;
            }).setRepeat(-1);
        }
    }
    #endregion

    #region FadeIn方法
    /// <summary>
    /// FadeIn方法
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="time"></param>
    /// <param name="callBack"></param>
    /// <param name="toF"></param>
    /// <returns></returns>
    public static LTDescr FadeIn(GameObject obj, float time, Action callBack = null, float toF = 0)
    {
        // A CanvasGroup is added when missing so its alpha can fade obj together with its
        // children. Alpha runs from toF up to 1 on an ease-out-quart curve, and the returned
        // LTDescr lets callers chain or cancel the fade.
        CanvasGroup cGroup = obj.GetComponent<CanvasGroup>();
        if (cGroup == null)
        {
            cGroup = obj.AddComponent<CanvasGroup>();
        }
        return LeanTween.value(obj, (val) =>
        {
            cGroup.alpha = val;
        }, toF, 1, time).setEaseOutQuart().setOnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }
    #endregion

    #region FadeOut方法
    /// <summary>
    /// FadeOut方法
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="time"></param>
    /// <param name="callBack"></param>
    /// <param name="toF"></param>
    /// <returns></returns>
    public static LTDescr FadeOut(GameObject obj, float time, Action callBack = null, float toF = 0)
    {
        // Mirrors FadeIn in reverse: alpha runs from 1 down to toF, which with the default of 0
        // leaves the object fully transparent before callBack runs.
        CanvasGroup cGroup = obj.GetComponent<CanvasGroup>();
        if (cGroup == null)
        {
            cGroup = obj.AddComponent<CanvasGroup>();
        }
        return LeanTween.value(obj, (val) =>
        {
            cGroup.alpha = val;
        }, 1, toF, time).setEaseOutQuart().setOnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }
    #endregion
    #region 摇动方法
    /// <summary>
    /// 摇动方法
    /// </summary>
    /// <param name="obj"></param>
    public static void StartSwayAnimation(GameObject obj)
    {
        if (obj != null)
        {
            // Stopping first cancels running tweens and zeroes the rotation, so a restart mid-sway
            // begins upright. The chain tilts Z to -5°, +5°, -5° and back to 0 over 0.1 + 0.2 +
            // 0.2 + 0.1 = 0.6 s.
            StopSwayAnimation(obj);
            obj.gameObject.LeanRotateZ(-shakingAge, 0.1f).setOnComplete(() =>
            {
                obj.gameObject.LeanRotateZ(shakingAge, shakingV).setOnComplete(() =>
                {
                    obj.gameObject.LeanRotateZ(-shakingAge, shakingV).setOnComplete(() =>
                    {
                        obj.gameObject.LeanRotateZ(0f, 0.1f);
                    });
                });
            });
        }
    }
    //动画持续时间 
    private const float shakingV = 0.2f;
    /// <summary>
    /// Sway angle in degrees on Z, used with both signs.
    /// </summary>
    private const float shakingAge = 5;
    /// <summary>
    /// StopSwayAnimation方法
    /// </summary>
    /// <param name="obj"></param>
    public static void StopSwayAnimation(GameObject obj)
    {
        if (obj != null)
        {
            LeanTween.cancel(obj.gameObject);
            // Resets the whole world rotation to identity, not only Z, and cancels every tween on
            // the object, including tweens the sway did not start.
            obj.gameObject.transform.rotation = Quaternion.identity;
        }
    }
    #endregion
    #region WaterNumFormat方法
    /// <summary>
    /// WaterNumFormat方法
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string WaterNumFormat(decimal num)
    {
        // Divides by WATER_UNIT and rounds halves to even: 12345 gives "12g" and 2500 gives "2g".
        return Math.Round(num / Constant.WATER_UNIT) + "g";
    }
    #endregion
    
    #region ToFixedFloor方法
    /// <summary>
    /// ToFixedFloor方法
    /// </summary>
    /// <param name="num"></param>
    /// <param name="digits"></param>
    /// <returns></returns>
    public static string ToFixedFloor(float num, int digits)
    {
        // Floor rounds negatives away from zero: -1.234 with 2 digits gives -1.24. The F format
        // then prints digits decimals.
        int up = (int)Math.Pow(10, digits);
        // Example: for 1.239 with 2 digits, up is 100, 123.9 floors to 123, and 1.23 prints as
        // "1.23".
        double allnum = Math.Floor(num * up) / up;
        return string.Format("{0:F" + digits + "}", allnum); ;
    }
    #endregion
    #region unix2Str方法
    /// <summary>
    /// unix2Str方法
    /// </summary>
    /// <param name="unixTimestamp"></param>
    /// <param name="fmt"></param>
    /// <returns></returns>
    public static string unix2Str(long unixTimestamp, string  fmt)
    {
        // The UTC epoch is converted to local time before the seconds are added, so the text shows
        // local clock time in the .NET format given by fmt, such as "yyyy-MM-dd HH:mm".
        DateTime startTime = TimeZoneInfo.ConvertTime(new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
        DateTime dt = startTime.AddSeconds(unixTimestamp);
        return dt.ToString(fmt);
    }
    #endregion

    #region Pow
    /// <summary>
    /// Pow
    /// </summary>
    /// <param name="n"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Decimal Pow(Decimal n, Decimal v)
    {
        Decimal r = n;

        if (v == Decimal.Zero)
        {
            return Decimal.One;
        }
        // For a whole v of 1 or more, n is multiplied in v - 1 more times, so Pow(2, 3) gives 8; v
        // = 0 returns 1 before the loop. A result beyond decimal's range throws OverflowException.
        for (Decimal i = 0; i < v - Decimal.One; i++)
        {
            r *= n;
        }
        return r;
    }
    #endregion

    #region Unix2Str
    /// <summary>
    /// Unix2Str
    /// </summary>
    /// <param name="unixTimestamp"></param>
    /// <param name="fmt"></param>
    /// <returns></returns>
    public static string Unix2Str(long unixTimestamp, string fmt)
    {
        // Same steps and result as unix2Str; the two differ only in the case of the name's first
        // letter.
        DateTime startTime = TimeZoneInfo.ConvertTime(new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
        DateTime dt = startTime.AddSeconds(unixTimestamp);
        return dt.ToString(fmt);
    }
    #endregion
    /// <summary>
	/// 生成  MD5  编码
	/// </summary>
	/// <param name="ConvertString"></param>
	/// <returns></returns>
	public static string GetMd5Str1(string ConvertString)
    {
        // This is the MD5 of the UTF-8 bytes. BitConverter.ToString(hash, 4, 8) keeps only bytes 4
        // through 11, and removing the dashes leaves 16 uppercase hex characters, the middle half
        // of the digest.
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        string t2 = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(ConvertString)), 4, 8);
        t2 = t2.Replace("-", "");
        return t2;
    }

    /// <summary>
    /// Returns the full MD5 of the UTF-8 bytes as 32 lowercase hex characters, unlike GetMd5Str1,
    /// which returns 16 uppercase characters taken from the middle of the same hash.
    /// </summary>
    public static string UserMd5(string str)
    {
        StringBuilder pwd = new StringBuilder();
        MD5 md5 = MD5.Create();//实例化一个md5对像
                               // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
        // 通过使用循环，将字节类型的数组转换为字符串，此字符串是常规字符格式化所得
        for (int i = 0; i < s.Length; i++)
        {
            // 将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
            pwd = pwd.Append(s[i].ToString("x2"));//x进制，传大X返回大写两个字母
        }
        return pwd.ToString();
    }
    public enum GameMode
    {
        twod,
        threed
    }
    /// <summary>
    /// Mutable shared state that starts as twod; unlike TestModeState and the other states below,
    /// it can change at run time.
    /// </summary>
    public static GameMode GameModeState = GameMode.twod;
	public enum TestMode
    {
        open,
        close
    }
	public enum ConnectMode
    {
        local,
        onlien
    }
	public enum AndroidPost
    {
        unity,
        android
    }
    #region 游戏常量
    public const string oss = "http://cdn.example/pintu/mapData-1.json";
	/// <summary>
	/// These states are const, so the values are fixed at build time and changing one means
	/// recompiling.
	/// </summary>
	public const TestMode TestModeState = TestMode.close;
	public const ConnectMode ConnectModeState = ConnectMode.onlien;
	public const AndroidPost AndroidPostState = AndroidPost.android;
	public const bool IS_HIGH = false;
	public const string ANDROIDCLASS = "com.evvotro.brigde.UnityBridge";
	public const string CN = "china";
	public const string US = "usa";


	/// <summary>
	/// 砖块距离边界  与 球半径 的比值范围
	/// </summary>
	public const float TILE_DISTANCE_MAX = 0.5f;
	public const float TILE_DISTANCE_MIN = 0.01f;


	/// <summary>
	/// 设计界面的比例，由界面尺寸算出   1024x  
	/// </summary>
    public const float PIXELRATE = 0.4658475f;
	public const int BOMBBALL_LEVEL = -1;
	public const int RAINBOWBALL_LEVEL = -2;
    /// <summary>
    /// 球类型：common 即道具球
    /// </summary>
    public static class BallType
    {
        /// <summary>
        /// Gives callers the short name Constant.BallType.common for Ball.BallType.PROP.
        /// </summary>
        public const Ball.BallType common = Ball.BallType.PROP;
    }
    /// <summary>
    /// 道具名称列表
    /// </summary>
    public static string[] PROP_NAMES = { "万能球", "炸弹" };
	#endregion
	#region 游戏运行状态
	/// <summary>
	/// 游戏运行模式枚举
	/// </summary>
	public enum GameRunMode
    {
        normal,
        time
    }
    /// <summary>
    /// 当前游戏运行模式
    /// </summary>
    public static GameRunMode GAME_RUN_MODE_STATE = GameRunMode.normal;
	#endregion
	#region 支付方式
	/// <summary>
	/// 支付方式类型设置
	/// </summary>
	public enum ReceiveType
    {
        /// <summary>
        /// Uses the same four names as the RewardKey strings below, but nothing in the code links
        /// this enum to those keys.
        /// </summary>
        Gold,
        Coin,
        Rainbow,
        Bomb
    }
	#endregion
	#region 领取奖励类型
	/// <summary>
	/// 奖励类型
	/// </summary>
	public class RewardKey
    {
		/// <summary>
		/// 金币 金额数额
		/// </summary>
		public const string Gold = "gold";
		/// <summary>
		/// 代币数量
		/// </summary>
		public const string Coin = "coin";//未指定具体分支的随机奖励 必传
		/// <summary>
		/// 彩色球数量
		/// </summary>
		public const string Rainbow = "rainbow";//彩球
		/// <summary>
		/// 炸弹数量
		/// </summary>
		public const string Bomb = "bomb";//炸弹球
		/// <summary>
		/// 是否为好评红包任务的奖励
		/// </summary>
		public const string PaySign = "paysign";//是否为好评红包任务的奖励
	}
	#endregion
	#region 领取奖励返回状态
	/// <summary>
	/// 领取奖励返回状态
	/// </summary>
	public enum RECEIVE_STATE
    {
        success,
        fail,
        close
    }
    #endregion
}
