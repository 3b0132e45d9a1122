using UnityEngine;
using UnityEngine.UI;

public class CashUI : MonoBehaviour
{
    public Button btnClose;
    public GameObject objCashLow;
    public GameObject objCashHigh;
    void OnEnable()
    {
        // Runs before the contents' OnEnable: this open fetches pay/info anew, whatever a refresh cached while the panel was closed.
        CashDataManager.GetInstance().ClearData();
        btnClose.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseWithdrawUI();
        });

        // The config check below runs only on Android.
        if (Application.platform != RuntimePlatform.Android) {
            return;
        }

        JSONObject sent_config = SentManager.GetInstance().GetConfig();
        if (sent_config.IsNull) {
            return;
        }
        // The parsed value is discarded. The call can still throw if is_setting is not an integer
        // string.
        int.Parse(sent_config["is_setting"].ToString());
    }
    void OnDisable(){
        btnClose.onClick.RemoveAllListeners();
    }
}
