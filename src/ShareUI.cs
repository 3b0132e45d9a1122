/*
 * Share popup. Init stores the avatar and invite URLs, the cancel button closes the popup through
 * GameCtrl, and every enable passes the stored URLs to ShareContent at the end of the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShareUI : MonoBehaviour
{
    public Button btnCancel;
    public ShareContent shareContent;
    private string _avatarUrl;
    private string _inviteUrl;

    public void Init(string avatarUrl, string inviteUrl)
    {
        _avatarUrl = avatarUrl;
        _inviteUrl = inviteUrl;
    }

    void Start()
    {
        btnCancel.onClick.AddListener(()=> {
            GameCtrl.GetInstance().CloseShareUI();
        });
    }

    void OnEnable()
    {
        // Runs on every enable, so reopening the popup refreshes the tabs with the latest Init
        // values.
        StartCoroutine(SetInviteInfo());
    }

    // 等待一帧，并设置邀请页面信息
    IEnumerator SetInviteInfo()
    {
        // Deferring gives the tabs' Start methods a chance to run first; TabShareImages.SetInfo
        // does nothing while its image array is null.
        yield return new WaitForEndOfFrame();
        shareContent.SetInfo(_avatarUrl, _inviteUrl);
    }
}
