using UnityEngine;

/// <summary>
/// Explains inviting; GameCtrl hands it the avatar and the invite link.
/// </summary>
public class InviteHelpUI : MonoBehaviour
{
    public void Init(string avatarUrl, string inviteUrl)
    {
    }
}
