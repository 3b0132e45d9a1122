/*
 * Consent screen. Accepting stores isProtocolOK = 1 in PlayerPrefs and hides the screen; declining
 * exits the app or just closes the screen, depending on GameMain.isDisagreeProtocolExit. The two
 * link buttons open the agreement and policy pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtectionGuidelinesUI : MonoBehaviour
{
    public Button okBtn;
    public Button exitBtn;
    public Button userAgreementBtn;
    public Button privacyPolicyBtn;

    public ScrollRect scrollView;
    public Image infoShadow;

    private Vector2 svvcV2;

    void Start()
    {
        okBtn.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("isProtocolOK", 1);
            gameObject.SetActive(false);
        });

        exitBtn.onClick.AddListener(() =>
        {
            if (GameMain.GetInstance().isDisagreeProtocolExit)
            {
                SentManager.GetInstance().AppExit();
            }
            else
            {
                GameCtrl.GetInstance().CloseProtectionGuidelinesUI();
            }
        });

        userAgreementBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });

        privacyPolicyBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });
    }

    void OnEnable()
    {
        scrollView.onValueChanged.AddListener(OnScrollViewValueChanged);
    }

    void OnDisable()
    {
        scrollView.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Sets the shadow's alpha to the normalized vertical scroll position, 1 at the top down to 0
    /// at the bottom; svvcV2 only keeps the last value.
    /// </summary>
    void OnScrollViewValueChanged(Vector2 v2)
    {
        svvcV2 = v2;
        Color tempColor = infoShadow.color;
        tempColor.a = v2.y;
        infoShadow.color = tempColor;
    }
}
