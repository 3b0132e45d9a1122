/*
 * Dialog for getting two props, with one slot per index across the parallel UI arrays. Each prop
 * can be bought with coins or earned through an ad. Init fills each slot from a UIParams entry and
 * keeps the array for the click handlers, which check the remaining tries before calling BuyProp.
 * BuyProp builds the request body and, on the ad route, waits for the ad video first. SendBuyProp
 * posts to game/item/add and, on success, deducts coins for the coin route, refreshes the main UI
 * and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPropUI : MonoBehaviour
{
    public Text[] priceTextA;
    public Text[] coinRewardBtnInfoTextA;//金币奖励按钮上的个数信息
    public Text[] aDRewardBtnInfoTextA;//广告奖励按钮上的个数信息
    public Text[] coinRewardBtnTimesTextA;//金币按钮上的次数
    public Text[] aDRewardBtnTimesTextA;//视频按钮上的次数
    public GameObject[] aDRewardGroupA;
    public GameObject[] coinRewardGroupA;
    public Button[] coinRewardBtnA;
    public Button[] aDRewardBtnA;
    public Button closeBtn;
    public Sprite[] btnBgSA;
    public Sprite[] titleSA;//0-彩虹，1-炸弹
    public Sprite[] propLSA;//0-彩虹，1-炸弹
    public Sprite[] propSSA;//0-彩虹，1-炸弹

    UIParams[] uIParamsA;

    /// <summary>
    /// Its value names are sent as the item field through ToString in BuyProp.
    /// </summary>
    public enum Prop
    {
        bomb, rainbow
    }
    // Use this for initialization
    void Start()
    {
        // Wires only slots 0 and 1; each lambda passes its slot index so both slots share one
        // handler.
        coinRewardBtnA[0].onClick.AddListener(()=> {
            OnClickCoinRewardBtn(0);
        });
        aDRewardBtnA[0].onClick.AddListener(()=> {
            OnClickADRewardBtn(0);
        });

        coinRewardBtnA[1].onClick.AddListener(()=> {
            OnClickCoinRewardBtn(1);
        });
        aDRewardBtnA[1].onClick.AddListener(()=> {
            OnClickADRewardBtn(1);
        });

        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    //0-彩虹 1-炸弹
    public void Init(UIParams[] m_uIParams)
    {
        uIParamsA = m_uIParams;
        // Every UI array is indexed by the params index, so each needs at least uIParamsA.Length
        // entries.
        for(int i = 0; i < uIParamsA.Length; i++) {
            UIParams param = uIParamsA[i];
            priceTextA[i].text = param.price.ToString();
            // Button background index comes from whether that button's tries are 0.
            coinRewardBtnA[i].GetComponent<Image>().sprite = btnBgSA[Constant.BoolToInt(param.coinRewardTimes == 0)];
            aDRewardBtnA[i].GetComponent<Image>().sprite = btnBgSA[Constant.BoolToInt(param.aDRewardTimes == 0)];
            coinRewardBtnInfoTextA[i].text = "数量：+" + param.coinRewardPropNum;
            aDRewardBtnInfoTextA[i].text = "数量：+" + param.aDRewardPropNum;
            // The ad group shows only in normal run mode with isApprove off, so time mode never
            // offers the ad route here.
            aDRewardGroupA[i].gameObject.SetActive(Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.normal && !GameMain.GetInstance().isApprove);
            // Tries use 0 for exhausted, -1 for unlimited, and any other value as the count left.
            // For example, 3 shows the remaining-today text with 3, -1 shows the unlimited text,
            // and 0 hides the label.
            coinRewardBtnTimesTextA[i].gameObject.SetActive(param.coinRewardTimes != 0);
            aDRewardBtnTimesTextA[i].gameObject.SetActive(param.aDRewardTimes != 0);
            coinRewardBtnTimesTextA[i].text = param.coinRewardTimes == -1 ? "无限制" : "今日剩余：{n}次".Replace("{n}", param.coinRewardTimes.ToString());
            aDRewardBtnTimesTextA[i].text = param.aDRewardTimes == -1 ? "无限制" : "今日剩余：{n}次".Replace("{n}", param.aDRewardTimes.ToString());
        }
    }

    void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseBuyPropUI();
    }

    void OnClickCoinRewardBtn(int propIndex)
    {
        // Only 0 blocks with a toast; -1 for unlimited passes through.
        if(uIParamsA[propIndex].coinRewardTimes == 0) {
            GameCtrl.GetInstance().OpenToastUI("次数已用完，请明日再试。");
            return;
        }
        BuyProp(propIndex, false);
    }

    void OnClickADRewardBtn(int propIndex)
    {
        if(uIParamsA[propIndex].aDRewardTimes == 0) {
            GameCtrl.GetInstance().OpenToastUI("次数已用完，请明日再试。");
            return;
        }
        BuyProp(propIndex, true);
    }

    void BuyProp(int propIndex, bool isAD)
    {
        JSONObject jo = new JSONObject();
        jo.AddField("mode", Constant.BoolToInt(isAD));
        jo.AddField("item", uIParamsA[propIndex].propMode.ToString());
        // pos is left out for any run mode other than normal and time.
        switch(Constant.GAME_RUN_MODE_STATE) {
            case Constant.GameRunMode.normal:
                jo.AddField("pos", "base");
                break;
            case Constant.GameRunMode.time:
                jo.AddField("pos", "time_race");
                break;
        }
        if(isAD) {
            //发送广告完成
            SentManager.GetInstance().ADVideo(new JSONObject(), (JSONObject res) => {
                SendBuyProp(jo, isAD, propIndex);
            }, (string error) => {
                GameCtrl.GetInstance().OpenToastUI("购买道具失败：" + error);
            });

        } else {
            SendBuyProp(jo, isAD, propIndex);
        }
    }

    void SendBuyProp(JSONObject jo, bool isAD, int propIndex)
    {
        RequestUtils.Request("game/item/add", jo,
        (JSONObject res) => {
                // Coins are deducted locally only on the coin route and only after the server
                // accepts, so a failed request costs nothing.
                if(!isAD) {
                    //购买消耗
                    GameMain.GetInstance().CoinNum -= uIParamsA[propIndex].price;
                }
                GameMain.GetInstance().BuyPropRefreshMainUI(res);
                GameCtrl.GetInstance().OpenToastUI("购买道具成功");
            GameCtrl.GetInstance().CloseBuyPropUI();//关闭购买界面
        }, (int errCode, string err) => {
            GameCtrl.GetInstance().OpenToastUI("购买道具失败：" + err);
        });
    }

    /// <summary>
    /// Settings for one slot: the count each route grants, the tries left per route (0 exhausted,
    /// -1 unlimited) and the coin price.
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
