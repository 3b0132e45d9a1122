/// <summary>
/// Holds fixed UI text settings: colour constants as six-digit hex strings with no leading #, and
/// display strings with placeholders such as {n}, {rate}, {count} and {rmb} that need replacing
/// before display. Several strings nest Unity rich-text color and size tags, so they only render as
/// intended where rich text is enabled. LABEL_BTN_H_TEXT_COLOR and TITLE_BLUE_COLOR share the same
/// value. Line breaks in REWARD_BTN_STR and WITHDRAW_ITEM_INFO come from \n, and the spaces after
/// the break in WITHDRAW_ITEM_INFO are part of the text.
/// </summary>
public class StrConfig {
    public const string TASK_TEXT_PROGRESS_H_COLOR = "46ad38";					//任务字体进度条  高
    public const string TASK_TEXT_PROGRESS_L_COLOR = "ff6372";					//任务字体进度条  低

    public const string INFO_TEXT_BLUE_THIN_COLOR = "599bc3";					//有关主界面首页信息   淡蓝
    public const string INFO_TEXT_BLUE_DEEP_COLOR = "0d6c94";					//有关主界面首页信息   深蓝
    public const string INFO_TEXT_BROWN_THIN_COLOR = "a5846c";					//有关主界面首页信息   淡红
    public const string INFO_TEXT_BROWN_DEEP_COLOR = "7A553D";					//有关主界面首页信息   深红

    public const string SELECTED_MONEY_COLOR = "33a70e";						//所选货币数额显示颜色   绿色

    public const string NORMAL_MONEY_COLOR = "7A553C";							//普通正常显示货币数额颜色   深红色

    public const string MONEY_INFO_RED_COLOR = "f04242";							//货币提示数字显示颜色   亮红

    public const string LABEL_BTN_H_TEXT_COLOR = "3c78e7";						//首页菜单栏上选择栏       蓝色高亮
    public const string LABEL_BTN_L_TEXT_COLOR = "82d8fc";						//首页菜单栏上选择栏       蓝色低亮

    public const string TITLE_BLUE_COLOR = "3c78e7";                            //标题字体颜色             蓝
    public const string TITLE_PURPLE_COLOR = "9957dd";                            //标题字体颜色          紫
    public const string CLICK_TIMES_GREY_COLOR = "9f9789";                        //获得抽奖次数字体颜色     灰
    public const string CLICK_TIMES_GREEN_COLOR = "46af38";                       //抽奖次数字体颜色     绿
    public const string COIN_TEXT_INBTN_COLOR = "bf7832";                         //兑奖按钮处钱币数量字体颜色   橘黄
    public const string PANEL_TEXT_BLUE_COLOR = "a9e2fd";                         //淡蓝光字体颜色   浅蓝
    public const string PANEL_TEXT_GOLD_COLOR = "fef5a9";                         //淡金光字体颜色   浅金
    public const string BTN_TEXT_BLACK_COLOR = "7b553a";                         //按钮上内容字体颜色   深黑
    public const string BTN_TEXT_GREY_COLOR = "7b6d60";                         //文本黑色按钮

    public const string STR_S_COLOR = "ABE2FC";                         //播报填充颜色  蓝兰  #ABE2FC  Color(171f, 226f, 252f, 255f)
    public const string STR_S_IMPORTANT_COLOR = "FFEC75";                         //播报重点内容填充颜色  黄色  #FFEC75  Color(255f, 236f, 117f, 255f)

    public const string STAGE_NUM_TEXT_STR = "第<color=#FFFFFF><size=30> {n} </size></color>关";
    public const string TOP_STAGE_NUM_TEXT_STR = "历史最高{n}关";
    public const string POOL_GOLD_NUM_TEXT_STR = "昨日存钱罐:{n}";
    public const string TODAY_POOL_GOLD_NUM_TEXT_STR = "今日存钱罐:{n}";
    public const string BALL_NUM_TEXT_STR = "剩{n}球";
    public const string REWARD_BTN_STR = "{rate}倍领取\n剩余:{count}次";
    public const string FAIL_RECICE_TIMES_STR = "<color=#ABE2FC>剩余次数：<color=#FFEC75>{n}次</color></color>";
    public const string SUCCESS_AD_TIMES_STR = "<color=#ABE2FC>今日剩余次数：<color=#FFEC75>{n}次</color></color>";
    public const string SUCCESS_VIDEO_TIME_STR = "约{n}秒";
    public const string BUY_TIMES_STR = "今日剩余：{n}次";
    public const string UNLIMITED = "无限制";

    public const string POOLGOLD_INFO = "每<color=#D9170C>消除合成</color>1个球，都会有一笔<color=#D9170C>金币存入</color>存钱罐，记得明天来领取哦！";
    public const string POOLGOLD_BOTTOM_INFO = "今日存钱明日领取，领取无需观看广告";
    public const string WITHDRAW_ITEM_INFO = "提现要求：\n          <color=#f04242>需要{n}元，当前已有{rmb}元</color>";
}
