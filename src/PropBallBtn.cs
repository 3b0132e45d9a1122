/*
 * Use and buy buttons for one prop type given by propMode. Use checks that the game is not ending
 * and balls remain, then either spends a held prop through the server or, with none held, starts
 * the buy flow. Buying fetches info for both props and opens BuyPropUI with them. SetInfo updates
 * the count that is shown and that decides use versus buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropBallBtn : MonoBehaviour
{
    public Button useBtn;
    public Button buyBtn;

    public Text propNumText;

    public BuyPropUI.Prop propMode;

    [HideInInspector]
    public int propNum = 0;

    void Start()
    {
        useBtn.onClick.AddListener(OnClickUseBtn);
        buyBtn.onClick.AddListener(OnClickBuyBtn);
    }

    /// <summary>
    /// Stores the count that OnClickUseBtn reads to pick use or buy, and shows it as x plus the
    /// number, e.g. x3.
    /// </summary>
    public void SetInfo(int num, int m_price)
    {
        propNum = num;
        propNumText.text = "x" + propNum;
    }

    private void OnClickUseBtn()
    {
        if (GameMain.GetInstance().IsGameWillEnd())
        {
            return;
        }

        if (GameMain.GetInstance().BallHasNum <= 0)
        {
            return;
        }

        if (propNum > 0)
        {
            UseProp();
        }
        else
        {
            BuyProp();
        }
    }

    private void OnClickBuyBtn()
    {
        if (GameMain.GetInstance().IsGameWillEnd())
        {
            return;
        }

        BuyProp();
    }

    public void UseProp()
    {
        if (GameMain.GetInstance().GAME_STATE != GameMain.GameState.START)
        {
            return;
        }
        // Refused with a toast while a ready ball of type common exists; a null ReadyBall lets the
        // request through.
        if (GameMain.GetInstance().ReadyBall != null && GameMain.GetInstance().ReadyBall.BALL_TYPE == Constant.BallType.common)
        {
            GameCtrl.GetInstance().OpenToastUI("请先使用当前道具球！", "");
            return;
        }
        JSONObject param = new JSONObject();
        param.AddField("item", propMode.ToString());
        // pos tells the server the play mode: base for normal, time_race for timed; any other run
        // mode sends no pos.
        switch (Constant.GAME_RUN_MODE_STATE)
        {
            case Constant.GameRunMode.normal:
                param.AddField("pos", "base");
                break;
            case Constant.GameRunMode.time:
                param.AddField("pos", "time_race");
                break;
            default:
                break;
        }
        RequestUtils.Request("game/item/use", param, (res) =>
        {
            // The main UI is refreshed from the reply before the ball is readied; only bomb and
            // rainbow ready a ball, and failures are ignored.
            GameMain.GetInstance().UsePropRefreshMainUI(res);

            switch (propMode)
            {
                case BuyPropUI.Prop.bomb:
                    GameMain.GetInstance().ReadyBombBall();
                    break;
                case BuyPropUI.Prop.rainbow:
                    GameMain.GetInstance().ReadyRainbowBall();
                    break;
                default:
                    break;
            }
        }, (code, msg) =>
        {
        });
    }

    private void BuyProp()
    {
        // Slot 0 is bomb and slot 1 is rainbow, matching the mode strings in the reply; an entry
        // whose mode matches neither also writes into slot 0, since propIndex starts at 0.
        BuyPropUI.UIParams[] m_uiParams = new BuyPropUI.UIParams[2];
        m_uiParams[0] = new BuyPropUI.UIParams();
        m_uiParams[1] = new BuyPropUI.UIParams();

        m_uiParams[0].propMode = BuyPropUI.Prop.bomb;
        m_uiParams[1].propMode = BuyPropUI.Prop.rainbow;

        JSONObject param = new JSONObject();
        RequestUtils.Request("game/item/info", param, (res) =>
        {
            int inputLength = res.Count;
            for (int i = 0; i < inputLength; i++)
            {
                JSONObject propData = res[i];
                int propIndex = 0;
                switch (propData["mode"].str)
                {
                    case "bomb":
                        propIndex = 0;
                        break;
                    case "rainbow":
                        propIndex = 1;
                        break;
                }

                m_uiParams[propIndex].propNum = propData["own_count"].ToInt();
                m_uiParams[propIndex].price = propData["gold_cost"].ToInt();
                m_uiParams[propIndex].aDRewardPropNum = propData["ad_add_count"].ToInt();
                m_uiParams[propIndex].coinRewardPropNum = propData["gold_add_count"].ToInt();

                m_uiParams[propIndex].aDRewardTimes = propData["ad_times"].ToInt();
                m_uiParams[propIndex].coinRewardTimes = propData["gold_times"].ToInt();
            }

            // Both slots are passed even if the reply lacked one, which then keeps the values of
            // its freshly created UIParams.
            GameCtrl.GetInstance().OpenBuyPropUI(m_uiParams);

        }, (code, msg) =>
        {
        });
    }
}
