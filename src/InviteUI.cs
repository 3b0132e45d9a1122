/*
 * Wires the four buttons once, in Start, through GameCtrl. Each time the panel is enabled it
 * requests INVITE_INFO again and stores the avatar and invite link. The share and help buttons
 * pass those stored values on, and a failed request shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The invite panel: loads the player's avatar and invite link, and opens the share, help and
/// record panels with them.
/// </summary>
public class InviteUI : MonoBehaviour
{
    public Button btnClose;
    public Button btnShare;
    public Button btnHelp;
    public Button btnRecord;
    public Text textInviteUrl;
    /// <summary>
    /// These stay null until the first response arrives. A share or help click before then passes
    /// null values.
    /// </summary>
    private string _avatarUrl;
    private string _inviteUrl;

    void Start()
    {
        btnClose.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseInviteUI();
        });
        btnShare.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenShareUI(_avatarUrl, _inviteUrl);
        });
        btnHelp.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenInviteHelpUI(_avatarUrl, _inviteUrl);
        });
        btnRecord.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenInviteRecordUI();
        });
    }

    void OnEnable()
    {
        // This request runs on every enable, so the link shown is refreshed each time the panel
        // opens.
        RequestUtils.Request(Constant.INVITE_INFO, null, (res) =>
        {
            _avatarUrl = res["avatar"].str;
            _inviteUrl = res["invite_url"].str;
            textInviteUrl.text = _inviteUrl;
        }, (errCode, err) =>
        {
            GameCtrl.GetInstance().OpenToastUI("加载邀请信息失败：" + err);
        });
    }
}
