/// <summary>
/// Scoring and reward settings. The const scores are copied into callers at compile time; the
/// static fields can change at run time. Each gold weight row is a [ball level, ratio] pair.
/// </summary>
public class StatisticsConfig {
    /// <summary>
    /// 合成积分
    /// </summary>
    public const int MERGE_SCORE = 1;

    /// <summary>
    /// 连续合成积分
    /// </summary>
    public const int CONTINUE_MERGE_SCORE = 1;

    /// <summary>
    /// 成单积分
    /// </summary>
    public const int ORDER_MERGE_SCORE = 1;

    /// <summary>
    /// 碰碰积分
    /// </summary>
    public const int PINPIN_MERGE_SCORE = 1;

    /// <summary>
    /// 获取存钱罐金币的概率
    /// </summary>
    public static float POOL_GOLD_PERCEN = 0f;

    /// <summary>
    /// 存入存钱罐金币数量
    /// </summary>
    public static int MERGE_GOLD = 1;

    /// <summary>
    /// 球合成获得的金币比例[球等级， 比例]
    /// </summary>
    public static int[,] MERGE_GOLD_WEIGHT = { { 5, 500 }, { 4, 1000 }, { 3, 2000 }, { 2, 10000 } };

    //连击获得倍数
    public static int[] CONTINUE_MERGE_RATES = { 1, 3, 5, 10, 15, 20, 30 };
}
