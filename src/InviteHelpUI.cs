using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Explains inviting; GameCtrl hands it the avatar and the invite link.
/// </summary>
public class InviteHelpUI : MonoBehaviour
{
    public Button btnClose;
    public Text textInviteUrl;

    void Start()
    {
        btnClose.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseInviteHelpUI();
        });
    }

    public void Init(string avatarUrl, string inviteUrl)
    {
        textInviteUrl.text = inviteUrl;
    }
}
