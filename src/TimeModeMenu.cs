/*
 * Timed-mode menu whose only behavior is a close button that opens the quit dialog through
 * GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeModeMenu : MonoBehaviour
{
    public Text titleText;
    public Text scoreText;
    public Text timeText;
    public Button closeBtn;

    private void Start()
    {
        closeBtn.onClick.AddListener(() => { GameCtrl.GetInstance().OpenQuitUI(); });
    }
}
