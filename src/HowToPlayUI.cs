/*
 * Shows a rules popup for either the timed or the advance ranking list. It picks the text and
 * title from the menu status and saves in PlayerPrefs, separately for each list, whether the
 * player ticked the do-not-remind toggle. Init fills in the content and forces an immediate layout
 * pass, so the nested size fitters and layout groups fit the new text in the same frame. Callers
 * can check GetIsNotRemindHowToPlay before opening it, and both buttons just close it through
 * GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayUI : MonoBehaviour
{
    public Toggle isNotRemindHowToPlay;
    public Image titleImage;
    public Text textContent;
    public Button btnOk;
    public Button btnClose;
    public Sprite titleTimeS;
    public Sprite titleAdvanceS;
    public ContentSizeFitter bgCSF1;
    public ContentSizeFitter bgCSF2;
    public ContentSizeFitter bgCSF3;
    public ContentSizeFitter constentCSF;
    public VerticalLayoutGroup bgVLG1;
    public VerticalLayoutGroup bgVLG2;
    public VerticalLayoutGroup bgVLG3;
    public VerticalLayoutGroup bgVLG4;

    private bool isNotRemindTime = false;
    private bool isNotRemindAdvance = false;
    public string aboutAdvanceRankStr;
    public string aboutTimeRankStr;
    private RankingListUI.MenuStatus MENU_STATUS;

    /// <summary>
    /// Any status other than these two lists leaves the title and text as they were.
    /// </summary>
    public void Init(RankingListUI.MenuStatus ms)
    {
        MENU_STATUS = ms;

        switch (MENU_STATUS)
        {
            case RankingListUI.MenuStatus.TIME_GAME_LIST:
                textContent.text = aboutTimeRankStr;
                titleImage.sprite = titleTimeS;
                titleImage.SetNativeSize();
                break;
            case RankingListUI.MenuStatus.ADVANCE_LIST:
                textContent.text = aboutAdvanceRankStr;
                titleImage.sprite = titleAdvanceS;
                titleImage.SetNativeSize();
                break;
            default:
                break;
        }

        // With the OnEnable listener in place, a change to isOn here fires
        // OnIsNotRemindHowToPlayChange, which writes the same stored value back.
        isNotRemindHowToPlay.isOn = GetIsNotRemindHowToPlay(MENU_STATUS);

        // The text is rebuilt first, then the backgrounds, so each fitter measures children that
        // already have their new size. The SetLayoutVertical calls then apply the vertical sizes
        // now instead of at the next canvas update.
        LayoutRebuilder.ForceRebuildLayoutImmediate(textContent.rectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(bgCSF1.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(bgCSF2.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(bgCSF3.GetComponent<RectTransform>());
        bgCSF1.SetLayoutVertical();
        bgCSF2.SetLayoutVertical();
        bgCSF3.SetLayoutVertical();
        constentCSF.SetLayoutVertical();
        bgVLG1.SetLayoutVertical();
        bgVLG2.SetLayoutVertical();
        bgVLG3.SetLayoutVertical();
        bgVLG4.SetLayoutVertical();
    }

    /// <summary>
    /// Listeners are added on each enable and all removed on disable, so they never stack across
    /// reopenings.
    /// </summary>
    private void OnEnable()
    {
        btnClose.onClick.AddListener(OnClickedBtnClose);
        btnOk.onClick.AddListener(OnClickedBtnOk);
        isNotRemindHowToPlay.onValueChanged.AddListener((bool b) =>
        {
            OnIsNotRemindHowToPlayChange(b);
        });
    }

    private void OnDisable()
    {
        btnClose.onClick.RemoveAllListeners();
        btnOk.onClick.RemoveAllListeners();
        isNotRemindHowToPlay.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Each list has its own key, so ticking the box for one list does not silence the other; other
    /// statuses store nothing.
    /// </summary>
    private void OnIsNotRemindHowToPlayChange(bool isOn)
    {
        switch (MENU_STATUS)
        {
            case RankingListUI.MenuStatus.TIME_GAME_LIST:
                PlayerPrefs.SetInt("isNotRemindTime", Constant.BoolToInt(isOn));
                break;
            case RankingListUI.MenuStatus.ADVANCE_LIST:
                PlayerPrefs.SetInt("isNotRemindAdvance", Constant.BoolToInt(isOn));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// An unset key reads as false, so the reminder is on by default; any other status always
    /// returns false.
    /// </summary>
    public static bool GetIsNotRemindHowToPlay(RankingListUI.MenuStatus ms)
    {
        switch (ms)
        {
            case RankingListUI.MenuStatus.TIME_GAME_LIST:
                return Constant.IntToBool(PlayerPrefs.GetInt("isNotRemindTime", Constant.BoolToInt(false)));
            case RankingListUI.MenuStatus.ADVANCE_LIST:
                return Constant.IntToBool(PlayerPrefs.GetInt("isNotRemindAdvance", Constant.BoolToInt(false)));
            default:
                return false;
        }
    }

    private void OnClickedBtnOk()
    {
        GameCtrl.GetInstance().CloseHowToPlayUI();
    }

    private void OnClickedBtnClose()
    {
        GameCtrl.GetInstance().CloseHowToPlayUI();
    }
}
