/*
 * Switches between share tabs chosen by a RadioGroup. Indices 0 and 1 both show the image panel, 2
 * shows the QR code panel and 3 the URL panel. Each switch activates one panel, deactivates the
 * others and stores the IShareListener component that OnShare forwards to. SetInfo pushes the same
 * avatar and share URLs into all three tab components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShareContent : MonoBehaviour
{
    public GameObject objRadioGroup;
    public GameObject objShareImages;
    public GameObject objShareQrcode;
    public GameObject objShareUrl;
    /// <summary>
    /// Stays null until a radio change picks a tab, so OnShare does nothing before then.
    /// </summary>
    IShareListener _shareListener = null;

    void Start()
    {
        objRadioGroup.GetComponent<RadioGroup>().AddChangeListener(OnRadioChanged);
    }

    private void OnRadioChanged(int idx)
    {
        // Indices outside 0 to 3 leave the panels and the listener unchanged.
        switch(idx)
        {
            case 0: ShowShareToFrends();break;
            case 1: ShowShareToTimeline();break;
            case 2: ShowShareQrcode();break;
            case 3: ShowShareUrl();break;
        }
    }

    private void ShowShareToFrends()
    {
        objShareImages.SetActive(true);
        objShareQrcode.SetActive(false);
        objShareUrl.SetActive(false);
        // Friends and timeline use the same panel and differ only in the listener, so
        // objShareImages must carry both ShareToFrends and ShareToTimeline.
        _shareListener = objShareImages.GetComponent<ShareToFrends>();
    }

    private void ShowShareToTimeline()
    {
        objShareImages.SetActive(true);
        objShareQrcode.SetActive(false);
        objShareUrl.SetActive(false);
        _shareListener = objShareImages.GetComponent<ShareToTimeline>();
    }
    private void ShowShareQrcode()
    {
        objShareImages.SetActive(false);
        objShareQrcode.SetActive(true);
        objShareUrl.SetActive(false);
        _shareListener = objShareQrcode.GetComponent<SaveQrcode>();
    }
    private void ShowShareUrl()
    {
        objShareImages.SetActive(false);
        objShareQrcode.SetActive(false);
        objShareUrl.SetActive(true);
        _shareListener = objShareUrl.GetComponent<CopyUrl>();
    }

    public void OnShare()
    {
        _shareListener?.OnShare();
    }

    public void SetInfo(string avatarUrl, string shareUrl)
    {
        // All three tabs receive the info, whichever one is currently active.
        objShareImages.GetComponent<TabShareImages>().SetInfo(avatarUrl, shareUrl);
        objShareQrcode.GetComponent<TabShareQrcode>().SetInfo(avatarUrl, shareUrl);
        objShareUrl.GetComponent<TabShareUrl>().SetInfo(avatarUrl, shareUrl);
    }
}
