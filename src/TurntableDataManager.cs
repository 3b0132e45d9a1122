/*
 * Lazily created singleton that caches the turntable JSON. Its constructor subscribes to
 * REFRESH_TURNTABLE_DATA, so only events emitted after the first GetInstance call trigger a fetch.
 * A fetch requests task/wheel/info, stores the response and emits LOAD_TURNTABLE_DATA_SUCCESS with
 * it. On failure it clears the cache instead.
 */
using UnityEngine;

/// <summary>
/// 幸运大转盘数据类
/// </summary>
public class TurntableDataManager
{

    // 单例模式
    private static TurntableDataManager _instance;
    public static TurntableDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TurntableDataManager();
        }
        return _instance;
    }

    private TurntableDataManager()
    {
        EventBus.GetInstance().AddListener(EventDef.REFRESH_TURNTABLE_DATA, OnRefreshTurntableData);
    }

    JSONObject _turntableData;

    public JSONObject GetTurntableData()
    {
        return _turntableData;
    }

    public void SetData(JSONObject jo)
    {
        _turntableData = jo;
    }


    public void ClearData()
    {
        // A null cache makes TurntableUI request fresh data the next time it is enabled.
        _turntableData = null;
    }

    private void OnRefreshTurntableData(object param)
    {
        Debug.Log("------------------------OnRefreshTurntableData " + (param != null ? param.ToString() : null));
        RequestUtils.Request("task/wheel/info", null, (JSONObject res) =>
        {
            _turntableData = res;
            EventBus.GetInstance().Emit(EventDef.LOAD_TURNTABLE_DATA_SUCCESS, _turntableData);
        }, (int errorCode, string err) =>
        {
            Debug.Log("加载转盘数据失败：" + err);
            // No event is emitted on failure, so listeners keep their last state.
            _turntableData = null;
        });
    }
}
