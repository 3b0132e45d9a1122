/*
 * Drives the higher withdrawal panel. On enable, it either renders the cached pay/info data or
 * emits a refresh, and it re-renders on each LOAD_CASH_DATA_SUCCESS. Rendering waits for the end
 * of the frame, fills the description, and re-broadcasts the balance, the pay block and the whole
 * response for the pads to draw. The cash button requires login and a selected tier from
 * PadCashHigh, then posts pay/start with that tier's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentCashHigh : MonoBehaviour
{
    public GameObject objUserInfoPad;
    public GameObject objClockInPad;
    public GameObject objCashPad;
    public GameObject objCashDescPad;
    public Button btnCash;
    public Text textCashDesc;

    void OnEnable() {
        // Subscribing before the cache check means a response to the refresh emitted below is
        // still received.
        EventBus.GetInstance().AddListener(EventDef.LOAD_CASH_DATA_SUCCESS, OnLoadCashDataSuccess);

        JSONObject jo = CashDataManager.GetInstance().GetCashData();
        if (jo == null) {
            //请求信息
            EventBus.GetInstance().Emit(EventDef.REFRESH_CASH_DATA, null);
        }else{
            OnLoadCashDataSuccess(jo);
        }

        btnCash.onClick.AddListener(OnClickedCash);

        // This refit uses whatever content is present now; OnReLayoutSV repeats it after data has
        // been drawn.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
        transform.GetComponent<ContentSizeFitter>().SetLayoutVertical();
    }
    void OnDisable()
    {
        EventBus.GetInstance().RemoveListener(EventDef.LOAD_CASH_DATA_SUCCESS, OnLoadCashDataSuccess);

        btnCash.onClick.RemoveAllListeners();
    }

    private void OnLoadCashDataSuccess(object param) {
        // The coroutine runs on this component, so disabling the panel before the frame ends stops
        // a pending render.
        StartCoroutine(Refresh((JSONObject)param));
    }

    System.Collections.IEnumerator Refresh(JSONObject jo) {
        yield return new WaitForEndOfFrame();

        // Two steps turn escapes into text: a literal backslash-n becomes <br>, then
        // backslash-<br> becomes a real newline. So a doubled backslash followed by n ends as a
        // line break, and a single one ends as <br>.
        textCashDesc.text = jo["pay"]["desc"].str.Replace("\\n", "<br>").Replace(@"\<br>", "\n");
        // The balance comes from my.amount, while clock-in and pay data come from the nested pay
        // object.
        EventBus.GetInstance().Emit(EventDef.UPDATE_USER_MONEY, jo["my"]["amount"].f);
        EventBus.GetInstance().Emit(EventDef.UPDATE_CLOCK_IN_INFO, jo["pay"]);
        EventBus.GetInstance().Emit(EventDef.UPDATE_CASH_PAD, jo);

        OnReLayoutSV(null);
    }

    private void OnReLayoutSV(object param) {
        Debug.Log("WithdrawUI: OnReLayoutSV");
        // The refit is delayed by 0.1 seconds, so it runs after pads updated by the events above
        // have changed their content. The description pad is refit before the panel so the panel
        // measures its new height.
        LeanTween.delayedCall(0.1f, () => {
            objCashDescPad.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
            transform.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        });
    }

    private void OnClickedCash()
    {
        Debug.Log("OnClickedCash");
        if (!SentManager.GetInstance().IsLogin())
        {
            // Without login, the click only starts LoginWX and sends no request.
            SentManager.GetInstance().LoginWX();
            return;
        }
        CashItemInfo info = objCashPad.GetComponent<PadCashHigh>().GetSelectedCashItemInfo();
        // Nothing is selected before pay/info has answered.
        if (info == null)
        {
            return;
        }
        DoCash(info);
    }

    /// <summary>
    /// info comes from PadCashHigh and is never null here.
    /// </summary>
    private void DoCash(CashItemInfo info) {
        Debug.Log("DoCash: " + info.ToString());
        //点击了提现
        JSONObject param = new JSONObject();
        param.AddField("id", info.id);
        RequestUtils.Request("pay/start", param, 
            (JSONObject res)=> {
            // On success, REFRESH_ALL_UI is emitted for any views that listen for it.
            GameCtrl.GetInstance().OpenToastUI("提现成功");

            EventBus.GetInstance().Emit(EventDef.REFRESH_ALL_UI, null);
        },
            (int errorCode, string err)=> {
            // Error 20513 calls LoginWX instead of showing a toast; any other error toasts the
            // server message.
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
