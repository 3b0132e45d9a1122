/*
 * Confirms a stage restart. The restart button first runs SentManager.SendHeart, then posts to the
 * stage restart endpoint. On success it restarts the game and closes the panels that
 * CloseAllSomeUI handles. Outside approve mode it also registers a full video ad on a restart
 * event. Cancel and close only dismiss the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartUI : MonoBehaviour
{
    public Image playerImage;
    public Button restartBtn;
    public Button cancelBtn;
    public Button closeBtn;

    /// <summary>
    /// Accepts data but does nothing with it.
    /// </summary>
    public void Init(JSONObject data)
    {
    }

    void Start()
    {
        restartBtn.onClick.AddListener(OnClickRestartBtn);
        cancelBtn.onClick.AddListener(() => 
        {
            GameCtrl.GetInstance().CloseRestartUI();
        });
        closeBtn.onClick.AddListener(() => 
        {
            GameCtrl.GetInstance().CloseRestartUI();
        });
    }

    private void OnEnable()
    {
        // The player image is hidden each time the panel is shown.
        playerImage.gameObject.SetActive(false);
    }
    

    public void OnClickRestartBtn()
    {
        SentManager.SendHeart(() => 
        {
            JSONObject jo = new JSONObject();
            RequestUtils.Request("game/stage/base/restart", jo, (res) => 
            {
                // Both branches restart; they differ only in the ad listener that is registered
                // after the restart.
                if (GameMain.GetInstance().isApprove) {
                    RunRestartGame();
                } else {
                    RunRestartGame();
                    // Each non-approved restart adds a listener on this event; GameMain.InitMap emits it
                    // with EmitOnce, which drops it once it has run.
                    EventBus.GetInstance().AddListener("--restart-game-show-full-video-ad--", o => 
                    {
                        // A failed ad only shows its message as a toast, since the restart has
                        // already happened.
                        SentManager.GetInstance().ShowFullVideoAd(new JSONObject(), ()=> {
                        }, s => {
                            GameCtrl.GetInstance().OpenToastUI(s);
                        });
                    });
                }

            }, (code, err) => 
            {
                // A failed request shows the error and leaves the panel open.
                GameCtrl.GetInstance().OpenToastUI(err);
            });
        }, false);
    }

    private void RunRestartGame() {
        GameMain.GetInstance().RestartGame();
        GameCtrl.GetInstance().CloseAllSomeUI();
    }
}
