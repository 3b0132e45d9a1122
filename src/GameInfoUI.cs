/*
 * Shows settlement statistics as labelled Text fields: pooled gold, plus total and best counts for
 * four kinds of merge. Init fills the labels once from the data passed in. Update then calls
 * GameMain's SettlementData every frame and rewrites every label from GameMain's
 * GameSettlementData.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInfoUI : MonoBehaviour
{
    public Text coinNumText;

    public Text continueMergeNumText;

    public Text bestContinueMergeNumText;

    public Text exactContinueMergeNumText;

    public Text bestExactContinueMergeNumText;

    public Text pinNumText;

    public Text bestPinNumText;

    public Text orderMergeNumText;

    public Text bestOrderMergeNumText;
    

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// This is a one-off fill. The next Update overwrites it with GameMain's data whenever that
    /// data is not null.
    /// </summary>
    public void Init(GameSettlementData data) 
    {
        coinNumText.text = "存入金币：" + data.poolGold;
        continueMergeNumText.text = "多消：" + data.TotalContinueMergeNum;
        bestContinueMergeNumText.text = "最高多消：" + data.BestContinueMergeNum;
        exactContinueMergeNumText.text = "连消：" + data.TotalExactContinueMergeNum;
        bestExactContinueMergeNumText.text = "最高连消：" + data.BestExactContinueMergeNum;
        pinNumText.text = "反弹消：" + data.TotalPinNum;
        bestPinNumText.text = "最高反弹消：" + data.BestPinNum;
        orderMergeNumText.text = "顺序消：" + data.TotalOrderMergeNum;
        bestOrderMergeNumText.text = "最高顺序消：" + data.BestOrderMergeNum;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is written while GameMain has no settlement data, so the labels keep whatever
        // Init or the scene gave them.
        if (GameMain.GetInstance().GameSettlementData == null)
        {
            return;
        }

        // SettlementData is called before the fields are read, so anything it changes appears on
        // the labels in the same frame.
        GameMain.GetInstance().SettlementData();

        // Each label re-reads the GameMain singleton, and the strings are rebuilt every frame even
        // when the values have not changed.
        coinNumText.text = "存入金币：" + GameMain.GetInstance().GameSettlementData.poolGold;
        continueMergeNumText.text = "多消：" + GameMain.GetInstance().GameSettlementData.TotalContinueMergeNum;
        bestContinueMergeNumText.text = "最高多消：" + GameMain.GetInstance().GameSettlementData.BestContinueMergeNum;
        exactContinueMergeNumText.text = "连消：" + GameMain.GetInstance().GameSettlementData.TotalExactContinueMergeNum;
        bestExactContinueMergeNumText.text = "最高连消：" + GameMain.GetInstance().GameSettlementData.BestExactContinueMergeNum;
        pinNumText.text = "反弹消：" + GameMain.GetInstance().GameSettlementData.TotalPinNum;
        bestPinNumText.text = "最高反弹消：" + GameMain.GetInstance().GameSettlementData.BestPinNum;
        orderMergeNumText.text = "顺序消：" + GameMain.GetInstance().GameSettlementData.TotalOrderMergeNum;
        bestOrderMergeNumText.text = "最高顺序消：" + GameMain.GetInstance().GameSettlementData.BestOrderMergeNum;
    }
}
