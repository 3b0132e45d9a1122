/*
 * A dismissible tip bubble: SetInfo writes a title and a message into one Text. Either the close
 * button or CloseBubbleTips destroys the bubble's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleTips : MonoBehaviour
{
    public Text infoText;
    public Button closeBtn;
    const string bubbleStr = "{title}\n{msg}";

    void Start ()
    {
        closeBtn.onClick.AddListener(() => 
        {
            Destroy(gameObject);
        });
    }

    public void SetInfo(string title, string msg)
    {
        // The title is substituted first, so a title that itself contains {msg} also gets the
        // message put into it.
        infoText.text = bubbleStr.Replace("{title}", title).Replace("{msg}", msg);
    }

    //取消
    public void CloseBubbleTips() 
    {
        Destroy(gameObject);
    }
}
