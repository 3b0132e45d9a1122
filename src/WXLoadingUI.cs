/*
 * Runs a WeChat login dialog. wxBtn sends the login request through SentManager, two buttons open
 * the agreement and policy pages, and closeBtn closes the dialog. The red bubble's first child
 * loops a slow vertical float; turning the terms toggle on stops and hides it. A tap on login
 * without the toggle plays a short sideways shake that hands back to the float.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WeChat login screen. Login is sent only after the terms toggle is on; otherwise the reminder
/// bubble shakes.
/// </summary>
public class WXLoadingUI : MonoBehaviour
{
    public Toggle readToggle;
    public GameObject redBubble;
    public Button wxBtn;
    public Button userAgreementBtn;
    public Button privacyPolicyBtn;
    public Button closeBtn;

    /// <summary>
    /// Float amplitude and per-leg time. One cycle has three legs of 0.8 s each, about 2.4 s in
    /// all.
    /// </summary>
    private float flutterR = 10f;
    private float flutterTime = 0.8f;
    /// <summary>
    /// Shake amplitude and per-leg time: three 0.1 s legs, about 0.3 s before the float resumes.
    /// </summary>
    private float shakingR = 10f;
    private float shakingTime = 0.1f;


    // Start is called before the first frame update
    void Start()
    {

        readToggle.onValueChanged.AddListener(OnReadToggleValueChanged);
        wxBtn.onClick.AddListener(() =>
        {
            if (readToggle.isOn)
            {
                SentManager.GetInstance().SendLoginWX();
            }
            else
            {
                PlayRedBubbleShaking(redBubble.transform.GetChild(0));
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
        closeBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseWXLoadingUI();
        });
        
        // The float starts here whatever the toggle's initial state.
        PlayRedBubbleAnima();
    }

    private void OnReadToggleValueChanged(bool isON)
    {
        if (isON)
        {
            StopRedBubbleAnimation(redBubble.transform.GetChild(0));
            redBubble.gameObject.SetActive(false);
        }
        else
        {
            redBubble.gameObject.SetActive(true);
            PlayRedBubbleAnima();
        }
    }

    public void PlayRedBubbleAnima()
    {
        StartRedBubbleAnimation(redBubble.transform.GetChild(0));
    }

    /// <summary>
    /// 开始红气泡动画
    /// </summary>
    public void StartRedBubbleAnimation(Transform transformBtnIcon)
    {
        // Earlier tweens are cancelled first so only one loop runs. Each leg moves to an absolute
        // local position: up 10, down 10, then zero. The restart is a zero-delay call tied to the
        // same object, so LeanTween.cancel on that object also ends the loop.
        if (transformBtnIcon == null) return;
        StopRedBubbleAnimation(transformBtnIcon);
        transformBtnIcon.gameObject.LeanMoveLocal(Vector3.up * flutterR, flutterTime).setOnComplete(() =>
        {
            transformBtnIcon.gameObject.LeanMoveLocal(Vector3.down * flutterR, flutterTime).setOnComplete(() =>
            {
                transformBtnIcon.gameObject.LeanMoveLocal(Vector3.zero, flutterTime).setOnComplete(()=>
                {
                    LeanTween.delayedCall(transformBtnIcon.gameObject, 0, () =>
                    {
                        StartRedBubbleAnimation(transformBtnIcon);
                    });
                });
            });
        });
    }
    
    /// <summary>
    /// 红色泡泡晃动动画
    /// </summary>
    public void PlayRedBubbleShaking(Transform transformBtnIcon)
    {
        // Cancelling the float first keeps the two motions from fighting over the position.
        LeanTween.cancel(transformBtnIcon.gameObject);
        transformBtnIcon.gameObject.LeanMoveLocal(Vector3.left * shakingR, shakingTime).setOnComplete(() =>
        {
            transformBtnIcon.gameObject.LeanMoveLocal(Vector3.right * shakingR, shakingTime).setOnComplete(() =>
            {
                transformBtnIcon.gameObject.LeanMoveLocal(Vector3.zero, shakingTime).setOnComplete(()=>
                {
                    LeanTween.delayedCall(transformBtnIcon.gameObject, 0, () =>
                    {
                        StartRedBubbleAnimation(transformBtnIcon);
                    });
                });
            });
        });
    }
    
    /// <summary>
    /// 停止红气泡动画
    /// </summary>
    public void StopRedBubbleAnimation(Transform transformBtnIcon)
    {
        if (transformBtnIcon == null) return;
        LeanTween.cancel(transformBtnIcon.gameObject);
        // Snaps back to the rest position so the next start begins from zero.
        transformBtnIcon.gameObject.transform.localPosition = Vector3.zero;
    }
}
