/*
 * Single-prop version of the purchase dialog. Init shows one prop's icons, count, price and tries.
 * BuyProp posts to game/item/add directly for both routes, with no ad video call before the ad
 * route. On success the coin route deducts the price locally, the main UI is refreshed and the
 * dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPropUIOld : MonoBehaviour
{
    public Text priceText;
    public Text numTitleText;
    public Text propNumText;
    public Text coinRewardBtnInfoText;//金币奖励按钮上的个数信息
    public Text aDRewardBtnInfoText;//广告奖励按钮上的个数信息
    public Text coinRewardBtnTimesText;//金币按钮上的次数
    public Text aDRewardBtnTimesText;//视频按钮上的次数
    public Image titleImage;
    public Image propIcon;
    public Image propSIcon1;
    public Image propSIcon2;
    public GameObject aDRewardGroup;
    public GameObject coinRewardGroup;
    public Button coinRewardBtn;
    public Button aDRewardBtn;
    public Button closeBtn;
    public Sprite[] btnBgSA;
    public Sprite[] titleSA;//0-彩虹，1-炸弹
    public Sprite[] propLSA;//0-彩虹，1-炸弹
    public Sprite[] propSSA;//0-彩虹，1-炸弹

    UIParams uIParams;

    /// <summary>
    /// Here rainbow comes first and bomb second, and the integer value indexes the sprite and name
    /// arrays in Init.
    /// </summary>
    public enum Prop
    {
        rainbow, bomb
    }
    // Use this for initialization
    void Start()
    {
        coinRewardBtn.onClick.AddListener(OnClickCoinRewardBtn);
        aDRewardBtn.onClick.AddListener(OnClickADRewardBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }


    //0-彩虹 1-炸弹
    public void Init(UIParams m_uIParams)
    {
        uIParams = m_uIParams;
        priceText.text = "-" + uIParams.price;
        // GetHashCode on an int-based enum returns its value, so rainbow picks index 0 and bomb
        // index 1 of PROP_NAMES and the sprite arrays.
        numTitleText.text = Constant.PROP_NAMES[uIParams.propMode.GetHashCode()] + "剩余";
        titleImage.sprite = titleSA[uIParams.propMode.GetHashCode()];
        propIcon.sprite = propLSA[uIParams.propMode.GetHashCode()];
        propSIcon1.sprite = propSSA[uIParams.propMode.GetHashCode()];
        propSIcon2.sprite = propSSA[uIParams.propMode.GetHashCode()];
        coinRewardBtn.GetComponent<Image>().sprite = btnBgSA[Constant.BoolToInt(uIParams.coinRewardTimes == 0)];
        aDRewardBtn.GetComponent<Image>().sprite = btnBgSA[Constant.BoolToInt(uIParams.aDRewardTimes == 0)];
        // Calling SetNativeSize after the sprite swaps makes each image take the size of the
        // sprite just assigned.
        titleImage.SetNativeSize();
        propIcon.SetNativeSize();
        propSIcon1.SetNativeSize();
        propSIcon2.SetNativeSize();
        coinRewardBtn.GetComponent<Image>().SetNativeSize();
        aDRewardBtn.GetComponent<Image>().SetNativeSize();
        propNumText.text = "x" + uIParams.propNum;
        coinRewardBtnInfoText.text = "+" + uIParams.coinRewardPropNum;
        aDRewardBtnInfoText.text = "+" + uIParams.aDRewardPropNum;
        // The ad group shows only in normal run mode with isApprove off.
        aDRewardGroup.gameObject.SetActive(Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal && !GameMain.GetInstance().isApprove);
        // A try count of 0 hides the label, -1 shows the unlimited text, and any other value shows
        // the count left.
        coinRewardBtnTimesText.gameObject.SetActive(uIParams.coinRewardTimes != 0);
        aDRewardBtnTimesText.gameObject.SetActive(uIParams.aDRewardTimes != 0);
        coinRewardBtnTimesText.text = uIParams.coinRewardTimes == -1 ? "无限制" : "今日剩余：{n}次".Replace("{n}", uIParams.coinRewardTimes.ToString());
        aDRewardBtnTimesText.text = uIParams.aDRewardTimes == -1 ? "无限制" : "今日剩余：{n}次".Replace("{n}", uIParams.aDRewardTimes.ToString());
    }

    void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseBuyPropUI();
    }

    void OnClickCoinRewardBtn()
    {
        // Only an exhausted count of 0 blocks; -1 passes.
        if(uIParams.coinRewardTimes == 0) {
            GameCtrl.GetInstance().OpenToastUI("次数已用完，请明日再试。");
            return;
        }
        BuyProp(false);
    }

    void OnClickADRewardBtn()
    {
        if(uIParams.aDRewardTimes == 0) {
            GameCtrl.GetInstance().OpenToastUI("次数已用完，请明日再试。");
            return;
        }
        BuyProp(true);
    }

    void BuyProp(bool isAD)
    {
        JSONObject jo = new JSONObject();
        jo.AddField("mode", Constant.BoolToInt(isAD));
        jo.AddField("item", uIParams.propMode.ToString());
        // pos is left out for run modes other than normal and time.
        switch(Constant.GAME_RUN_MODE_STATE) {
            case Constant.GameRunMode.normal:
                jo.AddField("pos", "base");
                break;
            case Constant.GameRunMode.time:
                jo.AddField("pos", "time_race");
                break;
        }
        RequestUtils.Request("game/item/add", jo,
        (JSONObject res) => {
            // The local coin deduction happens only on the coin route and only after the server
            // accepts.
            if(!isAD) {
                    //购买消耗
                    GameMain.GetInstance().CoinNum -= uIParams.price;
            }
            GameMain.GetInstance().BuyPropRefreshMainUI(res);
            GameCtrl.GetInstance().OpenToastUI("购买道具成功");
            GameCtrl.GetInstance().CloseBuyPropUI();//关闭购买界面
        }, (int errCode, string err) => {
            GameCtrl.GetInstance().OpenToastUI("购买道具失败：" + err);
        });
    }

    /// <summary>
    /// One prop's counts, tries per route (0 exhausted, -1 unlimited), price and which prop it is.
    /// </summary>
    public class UIParams
    {
        public int propNum = 0;
        public int coinRewardPropNum = 0;//执行金币奖励获得的道具个数
        public int aDRewardPropNum = 0;//执行广告奖励获得的道具个数
        public int coinRewardTimes = 0;//金币奖励次数
        public int aDRewardTimes = 0;//广告奖励次数
        public int price = 0;//金币兑换价
        public Prop propMode;
    }
}
