/*
 * Pre-game panel for the timed race. Init fills in the entry cost and the info lines, and the
 * start button asks the server to start a race. On success the panel switches to a three-step
 * countdown run by chained LeanTween delays. It then closes itself through GameCtrl and passes the
 * server's key to TimeModeGame.StartGame. A failed request only toasts the server message, and the
 * start button stays available.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyUI : MonoBehaviour
{
    public class UIParams
    {
        public string[] infos;
        public int coin;
    }

    public Text coinText;
    public GameObject infoPanel;
    public GameObject coinInfo;

    public Text[] infoTexts;

    //倒计时
    public GameObject readyNumGroup;
    public Image readyNumImage;
    public Sprite[] readyNumSA;
    public Sprite timeOverTextS;

    public Button startGameBtn;

    private UIParams uiParams;

    private void Start()
    {
        startGameBtn.onClick.AddListener(OnClickStartGameBtn);
    }

    /// <summary>
    /// Resets the panel to its pre-start state, so a panel reused after a countdown shows the
    /// button and info again. uiParams.infos needs at least as many entries as infoTexts.
    /// </summary>
    public void Init(UIParams _params)
    {
        uiParams = _params;
        startGameBtn.gameObject.SetActive(true);
        infoPanel.gameObject.SetActive(true);
        readyNumGroup.gameObject.SetActive(false);

        // A coin of 50 shows as "-50". At 0 or below, the coin row is hidden.
        coinText.text = "-" + uiParams.coin;
        coinInfo.SetActive(uiParams.coin > 0);
        for (int i = 0; i < infoTexts.Length; i++)
        {
            infoTexts[i].text = uiParams.infos[i];
        }
    }

    public void OnClickStartGameBtn()
    {
        JSONObject jo = new JSONObject();
        // The signature is made from the same timestamp as start_ts.
        string startTs = Constant.GetServerTimeStamp().ToString();
        jo.AddField("start_ts", startTs);
        jo.AddField("sign", Constant.UserMd5(startTs + "time_race"));
        RequestUtils.Request("game/race/start", jo,
            res =>
            {
                GameMain.GetInstance().RefreshCoinUI();

                startGameBtn.gameObject.SetActive(false);
                infoPanel.gameObject.SetActive(false);
                readyNumGroup.gameObject.SetActive(true);

                // Sprites go from index 2 down to 0, one second apart, so readyNumSA needs at
                // least three entries. SetNativeSize resizes the image to each sprite's own
                // dimensions.
                readyNumImage.sprite = readyNumSA[2];
                readyNumImage.SetNativeSize();

                LeanTween.delayedCall(1f, () =>
                {
                    readyNumImage.sprite = readyNumSA[1];
                    readyNumImage.SetNativeSize();

                    LeanTween.delayedCall(1f, () =>
                    {
                        readyNumImage.sprite = readyNumSA[0];
                        readyNumImage.SetNativeSize();

                        LeanTween.delayedCall(1f, () =>
                        {
                            GameCtrl.GetInstance().CloseReadyUI();
                            TimeModeGame.GetInstance().StartGame(res["key"].str);
                        });
                    });
                });
            },
            (code, msg) => { GameCtrl.GetInstance().OpenToastUI(msg); });
    }
}
