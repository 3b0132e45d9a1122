/*
 * Drives a reward-claim panel. Callers pick the reward icon and amount and choose a single or
 * multiplied rate display. They also show, hide or enable the free, ad and close buttons, and
 * register the actions for the ad and free buttons. Start wires each button once to a private
 * handler that invokes whatever action is stored at click time, while the close button goes
 * straight to GameCtrl.CloseReceiveUI. While the panel is enabled a background light spins via
 * LeanTween. Disabling stops the spin and drops both stored actions, so callers must register them
 * again each time the panel is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReceiveUIHolder : MonoBehaviour
{
    /// <summary>
    /// Spun by a LeanTween loop while the panel is enabled, and reset to no rotation on each
    /// enable.
    /// </summary>
    [SerializeField]
    private Image imgBgLight;

    /// <summary>
    /// Holds the icon and the amount; it needs a RectTransform and a ContentSizeFitter, which are
    /// fetched on every icon or amount change.
    /// </summary>
    [SerializeField]
    private GameObject objReceiveInfo;

	[SerializeField]
    private Image imgReceiveIcon;

	[SerializeField]
    private Text textReceiveNum;

    [SerializeField]
    private Text textTimes;

    [SerializeField]
    private Button btnReceiveAd;

    /// <summary>
    /// singleRate and multiRate are shown one at a time by ShowSingleRate and ShowMultiRate.
    /// </summary>
    [SerializeField]
    private Image singleRate;
    
    [SerializeField]
    private GameObject multiRate;
    
    [SerializeField]
    private Image imgRate;

    [SerializeField]
    private Button btnReceiveFree;

    [SerializeField]
    private Button btnClose;

    // Icon source.
    [SerializeField]
    private Sprite spIconCoin;

    [SerializeField]
    private Sprite spIconRainbow;

    [SerializeField]
    private Sprite spIconBomb;

    // Callback.
    private Action cbReceiveAd;
    private Action cbReceiveFree;

    public void SetReceiveType(Constant.ReceiveType type)
    {
        imgReceiveIcon.sprite = GetSpriteRewardIcon(type);
        imgReceiveIcon.SetNativeSize();
        // The native size follows the new sprite, so the layout is rebuilt at once and the
        // container fits the new icon this frame rather than after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(objReceiveInfo.GetComponent<RectTransform>());
        // Reapplies the fitter's horizontal sizing after the forced rebuild.
        objReceiveInfo.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }

    public void SetReceiveNum(string strNum)
    {
        textReceiveNum.text = strNum;
        // Same rebuild as SetReceiveType, since a longer amount string changes the width needed.
        LayoutRebuilder.ForceRebuildLayoutImmediate(objReceiveInfo.GetComponent<RectTransform>());
        objReceiveInfo.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }

    // Show multi rate display.
    public void ShowMultiRate(int rate)
    {
        multiRate.gameObject.SetActive(true);
        // A rate outside 1 to rateImageHSA.Length throws here, after multiRate has already been
        // activated.
        imgRate.sprite = GetSpriteRate(rate);
        imgRate.SetNativeSize();

        singleRate.gameObject.SetActive(false);
    }

    // Show single rate display.
    public void ShowSingleRate()
    {
        multiRate.gameObject.SetActive(false);
        singleRate.gameObject.SetActive(true);
    }

    // Show/hide receive free btn.
    public void ShowReceiveFreeBtn(bool show)
    {
        btnReceiveFree.gameObject.SetActive(show);
    }

    // Show/hide close btn.
    public void ShowCloseBtn(bool show)
    {
        btnClose.gameObject.SetActive(show);
    }

    // Show free times.
    public void ShowTimesText(bool show)
    {
        textTimes.gameObject.SetActive(show);
    }

    public void SetTimesText(string text)
    {
        textTimes.text = text;
    }

    // Setup callback.
    public void SetReceiveAdListener(Action listener)
    {
        // Replaces any earlier action, so only one action per button is kept.
        this.cbReceiveAd = listener;
    }

    public void SetReceiveFreeListener(Action listener)
    {
        this.cbReceiveFree = listener;
    }

    // Enable receive btn.
    public void EnableReceiveAdBtn(bool enable)
    {
        btnReceiveAd.interactable = enable;
    }

    public void EnableReceiveFreeBtn(bool enable)
    {
        btnReceiveFree.interactable = enable;
    }

    public void EnableCloseBtn(bool enable)
    {
        btnClose.interactable = enable;
    }

    private void Start()
    {
        // Start runs once, so this class adds one handler per button; the handlers read the stored
        // actions at click time, letting callers change them without touching the buttons.
        btnClose.onClick.AddListener(OnClickedClose);
        btnReceiveAd.onClick.AddListener(OnClickedReceiveAd);
        btnReceiveFree.onClick.AddListener(OnClickedReceiveFree);
    }

    private void OnEnable()
    {
        // Resetting the angle makes each showing start the spin from 0 rather than where the last
        // tween stopped.
        imgBgLight.transform.rotation = Quaternion.identity;
        // Turns to 180 degrees over 10 seconds, and setLoopClamp restarts from the start value on
        // each loop.
        LeanTween.rotateZ(imgBgLight.gameObject, 180f, 10f).setLoopClamp();
    }

    private void OnDisable()
    {
        // Dropping the actions keeps a panel shown again later from firing callbacks set for an
        // earlier showing.
        this.cbReceiveAd = null;
        this.cbReceiveFree = null;
        LeanTween.cancel(imgBgLight.gameObject);
    }

    private void OnClickedClose()
    {
        GameCtrl.GetInstance().CloseReceiveUI();
    }

	private void OnClickedReceiveAd()
    {
        // Does nothing if no action was set since the last enable.
        this.cbReceiveAd?.Invoke();
    }

    // Receive free.
    private void OnClickedReceiveFree()
    {
        this.cbReceiveFree?.Invoke();
    }

    // Get given reward icon.
    private Sprite GetSpriteRewardIcon(Constant.ReceiveType receiveType)
    {
        // Gold and Coin both give the coin sprite; any other value throws instead of returning
        // null.
        switch (receiveType)
        {
            case Constant.ReceiveType.Gold:
                return spIconCoin;
            case Constant.ReceiveType.Coin:
                return spIconCoin;
            case Constant.ReceiveType.Rainbow:
                return spIconRainbow;
            case Constant.ReceiveType.Bomb:
                return spIconBomb;
            default:
                throw new System.Exception("Unsupported receive type.");
        }
    }

    // Get rate image by rate.
    private Sprite GetSpriteRate(int adRate)
    {
        // Valid rates run from 1 to the length of rateImageHSA; with 4 sprites, for example, 4
        // passes while 0 and 5 throw.
        if (adRate < 1 || adRate > GameCtrl.GetInstance().rateImageHSA.Length)
        {
            throw new System.Exception("Unsupported ad rate.");
        }
        return GameCtrl.GetInstance().GetRateHSprite(adRate);
    }
}
