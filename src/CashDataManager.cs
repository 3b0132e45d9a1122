/*
 * Caches the pay/info response for the withdrawal panels. The instance is created lazily and
 * subscribes to REFRESH_CASH_DATA in its constructor. A refresh event triggers the request, which
 * either stores the result and emits LOAD_CASH_DATA_SUCCESS or clears the cache.
 */
using UnityEngine;

public class CashDataManager {
    private static CashDataManager _instance;
    public static CashDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CashDataManager();
        }
        return _instance;
    }
    private CashDataManager()
    {
        EventBus.GetInstance().AddListener(EventDef.REFRESH_CASH_DATA, OnRefreshCashData);
    }

    private JSONObject _cashData;

    public JSONObject GetCashData()
    {
        return _cashData;
    }
    public void ClearData()
    {
        _cashData = null;
    }

    private void OnRefreshCashData(object param) {
        RequestUtils.Request("pay/info", null, (JSONObject res) => {
            _cashData = res;
            EventBus.GetInstance().Emit(EventDef.LOAD_CASH_DATA_SUCCESS, _cashData);
        }, (int errorCode, string err) => {
            Debug.Log("加载提现数据失败：" + err);
            // Clearing on failure makes the next panel enable emit a refresh again, because panels
            // only request while the cache is null.
            _cashData = null;
        });
    }
}
