/*
 * Error dialog showing the message set by Init. Restart reloads the whole game; close only closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorInfoUI : MonoBehaviour
{
    public Text infoText;
    public Button restartBtn;
    public Button closeBtn;

    public void Init(string msg)
    {
        infoText.text = msg;
    }

    // Use this for initialization
    void Start()
    {
        restartBtn.onClick.AddListener(() => {
            GameMain.ReloadGame();
        });

        closeBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseErrorInfoUI();
        });
    }
}
