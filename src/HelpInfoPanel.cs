/*
 * Fills an optional title and body Text from the JSON fields "title" and "info". A Text left
 * unassigned is simply skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpInfoPanel : MonoBehaviour
{
    public Text titleText;
    public Text infoText;

    public Button helpBtn;


    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data">{"title":"xxxxx","info":"xxxxx"}</param>
    public void SetData(JSONObject data)
    {
        if (titleText != null)
        {
            titleText.text = data["title"].str;
        }

        if (infoText != null)
        {
            infoText.text = data["info"].str;
        }
    }
}
