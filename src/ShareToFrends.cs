/*
 * Friends-tab share listener: writes the selected share image to share.jpg in persistent storage,
 * then passes that path to ShareApp with type 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShareToFrends : MonoBehaviour, IShareListener
{
    public void OnShare()
    {
        Debug.Log("share image to frends...");
        string sharePath = Application.persistentDataPath + "/share.jpg";
        // 将分享图片保存到本地
        transform.GetComponent<TabShareImages>().SaveImage(sharePath);
        SentManager.GetInstance().ShareApp(1, sharePath);
    }
}
