using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Explains inviting; its invite button opens the share panel with the avatar and link from Init.
/// </summary>
public class InviteHelpUI : MonoBehaviour
{
    public Button btnClose;
    public Button btnInvite;
    private string _avatarUrl;
    private string _inviteUrl;

    public void Init(string avatarUrl, string inviteUrl)
    {
        _avatarUrl = avatarUrl;
        _inviteUrl = inviteUrl;
    }

    void Start()
    {
        btnClose.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseInviteHelpUI();
        });
        btnInvite.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseInviteHelpUI();
            GameCtrl.GetInstance().OpenShareUI(_avatarUrl, _inviteUrl);
        });
    }
}
