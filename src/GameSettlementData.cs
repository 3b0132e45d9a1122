/*
 * Per-battle settlement record holding running totals for combos, exact combos, pins and ordered
 * merges, each paired with a best value, plus gold amounts and two hit lists. Total setters store
 * any value, while each Best setter only ever raises its record. Callers can therefore feed every
 * new total into the matching Best property and keep the maximum. AddHits writes a hit into both
 * lists, while AddTotalHits writes only into totalHits.
 */
using System.Collections.Generic;
[System.Serializable]
public class GameSettlementData
{
    /// <summary>
    /// 此次战斗中获得的矿石数量
    /// </summary>
    public int poolGold;
    /// <summary>
    /// 此次战斗最高连击
    /// </summary>
    private int totalContinueMergeNum;
    /// <summary>
    /// 最高连击
    /// </summary>
    private int bestContinueMergeNum;
    /// <summary>
    /// 此次战斗最高精准连击
    /// </summary>
    private int totalExactContinueMergeNum;
    /// <summary>
    /// 最高精准连击
    /// </summary>
    private int bestExactContinueMergeNum;
    /// <summary>
    /// 此次战斗踩中小钉子数量最高次数
    /// </summary>
    private int totalPinNum;
    /// <summary>
    /// 小钉子最高记录
    /// </summary>
    private int bestPinNum;
    /// <summary>
    /// 此次战斗是否触发有序合成
    /// </summary>
    private int totalOrderMergeNum;
    /// <summary>
    /// 有序合成最高次数
    /// </summary>
    private int bestOrderMergeNum;
    /// <summary>
    /// 心心坚果和心心遁捕侠的金豆池收入
    /// </summary>
    private int heartPoolGold;

    public int HeartPoolGold
    {
        get { return heartPoolGold; }
        set { heartPoolGold = value; }
    }
    public List<int> totalHits = new List<int>();
    public List<int> hits = new List<int>();
    public void AddHits(int hit)
    {
        AddTotalHits(hit);
        hits.Add(hit);
    }
    public void AddTotalHits(int hit)
    {
        totalHits.Add(hit);
    }
    public int TotalContinueMergeNum
    {
        get { return totalContinueMergeNum; }
        set
        {
            totalContinueMergeNum = value;
        }
    }
    public int TotalExactContinueMergeNum
    {
        get
        {
            return totalExactContinueMergeNum;
        }
        set
        {
            totalExactContinueMergeNum = value;
        }
    }
    public int TotalPinNum
    {
        get
        {
            return totalPinNum;
        }
        set
        {
            totalPinNum = value;
        }
    }
    public int TotalOrderMergeNum
    {
        get { return totalOrderMergeNum; }
        set
        {
            totalOrderMergeNum = value;
        }
    }
    public int BestContinueMergeNum
    {
        get { return bestContinueMergeNum; }
        set
        {
            // A lower value is ignored silently and values below 2 never count, so a single merge
            // is never a record; this setter offers no way to reset the field.
            if (value > bestContinueMergeNum && value >= 2)
            {
                bestContinueMergeNum = value;
            }
        }
    }
    public int BestExactContinueMergeNum
    {
        get { return bestExactContinueMergeNum; }
        set
        {
            if (value > bestExactContinueMergeNum && value >= 2)
            {
                bestExactContinueMergeNum = value;
            }
        }
    }
    public int BestPinNum
    {
        get { return bestPinNum; }
        set
        {
            // Pin records have no minimum of 2, so any higher count, even 1, is kept.
            if (value > bestPinNum)
            {
                bestPinNum = value;
            }
        }
    }
    public int BestOrderMergeNum
    {
        get { return bestOrderMergeNum; }
        set
        {
            if (value > bestOrderMergeNum && value >= 2)
            {
                bestOrderMergeNum = value;
            }
        }
    }
}
