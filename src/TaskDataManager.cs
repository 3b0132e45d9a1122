/*
 * Lazily created singleton that caches the level, day and medal task lists. Creating it subscribes
 * to REFRESH_TASK_DATA. Each such event picks a list from the payload's "MenuStatus" field,
 * defaulting to the level list when there is no payload or no field, and requests that list from
 * its endpoint. On success the data is stored through SetTaskData, which emits
 * LOAD_TASK_DATA_SUCCESS with the stored object, and then "--open-task-panel--" is emitted. On
 * failure only that list's cache is set to null.
 */
using UnityEngine;

public class TaskDataManager
{
    private static TaskDataManager _instance;

    JSONObject _dayTaskData;
    JSONObject _medalTaskData;
    JSONObject _levelTaskData;
    /// <summary>
    /// The subscription exists only after GetInstance has first been called, so refresh events sent
    /// before that are not handled here.
    /// </summary>
    private TaskDataManager()
    {
        EventBus.GetInstance().AddListener(EventDef.REFRESH_TASK_DATA, OnRefreshTaskData);
    }

    public static TaskDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TaskDataManager();
        }
        return _instance;
    }

    /// <summary>
    /// Returns whatever is cached. The result is null if the list was never loaded, failed to load
    /// or was cleared, and also for any other menu status.
    /// </summary>
    public JSONObject GetTaskData(TaskUI.MenuStatus menuStatus)
    {
        switch (menuStatus)
        {
            case TaskUI.MenuStatus.LEVEL_TASK:
                return _levelTaskData;
            case TaskUI.MenuStatus.DAY_TASK:
                return _dayTaskData;
            case TaskUI.MenuStatus.MEDAL_TASK:
                return _medalTaskData;
        }
        return null;

    }

    /// <summary>
    /// Every later GetTaskData returns null until a refresh succeeds again.
    /// </summary>
    public void ClearData()
    {
        _dayTaskData = null;
        _medalTaskData = null;
        _levelTaskData = null;
    }

    void OnRefreshTaskData(object param = null)
    {
        Debug.Log("------------------------OnRefreshTaskData " + (param != null ? param.ToString() : null));
        // A non-null payload that is not a JSONObject makes this cast throw.
        JSONObject paramJson = (JSONObject)param;
        TaskUI.MenuStatus ms = TaskUI.MenuStatus.LEVEL_TASK;
        if (param != null)
        {
            if (paramJson.HasField("MenuStatus"))
            {
                // TaskUI sends the int value of its MenuStatus.
                ms = (TaskUI.MenuStatus)paramJson["MenuStatus"].ToInt();
            }
        }
        RequestUtils.Request(GetTaskDataUrl(ms), null, (res) =>
        {
            res.AddField("MenuStatus", (int)ms);
            Debug.Log("------------------------res  " + res.ToString());
            SetTaskData(res, ms);
            EventBus.GetInstance().EmitOnce("--open-task-panel--", null);

        }, (int errorCode, string err) =>
        {
            // Only the failed list is cleared, so the other two cached lists stay readable.
            Debug.Log("加载任务数据失败：" + err);
            switch (ms)
            {
                case TaskUI.MenuStatus.LEVEL_TASK:
                    _levelTaskData = null;
                    break;
                case TaskUI.MenuStatus.DAY_TASK:
                    _dayTaskData = null;
                    break;
                case TaskUI.MenuStatus.MEDAL_TASK:
                    _medalTaskData = null;
                    break;
            }
        });
    }

    /// <summary>
    /// Tags the data with its menu status before caching it, so listeners of the success event can
    /// tell which list arrived.
    /// </summary>
    public void SetTaskData(JSONObject res, TaskUI.MenuStatus ms)
    {
        res.AddField("MenuStatus", (int)ms);
        switch (ms)
        {
            case TaskUI.MenuStatus.DAY_TASK:
                _dayTaskData = res;
                EventBus.GetInstance().Emit(EventDef.LOAD_TASK_DATA_SUCCESS, _dayTaskData);
                break;
            case TaskUI.MenuStatus.LEVEL_TASK:
                _levelTaskData = res;
                EventBus.GetInstance().Emit(EventDef.LOAD_TASK_DATA_SUCCESS, _levelTaskData);
                break;
            case TaskUI.MenuStatus.MEDAL_TASK:
                _medalTaskData = res;
                EventBus.GetInstance().Emit(EventDef.LOAD_TASK_DATA_SUCCESS, _medalTaskData);
                break;
        }
    }

    /// <summary>
    /// Each list has its own endpoint. Any other menu status leaves the url unset.
    /// </summary>
    private string GetTaskDataUrl(TaskUI.MenuStatus ms)
    {

        string url = "";
        switch (ms)
        {
            case TaskUI.MenuStatus.LEVEL_TASK:
                url = "game/stage/task/info";
                break;
            case TaskUI.MenuStatus.DAY_TASK:
                url = "game/day/task/info";
                break;
            case TaskUI.MenuStatus.MEDAL_TASK:
                url = "game/medal/task/info";
                break;
        }
        return url;
    }
}
