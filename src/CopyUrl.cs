/*
 * Acts as a share listener: sharing copies the invite link through the TabShareUrl on the same
 * object.
 */
using UnityEngine;

public class CopyUrl : MonoBehaviour, IShareListener
{
    public void OnShare()
    {
        // 复制邀请链接
        transform.GetComponent<TabShareUrl>().OnClickCopyUrl();
    }
}
