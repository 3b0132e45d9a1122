/*
 * URL share tab: SetInfo shows the share URL as text, and the copy button sends that text to
 * CopyText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabShareUrl : MonoBehaviour, IShareContent
{
    public Text textShareUrl;
    public Button btnCopyUrl;

    void Start()
    {
        btnCopyUrl.onClick.AddListener(OnClickCopyUrl);
    }

    public void OnClickCopyUrl()
    {
        Debug.Log("copy invite url...");
        // Copies the displayed text, so it copies whatever SetInfo last set and skips an empty
        // label.
        if (textShareUrl.text != null && textShareUrl.text != "")
        {
            SentManager.GetInstance().CopyText(textShareUrl.text);
        }
    }

    public void SetInfo(string avatarUrl, string shareUrl)
    {
        textShareUrl.text = shareUrl;
    }
}
