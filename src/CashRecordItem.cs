/*
 * Fills one withdrawal-record row from a JSON entry. The time is shown as month/day plus clock
 * time, and the amount is floored to two decimals with a yuan suffix. The server's desc is shown
 * as given. All three texts take one colour chosen by status.
 */
using UnityEngine;
using UnityEngine.UI;
public class CashRecordItem : MonoBehaviour {
    public Text textRecordTime;
    public Text textRecordNum;
    public Text textRecordStatus;

    public Color colorNormalText;
    public Color colorRedText;
    public void Init(JSONObject itemData) {
        textRecordTime.text = Constant.unix2Str(itemData["time"].i,"MM/dd HH:mm:ss");
        textRecordNum.text = Constant.ToFixedFloor(itemData["amount"].f,2) + "元";
        textRecordStatus.text = itemData["desc"].str;
        
        // The status is cast from the JSON integer. Values 1 to 3 give the normal colour; 4 to 8
        // and any other value, such as 0 or 9, give the red colour.
        var color = GetTextColor((int)itemData["status"].i);
        textRecordTime.color = color;
        textRecordNum.color = color;
        textRecordStatus.color = color;

        // Each label is refit horizontally right after its string changes, so its width follows
        // the new text.
        textRecordTime.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        textRecordNum.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        textRecordStatus.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }

    private Color GetTextColor(int status) {
        switch (status)
        {
            case 1:
                return colorNormalText;
            case 2:
                return colorNormalText;
            case 3:
                return colorNormalText;
            case 4:
                return colorRedText;
            case 5:
                return colorRedText;
            case 6:
                return colorRedText;
            case 7:
                return colorRedText;
            case 8:
                return colorRedText;
            default:
                return colorRedText;
        }
    }
}
