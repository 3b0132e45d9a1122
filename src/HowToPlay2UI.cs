/*
 * Pages through a five-page how-to-play panel where each page has a title sprite and its own
 * VideoPlayer. All players start when the panel is enabled and stop when it is disabled. Update
 * shows the current page's video texture in place of the loading text once a frame exists. Init
 * picks Help or Normal mode: Help mode, used by the tutorial's first step, hides the close button
 * and puts a start button on the last page that ends the tutorial through HelpManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class HowToPlay2UI : MonoBehaviour
{
    public Button btnClose;
    public Text loadingText;
    public Image titleImage;
    public RawImage rawImage;
    public Button lastBtn;
    public Button nextBtn;
    public Button startGameBtn;
    public Image[] pageDotA;
    public Sprite[] pageDotSA;
    public Sprite[] lastBtnSA;
    public Sprite[] nextBtnSA;
    public Sprite[] titleImageSA;
    public VideoClip[] helpVideoA;
    public VideoPlayer[] videoPlayerA;

    private UIState UI_STATE;
    private const int PAGE_MAX = 5;

    /// <summary>
    /// Listeners are added once here rather than in OnEnable, so reopening the panel does not stack
    /// handlers.
    /// </summary>
    private void Start()
    {
        btnClose.onClick.AddListener(OnClickedBtnClose);
        startGameBtn.onClick.AddListener(OnClickStartGameBtn);
        lastBtn.onClick.AddListener(OnClickedLastBtn);
        nextBtn.onClick.AddListener(OnClickedNextBtn);
    }

    /// <summary>
    /// Goes back to page 1 on every call, wherever the player left off.
    /// </summary>
    public void Init(UIState uIState)
    {
        UI_STATE = uIState;
        btnClose.gameObject.SetActive(UI_STATE == UIState.Normal);
        page = 1;
        InitPage(1);
    }

    /// <summary>
    /// Keeps the video surface hidden until Update sees a texture; the players for all pages start
    /// together, not just the current one.
    /// </summary>
    private void OnEnable()
    {
        rawImage.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(true);

        for (int i = 0; i < videoPlayerA.Length; i++)
        {
            videoPlayerA[i].Play();
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < videoPlayerA.Length; i++)
        {
            videoPlayerA[i].Stop();
        }
    }

    /// <summary>
    /// Closes first, which during the tutorial jumps to HelpOver and reloads, then posts the
    /// completion request; the response is ignored.
    /// </summary>
    private void OnClickStartGameBtn()
    {
        OnClickedBtnClose();
        
        var param = new JSONObject();
        SentManager.GetInstance().PostRequest("game/tutorial/finish", param, (JSONObject res) =>
        {
            return;

        }, null);
    }

    private void OnClickedBtnClose()
    {
        GameCtrl.GetInstance().CloseHowToPlay2UI();

        // Before HelpOver the tutorial is unfinished. Closing here marks it over and reloads. Once
        // it is past that point, closing only hides the UI.
        if (HelpManager.StepNum < HelpManager.HelpState.HelpOver)
        {
            GameCtrl.GetInstance().OpenLoadingUI();
            HelpManager.GetInstance().CheckHelp(HelpManager.HelpState.HelpOver);
            GameMain.ReloadGame();
            return;
        }
    }
    /// <summary>
    /// 1-based and kept within 1..PAGE_MAX; arrays are indexed with page - 1, so titleImageSA and
    /// videoPlayerA need at least PAGE_MAX entries.
    /// </summary>
    private int page = 1;
    /// <summary>
    /// At page 1 the decrement is undone and InitPage is skipped, so nothing changes;
    /// OnClickedNextBtn does the same at PAGE_MAX.
    /// </summary>
    private void OnClickedLastBtn()
    {
        page--;

        if (page < 1)
        {
            page = 1;
            return;
        }

        InitPage(page);
    }

    private void OnClickedNextBtn()
    {
        page++;

        if (page > PAGE_MAX)
        {
            page = PAGE_MAX;
            return;
        }

        InitPage(page);
    }

    /// <summary>
    /// Dot sprite 1 marks the current page and sprite 0 the others. Sprite index 0 of lastBtnSA or
    /// nextBtnSA marks the first or last page. Example: page 5 in Normal mode keeps nextBtn visible
    /// with nextBtnSA[0], while in Help mode nextBtn is hidden and startGameBtn takes its place.
    /// </summary>
    private void InitPage(int _page)
    {
        titleImage.sprite = titleImageSA[_page - 1];
        titleImage.SetNativeSize();

        for (int i = 0; i < pageDotA.Length; i++)
        {
            if (i == _page - 1)
            {
                ShowPageDotH(pageDotA[i]);
            }
            else
            {
                ShowPageDotL(pageDotA[i]);
            }
        }

        startGameBtn.gameObject.SetActive(_page == PAGE_MAX  && UI_STATE == UIState.Help);
        nextBtn.gameObject.SetActive(_page != PAGE_MAX || UI_STATE != UIState.Help);

        lastBtn.GetComponent<Image>().sprite =  lastBtnSA[(_page == 1) ? 0 : 1];
        lastBtn.GetComponent<Image>().SetNativeSize();

        nextBtn.GetComponent<Image>().sprite = nextBtnSA[(_page == PAGE_MAX) ? 0 : 1];
        nextBtn.GetComponent<Image>().SetNativeSize();
    }

    public void ShowRawImage()
    {
        Constant.FadeIn(rawImage.gameObject, 0.7f, null, 0);
    }

    private void ShowPageDotH(Image _image)
    {
        _image.sprite = pageDotSA[1];
        _image.SetNativeSize();
    }

    private void ShowPageDotL(Image _image)
    {
        _image.sprite = pageDotSA[0];
        _image.SetNativeSize();
    }

    /// <summary>
    /// Copies the current page's texture every frame, so a page change shows the new video with no
    /// extra state; before the first frame the loading text stays up.
    /// </summary>
    private void Update()
    {
        if (videoPlayerA[page - 1].texture == null)
        {
            return;
        }

        if (!rawImage.gameObject.activeSelf)
        {
            rawImage.gameObject.SetActive(true);
        }

        if (loadingText.gameObject.activeSelf)
        {
            loadingText.gameObject.SetActive(false);
        }

        rawImage.texture = videoPlayerA[page - 1].texture;
    }

    public enum UIState
    {
        Help,
        Normal
    }
}
