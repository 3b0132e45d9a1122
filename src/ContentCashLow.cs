/*
 * Drives the lower withdrawal panel. On enable, it renders cached pay/info data or emits a
 * refresh, and it re-renders after each successful load, once the frame has ended. Rendering
 * broadcasts gold, balance and exchange rate from top-level fields, then the whole response for
 * the tier pad. Disabling clears the shared cache, so every later open requests anew. The cash
 * button checks login, selection, loaded data and sufficient balance before posting pay/start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentCashLow : MonoBehaviour
{
    public GameObject objUserInfoPad;
    public GameObject objCashPad;
    public GameObject objCashDescPad;
    public Button btnCash;
    public Text textCashDesc;

    void OnEnable() {
        // Subscribing before the emit below ensures the response to this panel's own refresh is
        // handled.
        EventBus.GetInstance().AddListener(EventDef.LOAD_CASH_DATA_SUCCESS, OnLoadCashDataSuccess);

        JSONObject jo = CashDataManager.GetInstance().GetCashData();
        if (jo == null) {
            //请求信息
            EventBus.GetInstance().Emit(EventDef.REFRESH_CASH_DATA, null);
        } else {
            OnLoadCashDataSuccess(jo);
        }
        btnCash.onClick.AddListener(OnClickedCash);

        // Only the delayed refit runs on enable; rendered data triggers it again.
        OnReLayoutSV(null);
    }
    void OnDisable(){
        // Both content panels read the same cache, so clearing it here forces the next enable of
        // either panel to request pay/info.
        CashDataManager.GetInstance().ClearData();

        EventBus.GetInstance().RemoveListener(EventDef.LOAD_CASH_DATA_SUCCESS, OnLoadCashDataSuccess);
        
        btnCash.onClick.RemoveAllListeners();
    }
    private void OnLoadCashDataSuccess(object param) {
        StartCoroutine(Refresh((JSONObject)param));
    }

    System.Collections.IEnumerator Refresh(JSONObject jo) {
        yield return new WaitForEndOfFrame();

        // The same two-step escape handling applies as in the higher panel: backslash-n becomes
        // <br>, and backslash-<br> becomes a newline.
        textCashDesc.text = jo["desc"].str.Replace("\\n", "<br>").Replace("\\<br>", "\n");
        //金币，余额
        EventBus.GetInstance().Emit(EventDef.UPDATE_USER_COIN, jo["gold"].i);
        EventBus.GetInstance().Emit(EventDef.UPDATE_USER_MONEY, jo["amount"].f);
        // exchange_rate is read as an integer, so a fractional value would be cut.
        EventBus.GetInstance().Emit(EventDef.UPDATE_MONEY_EXCHANGE_RATE, jo["exchange_rate"].i);

        EventBus.GetInstance().Emit(EventDef.UPDATE_CASH_PAD, jo);

        OnReLayoutSV(null);
    }

    private void OnReLayoutSV(object param) {
        LeanTween.delayedCall(0.1f, () => {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
            transform.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        });
    }

    private void OnClickedCash()
    {
        if (!SentManager.GetInstance().IsLogin())
        {
            SentManager.GetInstance().LoginWX();
            return;
        }

        // The selected tier comes from PadCashLow on the pad object.
        CashItemInfo info = objCashPad.GetComponent<PadCashLow>().GetSelectedCashItemInfo();
        JSONObject cashData = CashDataManager.GetInstance().GetCashData();

        // Before pay/info has answered there is no tier selected and no amount to compare.
        if (info == null || cashData == null)
        {
            return;
        }
        // Example: with an amount of 0.5 and tier money of 1, a toast appears and nothing is sent.
        // Equal values pass through to DoCash.
        if (cashData["amount"].f < info.money){
            GameCtrl.GetInstance().OpenToastUI("金币不足");
            return;
        }
        
        DoCash(info);
    }

    private void DoCash(CashItemInfo info) {
        Debug.Log("DoCash: " + info.ToString());
        //点击了提现
        JSONObject param = new JSONObject();
        param.AddField("id", info.id);
        RequestUtils.Request("pay/start", param,
            (JSONObject res) => {
                GameCtrl.GetInstance().OpenToastUI("提现成功");

                EventBus.GetInstance().Emit(EventDef.REFRESH_ALL_UI, null);
            },
            (int errorCode, string err) => {
                // Error 20513 restarts login instead of showing the server message.
                if (errorCode == 20513)
                {
                    SentManager.GetInstance().LoginWX();
                    return;
                }

                Debug.Log("提现失败：" + err);
                GameCtrl.GetInstance().OpenToastUI(err);
            });
    }
}
