/*
 * Confirmation dialog for removing the player's account. OK asks SentManager to remove it, then
 * reloads the game on success or shows the error in a toast on failure. Cancel and close both just
 * close the dialog through GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountCancellationUI : MonoBehaviour
{
    public Button okBtn;
    public Button cancelBtn;
    public Button closeBtn;

    /// <summary>
    /// Takes data but uses none of it, so the dialog needs no setup when opened.
    /// </summary>
    public void Init(JSONObject data)
    {
    }

    // Use this for initialization
    void Start()
    {
        okBtn.onClick.AddListener(OnClickOkBtn);
        cancelBtn.onClick.AddListener(OnClickCancelBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    void OnClickOkBtn()
    {
        SentManager.GetInstance().RemoveAccount((JSONObject jo) => {
            GameMain.ReloadGame();
        }, (error) => {
            GameCtrl.GetInstance().OpenToastUI("注销账户失败" + error);
        });
    }

    void OnClickCancelBtn()
    {
        GameCtrl.GetInstance().CloseAccountCancellationUI();
    }

    void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseAccountCancellationUI();
    }
}
