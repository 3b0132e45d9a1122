/*
 * Drives the settings panel: audio and vibration toggles, buttons that open related screens
 * through GameCtrl, and sign-out and account cancellation buttons shown only to logged-in users.
 * Start wires the buttons once. Init sets the toggle sprites from the passed flags and reads the
 * current login state. Each toggle flips its GameMain flag and redraws from the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    /// <summary>
    /// Initial toggle state handed to Init.
    /// </summary>
    public class UIParams
    {
        public bool isAudio;
        public bool isVidrator;
        public string version;
    }

    public Button closeBtns;

    public Button restartBtn;

    public Button audioSettingBtn;

    public Button vibratorSettingBtn;

    public Button userAgreementBtn;

    public Button privacyPolicyBtn;

    public Button accountCancellationBtn;

    public Button aboutBtn;

    public Button signoutBtn;

    public Text versionText;

    /// <summary>
    /// Indexed by Constant.BoolToInt of the toggle state, so each array needs an entry for both
    /// states.
    /// </summary>
    public Sprite[] audioSA;
    public Sprite[] vibratorSA;

    public Sprite[] audioTextSA;
    public Sprite[] vibratorTextSA;

    public void Init(UIParams _uiParams)
    {
        InitAudioSettingBtn(_uiParams.isAudio);
        InitVibratorSettingBtn(_uiParams.isVidrator);

        // Asks the native layer on each Init, so the two buttons follow the current login state.
        if (SentManager.GetInstance().IsLogin())
        {
            ShowSignoutAndAccountCancellationBtn();
        }
        else
        {
            HideSignoutAndAccountCancellationBtn();
        }
    }

    void InitAudioSettingBtn(bool isOpen)
    {
        // The label sprite uses the inverted state, so its array is read in the opposite order to
        // the background array.
        audioSettingBtn.GetComponent<Image>().sprite = audioSA[Constant.BoolToInt(isOpen)];
        audioSettingBtn.transform.GetChild(0).GetComponent<Image>().sprite = audioTextSA[Constant.BoolToInt(!isOpen)];
    }

    void InitVibratorSettingBtn(bool isOpen)
    {
        vibratorSettingBtn.GetComponent<Image>().sprite = vibratorSA[Constant.BoolToInt(isOpen)];
        vibratorSettingBtn.transform.GetChild(0).GetComponent<Image>().sprite =
            vibratorTextSA[Constant.BoolToInt(!isOpen)];
    }

    void Start()
    {
        restartBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenRestartUI();
        });
        

        audioSettingBtn.onClick.AddListener(()=> {

            // GameMain holds the setting that other code reads, for example
            // SentManager.SetVibrator, which checks IsVidrator.
            GameMain.GetInstance().IsAudio = !GameMain.GetInstance().IsAudio;
            InitAudioSettingBtn(GameMain.GetInstance().IsAudio);
        });

        vibratorSettingBtn.onClick.AddListener(()=> 
        {
            GameMain.GetInstance().IsVidrator = !GameMain.GetInstance().IsVidrator;
            InitVibratorSettingBtn(GameMain.GetInstance().IsVidrator);
        });

        closeBtns.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseSettingUI();
        });

        userAgreementBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });

        privacyPolicyBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });

        accountCancellationBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenAccountCancellationUI();
        });

        aboutBtn.onClick.AddListener(AboutGame);

        signoutBtn.onClick.AddListener(Signout);
    }
    /// <summary>
    /// Hides the about, cancellation and sign-out buttons. A later Init for a logged-in user shows
    /// cancellation and sign-out again.
    /// </summary>
    public void InitApproveUI()
    {
        aboutBtn.gameObject.SetActive(false);
        accountCancellationBtn.gameObject.SetActive(false);
        signoutBtn.gameObject.SetActive(false);
    }
    public void ShowSignoutAndAccountCancellationBtn()
    {
        accountCancellationBtn.gameObject.SetActive(true);
        signoutBtn.gameObject.SetActive(true);
    }

    public void HideSignoutAndAccountCancellationBtn()
    {
        accountCancellationBtn.gameObject.SetActive(false);
        signoutBtn.gameObject.SetActive(false);
    }

    private void AboutGame()
    {
        GameCtrl.GetInstance().OpenHowToPlay2UI(HowToPlay2UI.UIState.Normal);
        Debug.Log("-----------AboutGames");
    }

    private void Signout()
    {
        Debug.Log("-----------Signout");
        // Guests get a toast instead of the sign-out screen.
        if (SentManager.GetInstance().IsLogin())
        {
            GameCtrl.GetInstance().OpenSignoutUI();
        }
        else
        {
            GameCtrl.GetInstance().OpenToastUI("游客，不能退出登录。");
        }
    }
}
