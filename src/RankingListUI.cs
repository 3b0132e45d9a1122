/*
 * Drives a leaderboard screen with two tabs, a timed-mode board and an advance board, each of
 * which can show today or yesterday. Init registers the singleton and opens the today timed view.
 * Tab and day switches set menuStatus and dayStatus, which every layout, loading and praise method
 * reads. Switching days toggles the object off and on so that OnEnable adds its listeners again
 * and reloads data for the new state. Data comes from RankingDataManager's cache or, on a miss,
 * from a REFRESH_RANK_DATA event whose answer arrives through LOAD_RANK_DATA_SUCCESS and is routed
 * by its MenuStatus field to the list builders. Dragging a best list to its bottom loads the next
 * page, and praising a row asks the server for a reward and copies the change onto the user's
 * other visible rows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passes itself to every list item it initialises, so item buttons call back into ToPraise and the
/// other handlers here through IOnClickRankingListItemBtn.
/// </summary>
public class RankingListUI : MonoBehaviour, IOnClickRankingListItemBtn
{
    public Image titleTextImage;

    // 计时模式排行榜
    public RankingPanel timeGameMyPanel;
    public RankingPanel timeGameBestPanel;

    // 上课能手排行榜
    public RankingPanel advanceListMyPanel;
    public RankingPanel advanceListBestPanel;

    /// <summary>
    /// The root that RankUIMoveX slides sideways to 1080 and back when the view switches between
    /// today and yesterday.
    /// </summary>
    public GameObject uIPanel;

    public GameObject timeGameGroup;
    public GameObject advanceListGroup;

    /// <summary>
    /// The simple prefab is used for the my panels and for paged rows of a simple panel; the full
    /// prefab is used for best panels and the user info bar's kind of row.
    /// </summary>
    public GameObject simpleRankingListItemPrf;
    public GameObject rankingListItemPrf;

    /// <summary>
    /// Each shadow is faded in and out together with its matching up or down button.
    /// </summary>
    public GameObject shadowUp;
    public GameObject shadowDown;

    /// <summary>
    /// While this row is hidden, HideBtnGroup lowers panelBg's bottom offset from 272 to 25 so the
    /// background fills the freed space.
    /// </summary>
    public GameObject btnGroup;
    public GameObject panelBg;

    public Button timeGameBtn;
    public Button advanceListBtn;

    public Button timeGameAboutBtn;
    public Button advanceListAboutBtn;

    public Button rankingGoldRecordBtn;
    public Button yesterdayRankingBtn;
    public Button startTimeGameBtn;

    public Button myListUpBtn;
    public Button myListDownBtn;

    public Text rankNameText;
    public Text btnTimeText;
    public Text btnRankingText;
    public Text rankingText;
    public Text praiseText;

    public GameObject userInfoBar;

    public Button closeBtn;

    public Sprite todayTitleS;
    public Sprite yesterdayTitleS;

    /// <summary>
    /// Tab backgrounds: ShowPanel gives element 1 to the selected tab and element 0 to the other,
    /// so the array needs at least two sprites.
    /// </summary>
    public Sprite[] labelBtn1SA;

    /// <summary>
    /// Seconds for the my panel to expand or collapse in OnClickMyListUpBtn and
    /// OnClickMyListDownBtn.
    /// </summary>
    private float myListAnimaTime = 0.4f;

    /// <summary>
    /// Holds the negative height of the timed best panel. As a sizeDelta.y it subtracts that height
    /// from a panel's anchored size, and the my-panel animations run between it and 0.
    /// </summary>
    private float panelHeight;

    /// <summary>
    /// Total duration of one RankUIMoveX slide, which RankUIMoveX splits into three steps.
    /// </summary>
    public static float uiMoveAnimaTime = 0.3f;

    /// <summary>
    /// When set, rows whose config marks them as a one-time ad authorize action are left out of
    /// both the item count and the item initialisation.
    /// </summary>
    private bool _isHideAdAuthorizeItem;

    /// <summary>
    /// Stops the advance how-to-play page from opening automatically more than once per opening of
    /// this screen; OnClickCloseBtn resets it.
    /// </summary>
    private bool showedAdvanceHowToPlay = false;

    /// <summary>
    /// The latest normalised scroll position from any of the four scroll views; OnScrollViewEndDrag
    /// reads it to tell whether the drag ended at the bottom.
    /// </summary>
    private Vector2 svvcV2;

    private MenuStatus menuStatus;

    private DayStatus dayStatus;

    /// <summary>
    /// Set only in Init, so GetInstance returns null until Init has run.
    /// </summary>
    private static RankingListUI instance = null;

    public static RankingListUI GetInstance()
    {
        return RankingListUI.instance;
    }

    /// <summary>
    /// Both counters are stored in PlayerPrefs, so their values persist across sessions.
    /// </summary>
    private int automaticOpenAdvanceHowToPlayNum = 0;  // 自动打开上课能手的介绍次数：提高次数

    private int automaticOpenTimeHowToPlayNum = 0;     // 自动打开限时模式的介绍次数：提高次数
   
    public int AutomaticOpenAdvanceHowToPlayNum
    {
        get
        {
            // The cached field serves as the default, so with no stored key the last value in
            // memory is returned; the getter reads PlayerPrefs on every call.
            automaticOpenAdvanceHowToPlayNum = PlayerPrefs.GetInt("automaticOpenAdvanceHowToPlayNum", automaticOpenAdvanceHowToPlayNum);
            return automaticOpenAdvanceHowToPlayNum;
        }
        set
        {
            // The setter writes PlayerPrefs before the field, so an increment such as
            // AutomaticOpenAdvanceHowToPlayNum++ persists straight away.
            PlayerPrefs.SetInt("automaticOpenAdvanceHowToPlayNum", value);
            automaticOpenAdvanceHowToPlayNum = value;
        }
    }

    public int AutomaticOpenTimeHowToPlayNum
    {
        get
        {
            automaticOpenTimeHowToPlayNum = PlayerPrefs.GetInt("automaticOpenTimeHowToPlayNum", automaticOpenTimeHowToPlayNum);
            return automaticOpenTimeHowToPlayNum;
        }
        set
        {
            PlayerPrefs.SetInt("automaticOpenTimeHowToPlayNum", value);
            automaticOpenTimeHowToPlayNum = value;
        }
    }

    /// <summary>
    /// Must run before the screen is used: it sets the singleton, initialises the four panels,
    /// measures panelHeight and then opens the today timed view, which is the default tab.
    /// </summary>
    public void Init()
    {
        RankingListUI.instance = this;
        timeGameMyPanel.Init();
        timeGameBestPanel.Init();
        advanceListMyPanel.Init();
        advanceListBestPanel.Init();
        // 初始化 面板高度
        RefreshPanelHeight();
        ShowTodayRanking();
    }

    // 刷新面板高度
    private void RefreshPanelHeight()
    {
        // Reads the best panel's current rect, so the value is only as current as the last layout
        // pass; InitPanelBgAndBtnGroup calls this again after changing the background offsets.
        panelHeight = -timeGameBestPanel.GetComponent<RectTransform>().rect.height;
    }

    // 初始化 我的榜单大小
    private void InitMyPanel()
    {
        // Sets both my panels to the collapsed size, so after any tab change the best list is
        // shown and the my list starts closed.
        Vector2 sd = timeGameMyPanel.rectTransform.sizeDelta;
        sd.y = panelHeight;
        timeGameMyPanel.rectTransform.sizeDelta = sd;
        sd = advanceListMyPanel.rectTransform.sizeDelta;
        sd.y = panelHeight;
        advanceListMyPanel.rectTransform.sizeDelta = sd;
        praiseText.gameObject.SetActive(true);

    }

    // 初始化 滚动条位置
    private void InitPage()
    {
        // Resets the scroll positions of all four panels. The close handler calls this so the
        // lists start at the same place the next time the screen opens.
        timeGameMyPanel.InitPage();
        timeGameBestPanel.InitPage();
        advanceListMyPanel.InitPage();
        advanceListBestPanel.InitPage();
    }

    // 切换为展示今日排行榜
    private void ShowTodayRanking()
    {
        // The day must be set before OnClickTimeGameBtn, because ShowPanel, RefreshUserInfoBar and
        // InitPanelBgAndBtnGroup all read dayStatus.
        dayStatus = DayStatus.TODAY;

        // The yesterday button is only offered from the today view; ShowYesterdayRanking hides it
        // again.
        yesterdayRankingBtn.gameObject.SetActive(true);

        titleTextImage.sprite = todayTitleS;
        // SetNativeSize is needed because the today and yesterday title sprites can differ in
        // size.
        titleTextImage.SetNativeSize();

        OnClickTimeGameBtn();
    }

    // 切换为展示昨日排行榜
    private void ShowYesterdayRanking()
    {
        // Like ShowTodayRanking, it always falls back to the timed tab; the close button is the
        // way back to today.
        dayStatus = DayStatus.YESTERDAY;

        yesterdayRankingBtn.gameObject.SetActive(false);

        titleTextImage.sprite = yesterdayTitleS;
        titleTextImage.SetNativeSize();

        OnClickTimeGameBtn();
    }

    /// <summary>
    /// 显示开始竞技的按钮
    /// </summary>
    private void ShowTimeGameBtnAndInfo()
    {
        startTimeGameBtn.gameObject.SetActive(true);
        btnTimeText.gameObject.SetActive(true);
        // The ranking label shrinks to 30 while it shares space with the start button and timer
        // text, and grows back to 50 when they are hidden.
        btnRankingText.fontSize = 30;
    }

    /// <summary>
    /// 隐藏开始竞技按钮
    /// </summary>
    private void HideTimeGameBtnAndInfo()
    {
        startTimeGameBtn.gameObject.SetActive(false);
        btnTimeText.gameObject.SetActive(false);
        btnRankingText.fontSize = 50;
    }

    /// <summary>
    /// 点击 查看昨日排行榜按钮
    /// </summary>
    private void OnClickYesterdayRankingBtn()
    {
        Debug.Log("-----------OnClickYesterdayRankingBtn");

        // Slides the panel out to 1080, swaps the content while it is off screen, then slides it
        // back to 0.
        RankUIMoveX(
            uIPanel,
            1080,
            uiMoveAnimaTime,
            () => {
                ShowYesterdayRanking();

                // Turning the object off and on runs OnDisable and then OnEnable. OnEnable adds
                // the listeners again and calls LoadRankingData with the day that was just set to
                // yesterday.
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                // Cancels any tweens on this object that restarting it may have left behind;
                // uIPanel's own tweens are cancelled separately inside RankUIMoveX.
                LeanTween.cancel(gameObject);

                RankUIMoveX(
                    uIPanel,
                    0,
                    uiMoveAnimaTime,
                    () => {

                    }
                );

            }
        );
    }

    /// <summary>
    /// 显示查看我的按钮
    /// </summary>
    private void ShowMyListBtn(Button btn, GameObject shadow, float animaTime = 0.5f)
    {
        // Stopping earlier fades first keeps a fade-out that is still running from later
        // deactivating a button that has just been shown.
        LeanTween.cancel(btn.gameObject);
        LeanTween.cancel(shadow.gameObject);
        Constant.FadeIn(btn.gameObject, animaTime, null, 0).setOnComplete(() =>
        {

        });
        Constant.FadeIn(shadow.gameObject, animaTime, null, 0).setOnComplete(() =>
        {

        });
        // Activation comes after the fades start because FadeIn begins from alpha 0 (its last
        // argument), so the button does not flash at full opacity.
        btn.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
    }


    /// <summary>
    /// 隐藏查看我的按钮
    /// </summary>
    private void HideMyListBtn(Button btn, GameObject shadow, float animaTime = 0.5f)
    {
        // The objects are activated before fading out so the tween can run. The completion
        // callbacks hide them, and with animaTime 0, as in ShowPanel, they are hidden at once.
        LeanTween.cancel(btn.gameObject);
        LeanTween.cancel(shadow.gameObject);
        btn.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
        Constant.FadeOut(btn.gameObject, animaTime, null, 0).setOnComplete(() =>
        {
            btn.gameObject.SetActive(false);
        });
        Constant.FadeOut(shadow.gameObject, animaTime, null, 0).setOnComplete(() =>
        {
            shadow.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 点击 查看我的按钮
    /// </summary>
    private void OnClickMyListUpBtn()
    {
        Debug.Log("---------OnClickMyListUpBtn--");
        Vector2 sd;
        // These defaults are the timed-mode panels, so any menu state outside the switch falls
        // back to that mode.
        RectTransform rectPanel = timeGameMyPanel.rectTransform;
        RankingPanel bastPanel = timeGameBestPanel;
        switch (menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:
                rectPanel = timeGameMyPanel.rectTransform;
                bastPanel = timeGameBestPanel;
                break;
            case MenuStatus.ADVANCE_LIST:
                rectPanel = advanceListMyPanel.rectTransform;
                bastPanel = advanceListBestPanel;
                break;
        }
        // Swaps the control: the up button fades out and the down button fades in, so only one of
        // the two is offered at a time.
        HideMyListBtn(myListUpBtn, shadowUp, 0.5f);
        ShowMyListBtn(myListDownBtn, shadowDown, 0.5f);
        // The best panel is activated before the my panel collapses over it, so it is visible
        // under the shrinking panel.
        bastPanel.gameObject.SetActive(true);
        // Animates the my panel's sizeDelta.y from 0 (full size) to panelHeight (collapsed), then
        // deactivates it when done.
        LeanTween.value(
            rectPanel.gameObject,
            (f => {
            
                sd = rectPanel.sizeDelta;
                sd.y = f;
                rectPanel.sizeDelta = sd;
            
            }), 
            0, 
            panelHeight,
            myListAnimaTime
            ).setOnComplete(() =>
            {
                rectPanel.gameObject.SetActive(false);
            }).setEaseInOutExpo();
        // The praise hint is shown only while the best list is the visible view;
        // OnClickMyListDownBtn hides it.
        praiseText.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击 查看排行榜按钮
    /// </summary>
    private void OnClickMyListDownBtn()
    {
        Debug.Log("---------OnClickMyListDownBtn--");
        Vector2 sd;
        RectTransform rectPanel = timeGameMyPanel.rectTransform;
        RankingPanel bastPanel = timeGameBestPanel;
        switch (menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:
                rectPanel = timeGameMyPanel.rectTransform;
                bastPanel = timeGameBestPanel;
                break;
            case MenuStatus.ADVANCE_LIST:
                rectPanel = advanceListMyPanel.rectTransform;
                bastPanel = advanceListBestPanel;
                break;
        }
        // The reverse of OnClickMyListUpBtn: the my panel is activated first, grows from
        // panelHeight to 0, and the best panel under it is hidden only when the growth ends.
        HideMyListBtn(myListDownBtn, shadowDown, 0.5f);
        ShowMyListBtn(myListUpBtn, shadowUp, 0.5f);
        rectPanel.gameObject.SetActive(true);
        Debug.Log("----------rectPanel.rect.height--" + (-rectPanel.rect.height));
        LeanTween.value(
            rectPanel.gameObject,
            (f => {
                sd = rectPanel.sizeDelta;
                sd.y = f;
                rectPanel.sizeDelta = sd;
            }),
            panelHeight,
            0,
            myListAnimaTime
            ).setOnComplete(() =>
            {
                bastPanel.gameObject.SetActive(false);
            }).setEaseInOutExpo();
        praiseText.gameObject.SetActive(false);

    }

    /// <summary>
    /// 点击 金币记录按钮
    /// </summary>
    private void OnClickRankingGoldRecordBtn()
    {
        GameCtrl.GetInstance().OpenRankingGoldRecordUI();
    }

    /// <summary>
    /// 点击计时模式按钮
    /// </summary>
    private void OnClickTimeGameBtn()
    {
        // Setting menuStatus first matters, since ShowPanel, RefreshUserInfoBar and
        // InitPanelBgAndBtnGroup branch on it. Unlike the advance handler, this one does not call
        // LoadRankingData itself.
        menuStatus = MenuStatus.TIME_GAME_LIST;
        ShowTimeGameBtnAndInfo();
        ShowPanel();
        InitMyPanel();
        RefreshUserInfoBar();
        InitPanelBgAndBtnGroup();
    }

    /// <summary>
    /// 点击上课能手按钮
    /// </summary>
    private void OnClickAdvanceListBtn()
    {
        menuStatus = MenuStatus.ADVANCE_LIST;
        HideTimeGameBtnAndInfo();
        ShowPanel();
        InitMyPanel();

        // Loads or fetches the advance data for the current day. On a cache miss, the loading
        // toast appears and the best panel is hidden until the data arrives.
        LoadRankingData(dayStatus, MenuStatus.ADVANCE_LIST);

        RefreshUserInfoBar();

        //每次进来判断下次要不要提示
        if (
            !HowToPlayUI.GetIsNotRemindHowToPlay(MenuStatus.ADVANCE_LIST)   // 今日不再提醒
            && !showedAdvanceHowToPlay                                      // 是否显示过
            && AutomaticOpenAdvanceHowToPlayNum < 2                         // 自动打开次数
            )
        {
            GameCtrl.GetInstance().OpenHowToPlayUI(MenuStatus.ADVANCE_LIST);
            showedAdvanceHowToPlay = true;
            AutomaticOpenAdvanceHowToPlayNum++;
        }

        InitPanelBgAndBtnGroup();
    }

    /// <summary>
    /// 显示按钮行
    /// </summary>
    private void ShowBtnGroup()
    {
        btnGroup.gameObject.SetActive(true);
        RectTransform rectTransform = panelBg.GetComponent<RectTransform>();
        Vector2 offsetMin = rectTransform.offsetMin;
        // 272 leaves room above the bottom for the button row; HideBtnGroup uses 25 when the row
        // is gone.
        offsetMin.y = 272;
        rectTransform.offsetMin = offsetMin;
    }

    /// <summary>
    /// 隐藏按钮行
    /// </summary>
    private void HideBtnGroup()
    {
        btnGroup.gameObject.SetActive(false);
        RectTransform rectTransform = panelBg.GetComponent<RectTransform>();
        Vector2 offsetMin = rectTransform.offsetMin;
        offsetMin.y = 25;
        rectTransform.offsetMin = offsetMin;
    }

    /// <summary>
    /// 显示规则说明按钮
    /// </summary>
    private void ShowAboutBtn()
    {
        timeGameAboutBtn.gameObject.SetActive(true);
        advanceListAboutBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏规则说明
    /// </summary>
    private void HideAboutBtn()
    {
        timeGameAboutBtn.gameObject.SetActive(false);
        advanceListAboutBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化 面板背景以及按钮组
    /// </summary>
    public void InitPanelBgAndBtnGroup()
    {
        // Layout table: the button row shows only for today's timed board; the about buttons show
        // for both tabs today and are hidden for yesterday.
        switch (menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:
                switch (dayStatus)
                {
                    case DayStatus.TODAY:
                        ShowBtnGroup();
                        ShowAboutBtn();
                        break;
                    case DayStatus.YESTERDAY:
                        HideBtnGroup();
                        HideAboutBtn();
                        break;
                }
                break;
            case MenuStatus.ADVANCE_LIST:
                switch (dayStatus)
                {
                    case DayStatus.TODAY:
                        HideBtnGroup();
                        ShowAboutBtn();
                        break;
                    case DayStatus.YESTERDAY:
                        HideBtnGroup();
                        HideAboutBtn();
                        break;
                }
                break;
        }
        // Recomputes panelHeight after the offsets above have changed, so the next my-panel
        // animation uses the current height.
        RefreshPanelHeight();
    }

    public void RefreshUserInfoBar()
    {
        // Reads only the cache. When nothing is cached for this day and tab, the bar keeps its
        // previous content until the load-success path refreshes it.
        JSONObject rankingData = RankingDataManager.GetInstance().
                                GetRankingData(dayStatus, menuStatus);
        if (rankingData != null)
        {
            userInfoBar.GetComponent<RankingListItem>().
            Init(rankingData["my_rank"], dayStatus, this);

        }
    }

    private void OnClickCloseBtn()
    {

        // From today, the close button leaves the screen. From yesterday, it only goes back to the
        // today view.
        switch (dayStatus)
        {
            case DayStatus.TODAY:
                GameCtrl.GetInstance().CloseRankingListUI();
                // Clearing the cache makes the next opening fetch fresh data instead of showing
                // old ranks.
                RankingDataManager.GetInstance().ClearAllRankingData();
                //恢复滚动条位置
                InitPage();

                // 打开页面 弹一次为判断重置
                showedAdvanceHowToPlay = false;
                break;
            case DayStatus.YESTERDAY:
                RankUIMoveX(
                    uIPanel,
                    1080,
                    uiMoveAnimaTime,
                    () => {
                        ShowTodayRanking();

                        // The same off and on toggle as in the yesterday handler, so OnEnable
                        // reloads the data, this time for today.
                        gameObject.SetActive(false);
                        gameObject.SetActive(true);

                        RankUIMoveX(
                            uIPanel,
                            0,
                            uiMoveAnimaTime,
                            () => {
                                praiseText.gameObject.SetActive(true);
                            }
                        );
                    }
                );
                break;
        }
    }

    /// <summary>
    /// Moves obj to x in three tweens: first by 30 times subX beyond where it starts, then to 30
    /// times subX on the other side of the target, then onto x itself. The steps take 30%, 40% and
    /// 30% of time, so with the default 0.3 s they last 0.09, 0.12 and 0.09 s. The sign and size of
    /// subX come from Constant.FloatToNor applied to the gap between start and target.
    /// </summary>
    public static void RankUIMoveX(GameObject obj, float x, float time, Action onComplete)
    {
        Vector3 vector = obj.transform.localPosition;
        float subX = vector.x - x;
        subX = Constant.FloatToNor(subX);
        // Cancelling first stops an earlier slide on the same object from fighting this one.
        LeanTween.cancel(obj);
        LeanTween.moveLocalX(
            obj,
            vector.x + subX * 30,
            time * 0.3f
        ).setOnComplete(
            delegate () {

                LeanTween.moveLocalX(
                        obj,
                        x - subX * 30,
                        time * 0.4f
                    ).setOnComplete(
                    delegate () {
                        LeanTween.moveLocalX(
                            obj,
                            x,
                            time * 0.3f
                        ).setOnComplete(
                           delegate () {
                               // onComplete may be null; it runs only after the last of the three
                               // steps.
                               if (onComplete != null)
                               {
                                   onComplete();
                               }
                           }
                       );
                    }
                );
            }
        );
    }

    private void OnClickStartTimeGameBtn()
    {
        TimeModeGame.GetInstance().SendRunTimeModeGame(null);
    }

    /// <summary>
    /// Resets the shared layout for the current tab. The my panels are hidden and the best panels
    /// shown, the up button is hidden and the down button shown, both instantly.
    /// </summary>
    private void ShowPanel()
    {
        HideMyListBtn(myListUpBtn, shadowUp, 0);
        ShowMyListBtn(myListDownBtn, shadowDown, 0);
        timeGameMyPanel.gameObject.SetActive(false);
        timeGameBestPanel.gameObject.SetActive(true);
        advanceListMyPanel.gameObject.SetActive(false);
        advanceListBestPanel.gameObject.SetActive(true);

        Vector2 sd;
        switch (menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:

                timeGameGroup.gameObject.SetActive(true);
                advanceListGroup.gameObject.SetActive(false);

                // The tab look is chosen by child lookups: each button needs a child named "bg"
                // with an Image, and a Text somewhere below it.
                timeGameBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];
                advanceListBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];

                timeGameBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");
                advanceListBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");

                rankNameText.text = "排名";
                rankingText.text = "得分";

                // Collapses the selected my panel by its own current height. InitMyPanel then sets
                // both my panels to panelHeight.
                sd = timeGameMyPanel.rectTransform.sizeDelta;
                sd.y = -timeGameMyPanel.rectTransform.rect.height;
                timeGameMyPanel.rectTransform.sizeDelta = sd;

                break;

            case RankingListUI.MenuStatus.ADVANCE_LIST:

                timeGameGroup.gameObject.SetActive(false);
                advanceListGroup.gameObject.SetActive(true);

                timeGameBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                advanceListBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];

                timeGameBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                advanceListBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");

                rankNameText.text = "排名";
                rankingText.text = "过关数";

                sd = advanceListMyPanel.rectTransform.sizeDelta;
                sd.y = -advanceListMyPanel.rectTransform.rect.height;
                advanceListMyPanel.rectTransform.sizeDelta = sd;
                break;
        }

        // The my-list toggle and its shadows are offered only for today; yesterday shows the best
        // list alone.
        switch (dayStatus)
        {
            case DayStatus.TODAY:
                myListUpBtn.gameObject.SetActive(true);
                myListDownBtn.gameObject.SetActive(true);
                shadowUp.gameObject.SetActive(true);
                shadowDown.gameObject.SetActive(true);

                break;
            case DayStatus.YESTERDAY:
                myListUpBtn.gameObject.SetActive(false);
                myListDownBtn.gameObject.SetActive(false);
                shadowUp.gameObject.SetActive(false);
                shadowDown.gameObject.SetActive(false);

                break;
        }
    }

    private string GetDayStr(DayStatus dayStatus)
    {
        // Any value other than the two days gives an empty string.
        switch (dayStatus)
        {
            case RankingListUI.DayStatus.TODAY:
                return "今日";
            case RankingListUI.DayStatus.YESTERDAY:
                return "昨日";
        }
        return "";
    }

    private void OnEnable()
    {
        Debug.Log("----------------OnEnable RankingListUI ");

        // Listeners are added on every enable and all removed in OnDisable, so the off and on
        // toggle used when switching days never leaves duplicate handlers.
        myListDownBtn.onClick.AddListener(OnClickMyListDownBtn);
        myListUpBtn.onClick.AddListener(OnClickMyListUpBtn);
        rankingGoldRecordBtn.onClick.AddListener(OnClickRankingGoldRecordBtn);
        yesterdayRankingBtn.onClick.AddListener(OnClickYesterdayRankingBtn);

        timeGameBtn.onClick.AddListener(OnClickTimeGameBtn);
        advanceListBtn.onClick.AddListener(OnClickAdvanceListBtn);

        closeBtn.onClick.AddListener(OnClickCloseBtn);

        startTimeGameBtn.onClick.AddListener(OnClickStartTimeGameBtn);

        timeGameAboutBtn.onClick.AddListener(delegate ()
        {
            GameCtrl.GetInstance().OpenHowToPlayUI(MenuStatus.TIME_GAME_LIST);
        });

        advanceListAboutBtn.onClick.AddListener(delegate ()
        {
            GameCtrl.GetInstance().OpenHowToPlayUI(MenuStatus.ADVANCE_LIST);
        });

        // All four scroll views write into the same svvcV2, so it holds the position of whichever
        // list moved last.
        timeGameMyPanel.scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);
        timeGameBestPanel.scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);
        advanceListBestPanel.scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);
        advanceListMyPanel.scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);

        EventBus.GetInstance().AddListener(EventDef.LOAD_RANK_DATA_SUCCESS, OnLoadRankingDataSuccess);

        // Loads data for the state that was current when the object was enabled, which is how the
        // toggle in the day-switch handlers makes the new day's data appear.
        LoadRankingData(dayStatus, menuStatus);
    }

    private void OnDisable()
    {
        // All listeners are removed, including the about buttons' delegates, since they are added
        // again on each enable.
        myListDownBtn.onClick.RemoveAllListeners();
        myListUpBtn.onClick.RemoveAllListeners();
        rankingGoldRecordBtn.onClick.RemoveAllListeners();
        yesterdayRankingBtn.onClick.RemoveAllListeners();

        timeGameBtn.onClick.RemoveAllListeners();
        advanceListBtn.onClick.RemoveAllListeners();

        closeBtn.onClick.RemoveAllListeners();

        startTimeGameBtn.onClick.RemoveAllListeners();

        timeGameAboutBtn.onClick.RemoveAllListeners();
        advanceListAboutBtn.onClick.RemoveAllListeners();

        timeGameMyPanel.scrollRect.onValueChanged.RemoveAllListeners();
        timeGameBestPanel.scrollRect.onValueChanged.RemoveAllListeners();
        advanceListBestPanel.scrollRect.onValueChanged.RemoveAllListeners();
        advanceListMyPanel.scrollRect.onValueChanged.RemoveAllListeners();

        EventBus.GetInstance().RemoveListener(EventDef.LOAD_RANK_DATA_SUCCESS, OnLoadRankingDataSuccess);
    }

    /// <summary>
    /// 加载排行榜数据
    /// </summary>
    /// <param name="isHideRankingPanel">加载数据是否暂时隐藏排榜行</param>
    public void LoadRankingData(DayStatus ds, MenuStatus ms,bool isHideRankingPanel = true)
    {
        // Cache hit: the cached object is tagged with its day and tab and handed straight to
        // OnLoadRankingDataSuccess. Cache miss: a refresh is requested through the event bus
        // instead.
        JSONObject rankdata = RankingDataManager.GetInstance().
                                GetRankingData(ds, ms);
        if (rankdata == null)
        {
            JSONObject refreshRankData = new JSONObject();
            // The enums travel as ints, the same field names that OnLoadRankingDataSuccess reads
            // back to route the result.
            refreshRankData.AddField("DayStatus", (int)ds);
            refreshRankData.AddField("MenuStatus", (int)ms);

            GameObject toastUI = null;
            if (isHideRankingPanel)
            {
                // With isHideRankingPanel set, a loading toast is shown and the board's best panel
                // stays hidden until the open event fires. With it unset, the old content stays
                // visible during the load.
                toastUI = GameCtrl.GetInstance().OpenToastUI("加载中...", "");
                HideRankingPanel(ds, ms);
            }
            // The handler captures ds, ms and toastUI from this call, so it shows the panel that
            // was requested and destroys the toast opened here, if there is one.
            EventBus.GetInstance().AddListener("--open-ranking-panel--", (_ =>
            {
                ShowRankingPanel(ds, ms);

                if (toastUI != null)
                {
                    Destroy(toastUI);
                }
            }));

            EventBus.GetInstance().Emit(EventDef.REFRESH_RANK_DATA, refreshRankData);
        }
        else
        {
            // These tags are written into the cached object itself, so later reads of the cache
            // also carry them.
            rankdata.AddField("DayStatus", (int)ds);
            rankdata.AddField("MenuStatus", (int)ms);
            OnLoadRankingDataSuccess(rankdata);
        }
    }
    /// <summary>
    /// 显示排榜界
    /// </summary>
    private void ShowRankingPanel(DayStatus ds, MenuStatus ms)
    {
        // Day does not change which panel is used: both branches for a tab act on that tab's
        // single best panel. HideRankingPanel below follows the same table.
        switch (ms)
        {
            case MenuStatus.TIME_GAME_LIST:
                switch (ds)
                {
                    case DayStatus.TODAY:
                        timeGameBestPanel.gameObject.SetActive(true);
                        break;
                    case DayStatus.YESTERDAY:
                        timeGameBestPanel.gameObject.SetActive(true);
                        break;
                }
                break;
            case MenuStatus.ADVANCE_LIST:
                switch (ds)
                {
                    case DayStatus.TODAY:
                        advanceListBestPanel.gameObject.SetActive(true);
                        break;
                    case DayStatus.YESTERDAY:
                        advanceListBestPanel.gameObject.SetActive(true);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// 隐藏面板
    /// </summary>
    private void HideRankingPanel(DayStatus ds, MenuStatus ms)
    {
        switch (ms)
        {
            case MenuStatus.TIME_GAME_LIST:
                switch (ds)
                {
                    case DayStatus.TODAY:
                        timeGameBestPanel.gameObject.SetActive(false);
                        break;
                    case DayStatus.YESTERDAY:
                        timeGameBestPanel.gameObject.SetActive(false);
                        break;
                }
                break;
            case MenuStatus.ADVANCE_LIST:
                switch (ds)
                {
                    case DayStatus.TODAY:
                        advanceListBestPanel.gameObject.SetActive(false);
                        break;
                    case DayStatus.YESTERDAY:
                        advanceListBestPanel.gameObject.SetActive(false);
                        break;
                }
                break;
        }
    }


    private void OnLoadRankingDataSuccess(object param)
    {
        JSONObject rankData = (JSONObject)param;
        // Only the MenuStatus field decides which board is filled; the day inside the data goes to
        // the user info bar through the setters.
        switch ((MenuStatus)rankData["MenuStatus"].ToInt())
        {
            case MenuStatus.TIME_GAME_LIST:
                SetTimeGameListData(rankData);
                break;
            case MenuStatus.ADVANCE_LIST:
                SetAdvanceListData(rankData);
                break;
        }
    }

    private void OnScrollViewValueChanged(Vector2 v2)
    {
        svvcV2 = v2;
    }

    public void OnScrollViewEndDrag(string panelName)
    {
        // Unity's scroll views report 0 at the bottom, so any value above 0 means the drag did not
        // end at the bottom and nothing more is loaded.
        if (svvcV2.y > 0.0)
        {
            return;
        }
        // Only the two best panels page in more rows; any other panel name does nothing.
        switch (panelName)
        {
            case "timeGameBestPanel":

                switch (dayStatus)
                {
                    case DayStatus.TODAY:
                        LoadAddListData("game/race/rank", timeGameBestPanel);
                        break;

                    case DayStatus.YESTERDAY:
                        LoadAddListData("game/race/rank/yesterday", timeGameBestPanel);
                        break;
                }

                break;
            case "advanceListBestPanel":

                switch (dayStatus)
                {
                    case DayStatus.TODAY:
                        LoadAddListData("game/improve/rank", advanceListBestPanel);
                        break;

                    case DayStatus.YESTERDAY:
                        LoadAddListData("game/improve/rank/yesterday", advanceListBestPanel);
                        break;
                }

                break;

        }
    }

    private void LoadAddListData(string url, RankingPanel panel)
    {
        JSONObject jd = new JSONObject();
        // Each panel keeps one page counter per day; the slot is picked by whether the view is
        // yesterday. The request asks for the page after the last one loaded.
        jd.AddField("page", panel.page[Constant.BoolToInt(dayStatus == DayStatus.YESTERDAY)] + 1);

        GameObject toastUI = GameCtrl.GetInstance().OpenToastUI("加载中...", "");

        RequestUtils.Request(url, jd, (JSONObject res) =>
        {
            // Rows are added only when the reply is for the page that was asked for and has rows.
            // The counter moves forward only then, so an empty last page leaves it where it was
            // and a later drag asks for the same page again.
            if (res["page"].ToInt() == panel.page[Constant.BoolToInt(dayStatus == DayStatus.YESTERDAY)] + 1 &&
                res["ranks"].Count > 0)
            {
                panel.page[Constant.BoolToInt(dayStatus == DayStatus.YESTERDAY)]++;

                for (int i = 0; i < res["ranks"].Count; i++)
                {
                    if (panel.isSimple)
                    {
                        // Simple panels only gain new item objects; the data manager's cache is
                        // not touched on this branch.
                        Instantiate(simpleRankingListItemPrf, panel.listContent.transform).GetComponent<SimpleRankingListItem>().Init(res["ranks"][i], this);
                    }
                    else
                    {
                        // The whole response is handed to the data manager once per row of the
                        // loop, not once per page; a board that a failed load left empty stays so.
                        if (RankingDataManager.GetInstance().GetRankingData(dayStatus, menuStatus) != null)
                        {
                            RankingDataManager.GetInstance().AddRankingData(dayStatus, menuStatus, res);
                        }
                        Instantiate(rankingListItemPrf, panel.listContent.transform).GetComponent<RankingListItem>().Init(res["ranks"][i], dayStatus, this);
                    }
                }
            }

            // The loading toast is removed on the success path. The error path opens a second
            // toast with the server's message.
            if (toastUI != null)
            {
                Destroy(toastUI);
            }

        }, (int code, string msg) =>
        {
            GameCtrl.GetInstance().OpenToastUI(msg, "");
        }
        );
    }

    private void SetTimeGameListData(JSONObject rankData)
    {

        // The user info bar is set from my_rank with the day carried inside the data, not from the
        // current dayStatus.
        JSONObject ranks = rankData["ranks"];
        userInfoBar.GetComponent<RankingListItem>().Init(rankData["my_rank"], (DayStatus)rankData["DayStatus"].ToInt(), this);

        // Each list is first resized to the number of rows it will show, then initialised.
        // InitRankingListItemsUI depends on the child count already matching.
        CreateRankingListItemUI(timeGameBestPanel.listContent, ranks, rankingListItemPrf);
        InitRankingListItemsUI(timeGameBestPanel.listContent, ranks);

        JSONObject sections = rankData["sections"];
        CreateRankingListItemUI(timeGameMyPanel.listContent, sections, simpleRankingListItemPrf);
        InitRankingListItemsUI(timeGameMyPanel.listContent, sections, true);

    }

    private void SetAdvanceListData(JSONObject rankData)
    {
        JSONObject ranks = rankData["ranks"];
        userInfoBar.GetComponent<RankingListItem>().Init(rankData["my_rank"], (DayStatus)rankData["DayStatus"].ToInt(), this);

        CreateRankingListItemUI(advanceListBestPanel.listContent, ranks, rankingListItemPrf);
        InitRankingListItemsUI(advanceListBestPanel.listContent, ranks);

        JSONObject sections = rankData["sections"];
        CreateRankingListItemUI(advanceListMyPanel.listContent, sections, simpleRankingListItemPrf);
        InitRankingListItemsUI(advanceListMyPanel.listContent, sections, true);
    }

    private string GetMyUID()
    {
        return userInfoBar.GetComponent<RankingListItem>().GetUID();
    }
    /// <summary>
    /// Makes the number of children match the rows to show. For example, 10 rows with 7 children
    /// adds 3 items, and 5 rows with 7 children removes 2 from the front.
    /// </summary>
    private void CreateRankingListItemUI(GameObject listObj, JSONObject rankListData, GameObject prf)
    {
        int createNum = GetRankingItemCount(rankListData) - listObj.transform.childCount;
        if (createNum > 0)
        {
            for (int i = 0; i < createNum; i++)
            {
                Instantiate(prf, listObj.transform);
            }
        }
        else
        {
            for (int i = 0; i < -(createNum); i++)
            {
                // DestroyImmediate removes the child at once, so GetChild(0) gives the next one on
                // each pass, and the GetComponentsInChildren call that follows sees only the kept
                // items.
                DestroyImmediate(listObj.transform.GetChild(0).gameObject);
            }
        }
    }

    private void InitRankingListItemsUI(GameObject listObj, JSONObject rankListData, bool isSimple = false)
    {
        SimpleRankingListItem[] simpleItems = new SimpleRankingListItem[0];
        RankingListItem[] rankingItems = new RankingListItem[0];
        if (isSimple)
        {
            simpleItems = listObj.transform.GetComponentsInChildren<SimpleRankingListItem>();
        }
        else
        {
            rankingItems = listObj.transform.GetComponentsInChildren<RankingListItem>();
        }
        // j counts only the rows actually shown. With ad rows skipped, it stays in line with the
        // reduced item count from GetRankingItemCount; for example, 6 rows with 1 skipped fill
        // items 0 to 4.
        int j = 0;
        for (int i = 0; i < rankListData.Count; i++)
        {
            JSONObject jd = rankListData[i];

            // When a row belongs to the current user, a copy of it goes to the data manager and
            // the user info bar is refreshed from the cache, so the bar matches the row shown in
            // the list.
            if (jd["uid"].ToString() == GetMyUID())
            {
                RankingDataManager.GetInstance()
                      .RefreshUserInfoBarData(jd.Copy(), dayStatus, menuStatus);

                RefreshUserInfoBar();
            }

            if (_isHideAdAuthorizeItem)
            {
                if (!IsAdAuthorizeRanking(jd["config"]))
                {
                    if (isSimple)
                    {
                        simpleItems[j++].Init(jd, this);
                    }
                    else
                    {
                        rankingItems[j++].Init(jd, dayStatus, this);
                    }
                }
            }
            else
            {
                if (isSimple)
                {
                    simpleItems[j++].Init(jd, this);
                }
                else
                {
                    rankingItems[j++].Init(jd, dayStatus, this);
                }
            }
        }
    }

    private int GetRankingItemCount(JSONObject rankListData)
    {
        // Without the filter, every row counts. With it, each row whose config is an ad authorize
        // action is taken off the total.
        int num = rankListData.Count;
        if (_isHideAdAuthorizeItem)
        {
            for (int i = 0; i < rankListData.Count; i++)
            {
                JSONObject jd = rankListData[i];
                if (IsAdAuthorizeRanking(jd["config"]))
                {
                    num -= 1;
                }
            }
        }
        return num;
    }

    private bool IsAdAuthorizeRanking(JSONObject itemConf)
    {
        // A row with no config is never treated as an ad row.
        if (itemConf == null)
        {
            return false;
        }
        return
           itemConf["action_type"].str == "app_one_time" &&
                       itemConf["action"].str == "ad_authorize";
    }

    public void ToPraise(JSONObject rankInfo, GameObject rankingItemObj, bool isSimple = false)
    {
        JSONObject jd = new JSONObject();
        jd.AddField("praise_uid", rankInfo["uid"]);

        Debug.Log("----------------ToPraise  data " + jd.ToString());

        // The endpoint follows the current tab, not the board the praised row came from.
        RequestUtils.Request(
            menuStatus == MenuStatus.TIME_GAME_LIST ? "game/race/rank/praise" : "game/improve/rank/praise",
            jd,
            (JSONObject res) =>
            {
                int reward;
                int rewardPraised;
                bool isMyItem = IsMyItem(rankingItemObj);
                // Praising your own row gives you both parts of the reward. For example, with
                // reward 5 and reward_praised 3, your own row credits 8 and shows 8, while someone
                // else's row credits 5 and shows 3 on their row.
                if (isMyItem)
                {
                    reward = res["reward"].ToInt() + res["reward_praised"].ToInt();
                    rewardPraised = res["reward"].ToInt() + res["reward_praised"].ToInt();
                }
                else
                {
                    reward = res["reward"].ToInt();
                    rewardPraised = res["reward_praised"].ToInt();
                }

                GameMain.GetInstance().AddCoin(reward);
                GameCtrl.GetInstance()
                .OpenToastUI("今日剩余点赞数：" + res["praise_count"].ToString(), "我的金币+" + reward);
                ShowPraiseCoin(rankInfo, rankingItemObj, rewardPraised);
                if (isMyItem)
                {

                    // If the clicked item is not the info bar, both lookups return the info bar
                    // and it is animated once. If the info bar itself was clicked, the lookups
                    // return the matching rows in the my panel and the best panel, and each gets
                    // the count update without the effect.
                    GameObject otherMyItem = GetOtherMyItem(rankingItemObj, isSimple);
                    GameObject otherMyItem2 = GetOtherMyItem(rankingItemObj, !isSimple);
                    if (otherMyItem == otherMyItem2)
                    {
                        ShowOtherPraiseCoinAnima(otherMyItem, rewardPraised);

                    }
                    else
                    {
                        ShowOtherPraiseCoinAnima(otherMyItem, rewardPraised);
                        ShowOtherPraiseCoinAnima(otherMyItem2, rewardPraised);

                    }
                }
            }, (int code, string msg) =>
            {
                GameCtrl.GetInstance().OpenToastUI(msg, "");
            }
            );
    }

    private void ShowOtherPraiseCoinAnima(GameObject otherMyItem, int rewardPraised)
    {
        if (otherMyItem != null)
        {
            RankingListItem c = otherMyItem.GetComponent<RankingListItem>();
            if (c != null)
            {
                ShowPraiseCoin(c.GetItemData(), otherMyItem, rewardPraised, false);
            }
            else
            {
                ShowPraiseCoin(otherMyItem.GetComponent<SimpleRankingListItem>().GetItemData(),
                                    otherMyItem,
                                    rewardPraised,
                                    false
                                    );
            }
        }
    }

    private bool IsMyItem(GameObject rlItem)
    {
        // Compares uids only, so any row showing the current user counts as the user's own,
        // whichever panel it sits in.
        return GetRankingItemObjUID(rlItem) == userInfoBar.GetComponent<RankingListItem>().GetUID();
    }
    private void ShowPraiseCoin(JSONObject rankInfo, GameObject rankingItemObj, int rewardPraised, bool isShowEffect = true)
    {
        Debug.Log("-------------rankInfo " + rankInfo.ToString());
        Debug.Log("-------------ShowPraiseCoin praise " + rankInfo["praise"].ToInt());
        // Changes the row's own data object in place, adding one praise and marking it praised.
        // The item is then reinitialised from it.
        rankInfo.SetField("praise", rankInfo["praise"].ToInt() + 1);
        rankInfo.SetField("is_praise", true);

        RankingListItem c = rankingItemObj.GetComponent<RankingListItem>();
        GameObject praiseEffObj;
        // Full items are checked first; any object without a RankingListItem is treated as a
        // simple item.
        if (c != null)
        {
            c.Init(rankInfo, dayStatus, this);
            praiseEffObj = c.praiseBtn.gameObject;
        }
        else
        {
            SimpleRankingListItem d = rankingItemObj.GetComponent<SimpleRankingListItem>();
            d.Init(rankInfo, this);
            praiseEffObj = d.praiseBtn.gameObject;
        }

        // Only the item that was clicked gets the coin effect; mirrored copies are passed false.
        if (isShowEffect)
        {
            EffectsManager.GetInstance().ShowPraiseAddCoinEffect(praiseEffObj.transform, rewardPraised, () =>
            {
            });
        }
    }

    private string GetRankingItemObjUID(GameObject rankingItemObj)
    {
        string uid = "";
        // Falls back to the simple item when the object has no full item or its uid is empty.
        uid = rankingItemObj.GetComponent<RankingListItem>()?.GetUID();
        if (string.IsNullOrEmpty(uid))
        {
            uid = rankingItemObj.GetComponent<SimpleRankingListItem>()?.GetUID();
        }
        return uid;
    }

    public GameObject GetOtherMyItem(GameObject rankingItemObj, bool isSimple)
    {
        Debug.Log("-----------GetOtherMyItem rankingItemObj " + rankingItemObj.name + "  isSimple  " + isSimple);
        RankingPanel panel = GetNowPanel(isSimple);
        Debug.Log("-----------RankingPanel name " + panel.gameObject.name);
        string ruid = GetRankingItemObjUID(rankingItemObj);
        // The info bar is recognised by its object name. From the bar, the matching row is
        // searched for in the current panel; from any other row, the answer is the bar itself.
        // Null means no row in the panel has that uid.
        if (rankingItemObj.name.Contains("userInfoBar"))
        {
            for (int i = 0; i < panel.listContent.transform.childCount; i++)
            {
                Debug.Log("----------i " + i);
                if (isSimple)
                {
                    if (panel.listContent.transform.GetChild(i).GetComponent<SimpleRankingListItem>().GetUID() == ruid)
                    {
                        return panel.listContent.transform.GetChild(i).gameObject;

                    }
                }
                else
                {
                    if (panel.listContent.transform.GetChild(i).GetComponent<RankingListItem>().GetUID() == ruid)
                    {
                        return panel.listContent.transform.GetChild(i).gameObject;

                    }
                }
            }
        }
        else
        {
            return userInfoBar;
        }
        return null;
    }

    /// <summary>
    /// Simple requests get the tab's my panel. Full requests get the tab's best panel on either
    /// day. Null comes back only for a menu state outside the two tabs.
    /// </summary>
    public RankingPanel GetNowPanel(bool isSimple)
    {
        switch (menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:
                if (isSimple)
                {
                    return timeGameMyPanel;
                }
                else
                {
                    switch (dayStatus)
                    {
                        case DayStatus.TODAY:
                            return timeGameBestPanel;
                        case DayStatus.YESTERDAY:
                            return timeGameBestPanel;
                    }
                }
                break;
            case MenuStatus.ADVANCE_LIST:
                if (isSimple)
                {
                    return advanceListMyPanel;
                }
                else
                {
                    switch (dayStatus)
                    {
                        case DayStatus.TODAY:
                            return advanceListBestPanel;
                        case DayStatus.YESTERDAY:
                            return advanceListBestPanel;
                    }
                }
                break;
        }
        return null;
    }

    public class UIParams
    {
        public int gold;
        public string pos;
        public int full_ad_rate;
        public int full_ad_count;
        public int reward_ad_rate;
        public int reward_ad_count;
        public string full_video_time_str;
        public string reward_video_time_str;
    }

    /// <summary>
    /// The explicit 0 and 1 are written into request and event data as ints and cast back in
    /// OnLoadRankingDataSuccess and the list setters.
    /// </summary>
    public enum DayStatus
    {
        TODAY = 0,
        YESTERDAY = 1
    }

    /// <summary>
    /// Also cast to int for the event data, so the order of the two members sets their values, 0
    /// for the timed board and 1 for the advance board.
    /// </summary>
    public enum MenuStatus
    {
        TIME_GAME_LIST,
        ADVANCE_LIST

    }

}
