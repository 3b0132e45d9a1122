/*
 * Timeline-tab share listener: writes the selected image to the same share.jpg as the friends
 * listener, then calls ShareApp with type 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShareToTimeline : MonoBehaviour, IShareListener
{
    public void OnShare()
    {
        Debug.Log("share image to timeline...");
        string sharePath = Application.persistentDataPath + "/share.jpg";
        // 将分享图片保存到本地
        transform.GetComponent<TabShareImages>().SaveImage(sharePath);
        SentManager.GetInstance().ShareApp(2, sharePath);
    }
}
