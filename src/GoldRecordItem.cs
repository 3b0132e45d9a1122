/*
 * Fills one gold-history row with the formatted time, a shortened name and a signed count coloured
 * by its sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldRecordItem : MonoBehaviour {
    public Text textCoinTime;
    public Text textCoinName;
    public Text textCoinNum;

    public Color colorNormalText;
    public Color colorRedText;

    public void Init(JSONObject itemData) {
        textCoinTime.text = Constant.unix2Str(itemData["time"].i, "MM/dd HH:mm:ss");

        string name = itemData["name"].str;
        // A name longer than 10 characters keeps 9 and gains "...", so 15 characters become 12;
        // exactly 10 is kept whole.
        if (name.Length > 10)
        {
            name = name.Substring(0, 9) + "...";
        }
        textCoinName.text = name;

        // Zero counts as positive, showing +0 in the normal colour.
        bool isPositive = itemData["count"].i >= 0;
        textCoinNum.text = (isPositive ? "+" : "-") + System.Math.Abs(itemData["count"].i);
        textCoinNum.color = isPositive ? colorNormalText : colorRedText;
    }
}
