/*
 * Asks the player to confirm leaving. OK logs out through SentManager and reloads the game on
 * success, or shows a toast with the error on failure; cancel and close both just close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignoutUI : MonoBehaviour
{
    public Button okBtn;
    public Button cancelBtn;
    public Button closeBtn;

    public void Init(JSONObject data)
    {
    }

    void Start()
    {
        okBtn.onClick.AddListener(OnClickOkBtn);
        cancelBtn.onClick.AddListener(OnClickCancelBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    private void OnClickOkBtn()
    {
        SentManager.GetInstance().LogOut((jo) => {
            GameMain.ReloadGame();
        }, (error) => {
            // The error is appended directly after a fixed message.
            GameCtrl.GetInstance().OpenToastUI("退出游戏失败" + error);
        });
    }
    private void OnClickCancelBtn()
    {
        GameCtrl.GetInstance().CloseSignoutUI();
    }
    private void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseSignoutUI();
    }
}
