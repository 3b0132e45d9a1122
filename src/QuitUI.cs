/*
 * Quit-confirmation dialog: the continue and close buttons both just close it through GameCtrl,
 * while the quit button calls GameMain.BackNormalGame. Init accepts data but does nothing with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitUI : MonoBehaviour
{
    public Button continueBtn;
    public Button quitBtn;
    public Button closeBtn;
    
    public void Init(JSONObject data)
    {
        
    }

    /// <summary>
    /// Listeners are attached once here and never removed.
    /// </summary>
    void Start()
    {
        continueBtn.onClick.AddListener(OnClickContinueBtn);
        quitBtn.onClick.AddListener(OnClickQuitBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    private void OnClickContinueBtn()
    {
        GameCtrl.GetInstance().CloseQuitUI();
    }

    private void OnClickQuitBtn()
    {
        GameMain.BackNormalGame();
    }

    private void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseQuitUI();
    }
}
