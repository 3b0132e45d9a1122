/*
 * Fills the text fields of one history row from a record object each time Init is called. Rows are
 * reused, so each call overwrites what an earlier record showed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingGoldRecordItem : MonoBehaviour
{
    public Text textTime;
    public Text textRank;
    public Text textScore;    
    public Text textPraise;
    public Text textCoin;

    JSONObject _itemData;

    public void Init(JSONObject itemData)
    {
        Debug.Log("---------------" + itemData);
        _itemData = itemData;

        var time = itemData["date"].str;
        // Joins the two characters at index 4 with everything from index 6, separated by a slash.
        // A date string shorter than six characters throws here.
        textTime.text = time.Substring(4,2) + "/" + time.Substring(6);
        textRank.text = "第" + itemData["rank"].str + "名";
        // "stage" is preferred over "score". If neither field is present, textScore keeps the text
        // from the row's previous record.
        if(itemData.HasField("stage"))
        {
            textScore.text = itemData["stage"].ToString();
        }
        else if (itemData.HasField("score"))
        {
            textScore.text = itemData["score"].ToString();
        }
        
        textPraise.text = itemData["praise"].ToString();
        textCoin.text = itemData["reward"].ToString();
    }
}
