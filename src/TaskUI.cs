/*
 * Task window with three tabs (daily, level, medal) that share one rendering path. Data comes from
 * TaskDataManager's cache or, when missing, from a REFRESH_TASK_DATA event. Results return through
 * LOAD_TASK_DATA_SUCCESS or the "--open-task-panel--" event, and each data object carries a
 * MenuStatus field that OnLoadTaskDataSuccess uses to pick the panel. Rendering reuses row
 * objects: CreateTaskListItemUI matches the row count to the item count, then InitTaskListItemsUI
 * feeds items to rows in order. Rows call back through IOnClickTaskItemBtn, and ToReceive claims a
 * reward, updates the cache and re-renders. Disabling the window drops its listeners and clears
 * the cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskUI : MonoBehaviour, IOnClickTaskItemBtn
{
    public enum MenuStatus
    {
        DAY_TASK,
        LEVEL_TASK,
        MEDAL_TASK,
    }

    /// <summary>
    /// Assigned in Init rather than Awake, so GetInstance returns null until Init has run.
    /// </summary>
    private static TaskUI instance;

    public GameObject objCoinInfo;
    public GameObject objTaskPad;
    public GameObject objTaskList;

    public GameObject approveText; //徽章授权文字
    public GameObject prefabTaskItem;
    public GameObject prefabMedalTaskGroupItem; //徽章任务
    public TaskPanel dayTaskPanel;
    public TaskPanel levelTaskPanel; //等级任务
    public TaskPanel medalTaskPanel; //徽章任务
    public Button dayTaskBtn;
    public Button levelTaskBtn; //等级
    public Button medalTaskBtn; //徽章
    public Button closeBtn;

    public Sprite[] labelBtn1SA;
    public Sprite[] labelBtn2SA;

    public int iTaskPadLongTop;
    public int iTaskPadShortTop;

    /// <summary>
    /// When true, items whose config is an ad-authorize task are left out of both counting and row
    /// initialization.
    /// </summary>
    private bool _isHideAdAuthorizeItem = true;

    /// <summary>
    /// Starts as DAY_TASK, the enum's zero value, until a tab is clicked.
    /// </summary>
    private MenuStatus MENU_STATUS;

    public static TaskUI GetInstance() => instance;

    public void Init()
    {
        instance = this;
        dayTaskPanel.Init();
        levelTaskPanel.Init();
        medalTaskPanel.Init();
    }

    /// <summary>
    /// Day data is loaded again each time this tab is clicked.
    /// </summary>
    private void OnClickDayTaskBtn()
    {
        LoadTaskData(MenuStatus.DAY_TASK);
        MENU_STATUS = MenuStatus.DAY_TASK;
        ShowPanel();
    }

    /// <summary>
    /// Unlike the other tabs, this tab does not call LoadTaskData. Level data is requested or
    /// rendered in OnEnable.
    /// </summary>
    public void OnClickLevelTaskBtn()
    {
        MENU_STATUS = MenuStatus.LEVEL_TASK;
        ShowPanel();
    }

    public void OnClickMedalTaskBtn()
    {
        // Medal and day data are fetched when the tab is opened. The level tab shows whatever data
        // is already loaded.
        LoadTaskData(MenuStatus.MEDAL_TASK);
        MENU_STATUS = MenuStatus.MEDAL_TASK;
        ShowPanel();
    }

    /// <summary>
    /// Activates exactly one panel. Its tab gets labelBtn1SA[1] and color 3c78e7, and the other
    /// tabs get labelBtn1SA[0] and 82d8fc. Each tab button needs a child named bg with an Image,
    /// and labelBtn1SA needs at least two sprites.
    /// </summary>
    private void ShowPanel()
    {
        switch (MENU_STATUS)
        {
            case MenuStatus.DAY_TASK:

                dayTaskPanel.gameObject.SetActive(true);
                levelTaskPanel.gameObject.SetActive(false);
                medalTaskPanel.gameObject.SetActive(false);

                dayTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];
                levelTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                medalTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];

                dayTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");
                levelTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                medalTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");

                break;
            case MenuStatus.LEVEL_TASK:

                levelTaskPanel.gameObject.SetActive(true);
                dayTaskPanel.gameObject.SetActive(false);
                medalTaskPanel.gameObject.SetActive(false);

                dayTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                levelTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];
                medalTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];

                dayTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                levelTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");
                medalTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                break;
            case MenuStatus.MEDAL_TASK:

                medalTaskPanel.gameObject.SetActive(true);
                dayTaskPanel.gameObject.SetActive(false);
                levelTaskPanel.gameObject.SetActive(false);

                dayTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                levelTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                medalTaskBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];

                dayTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                levelTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                medalTaskBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");

                break;
        }
    }

    /// <summary>
    /// Cached data is tagged and rendered at once. Otherwise a loading toast opens, the panel is
    /// hidden, and a handler waits for "--open-task-panel--" to show the panel again and destroy
    /// the toast. The refresh request carries MenuStatus so the answer can be routed back to this
    /// tab. The handler stays registered after it runs, until the next load or OnDisable.
    /// </summary>
    public void LoadTaskData(MenuStatus ms)
    {
        JSONObject taskData = TaskDataManager.GetInstance().GetTaskData(ms);
        if (taskData == null)
        {
            JSONObject jo = new JSONObject();
            jo.AddField("MenuStatus", (int)ms);
            GameObject alertUI = GameCtrl.GetInstance().OpenToastUI("加载中...");
            HideTaskPanel(ms);
            // A handler left by a load that failed is dropped first, so only this load's runs.
            EventBus.GetInstance().RemoveAllListener("--open-task-panel--");
            EventBus.GetInstance().AddListener("--open-task-panel--", o =>
            {
                ShowTaskPanel(ms);
                Destroy(alertUI);
            });
            EventBus.GetInstance().Emit(EventDef.REFRESH_TASK_DATA, jo);
        }
        else
        {
            // OnLoadTaskDataSuccess chooses the panel from this field, so the tag must be added
            // before the call.
            taskData.AddField("MenuStatus", (int)ms);
            OnLoadTaskDataSuccess(taskData);
        }
    }

    private void ShowTaskPanel(MenuStatus ms)
    {
        switch (ms)
        {
            case MenuStatus.DAY_TASK:
                dayTaskPanel.gameObject.SetActive(true);
                break;
            case MenuStatus.LEVEL_TASK:
                levelTaskPanel.gameObject.SetActive(true);
                break;
            case MenuStatus.MEDAL_TASK:
                medalTaskPanel.gameObject.SetActive(true);
                break;
        }
    }

    private void HideTaskPanel(MenuStatus ms)
    {
        switch (ms)
        {
            case MenuStatus.DAY_TASK:
                dayTaskPanel.gameObject.SetActive(false);
                break;
            case MenuStatus.LEVEL_TASK:
                levelTaskPanel.gameObject.SetActive(false);
                break;
            case MenuStatus.MEDAL_TASK:
                medalTaskPanel.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Tab and close listeners are added on every enable and removed in OnDisable, which keeps one
    /// handler per button. The LOAD_TASK_DATA_SUCCESS listener is registered before the level
    /// refresh is emitted, so a reply raised during Emit still reaches OnLoadTaskDataSuccess.
    /// </summary>
    private void OnEnable()
    {
        dayTaskBtn.onClick.AddListener(OnClickDayTaskBtn);
        levelTaskBtn.onClick.AddListener(OnClickLevelTaskBtn);
        medalTaskBtn.onClick.AddListener(OnClickMedalTaskBtn);
        closeBtn.onClick.AddListener(GameCtrl.GetInstance().CloseTaskUI);
        EventBus.GetInstance().AddListener(EventDef.LOAD_TASK_DATA_SUCCESS, OnLoadTaskDataSuccess);
        //更新任务数据

        JSONObject taskData = TaskDataManager.GetInstance().GetTaskData(MenuStatus.LEVEL_TASK);
        if (taskData == null)
        {
            JSONObject jo = new JSONObject();
            jo.AddField("MenuStatus", (int)MenuStatus.LEVEL_TASK);
            EventBus.GetInstance().Emit(EventDef.REFRESH_TASK_DATA, jo);
        }
        else
        {
            // Cached level data is passed without a new tag, so it must already hold MenuStatus,
            // as the objects stored by ToReceive do.
            OnLoadTaskDataSuccess(taskData);
        }
    }

    private void OnDisable()
    {
        dayTaskBtn.onClick.RemoveAllListeners();
        levelTaskBtn.onClick.RemoveAllListeners();
        medalTaskBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        EventBus.GetInstance().RemoveListener(EventDef.LOAD_TASK_DATA_SUCCESS, OnLoadTaskDataSuccess);
        EventBus.GetInstance().RemoveAllListener("--open-task-panel--");
        // Clearing the cache makes the next opening fetch fresh data for every tab.
        TaskDataManager.GetInstance().ClearData();
    }

    /// <summary>
    /// Routes one data object to its tab's renderer by its MenuStatus field. A value outside the
    /// enum is ignored.
    /// </summary>
    private void OnLoadTaskDataSuccess(object param)
    {
        JSONObject jo = (JSONObject)param;
        MenuStatus ms;
        ms = (MenuStatus)jo["MenuStatus"].ToInt();
        switch (ms)
        {
            case MenuStatus.DAY_TASK:
                SetDayTaskData(jo);
                break;
            case MenuStatus.LEVEL_TASK:
                SetLevelTaskData(jo);
                break;
            case MenuStatus.MEDAL_TASK:
                SetMedalTaskData(jo);
                break;
        }
    }

    private void SetDayTaskData(JSONObject taskData)
    {
        JSONObject items = taskData["items"];
        CreateTaskListItemUI(dayTaskPanel.listContent, items, prefabTaskItem);
        InitTaskListItemsUI(dayTaskPanel.listContent, items);
    }

    private void SetLevelTaskData(JSONObject taskData)
    {
        Debug.Log($"----------------------SetLevelTaskData taskData {taskData}");
        JSONObject items = taskData["items"];
        levelTaskPanel.titleText.text = taskData["tips"].str;
        // With stage 7, every level item in the list gets myCount 7.
        for (int i = 0; i < items.Count; i++)
        {
            // Each level item is given the player's current stage as "myCount", which TaskItem shows
            // as progress against its target.
            items[i].SetField("myCount", taskData["stage"].ToInt());
        }

        CreateTaskListItemUI(levelTaskPanel.listContent, items, prefabTaskItem);
        InitTaskListItemsUI(levelTaskPanel.listContent, items);
    }

    private void SetMedalTaskData(JSONObject taskData)
    {
        Debug.Log($"-----------------SetMedalTaskData  taskData {taskData}");
        JSONObject items = taskData["items"];
        medalTaskPanel.titleText.text = taskData["tips"].str;
        CreateTaskListItemUI(medalTaskPanel.listContent, items, prefabMedalTaskGroupItem);
        InitTaskListItemsUI(medalTaskPanel.listContent, items, true);
    }

    /// <summary>
    /// Reuses rows instead of rebuilding them. With 5 items and 3 child rows, cnt is 2 and two
    /// prefabs are added. With 3 items and 5 rows, cnt is -2 and the first child is destroyed
    /// twice. DestroyImmediate removes rows at once, so the childCount and GetComponentsInChildren
    /// read right after see the new count; a deferred Destroy would leave the rows until the end of
    /// the frame.
    /// </summary>
    private void CreateTaskListItemUI(GameObject listObj, JSONObject taskListData, GameObject prf)
    {
        int number = GetTaskItemCount(taskListData);

        int cnt = number - listObj.transform.childCount;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                Instantiate(prf, listObj.transform);
            }
        }
        else
        {
            for (int i = 0; i < -cnt; i++)
            {
                DestroyImmediate(listObj.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// 判断是否为广告授权任务
    /// </summary>
    private bool IsAdAuthorizeConfig(JSONObject itemConf)
    {
        // A missing config counts as a normal task and is shown.
        if (itemConf == null)
        {
            return false;
        }

        return itemConf["action_type"].str == "app_one_time" && itemConf["action"].str == "ad_authorize";
    }

    /// <summary>
    /// Rows are fetched in hierarchy order and filled in item order. index advances only for shown
    /// items, so row n gets the nth shown item. A medal list fills MedalTaskGroupItem rows, and any
    /// other list fills TaskItem rows.
    /// </summary>
    private void InitTaskListItemsUI(GameObject listObj, JSONObject taskListData, bool isMedal = false)
    {
        Debug.Log($"----------------InitTaskListItemsUI taskListData {taskListData}");
        TaskItem[] taskItems = new TaskItem[] { };
        MedalTaskGroupItem[] medalItems = new MedalTaskGroupItem[] { };
        if (isMedal)
        {
            medalItems = listObj.transform.GetComponentsInChildren<MedalTaskGroupItem>();
        }
        else
        {
            taskItems = listObj.transform.GetComponentsInChildren<TaskItem>();
        }

        int index = 0;
        for (int i = 0; i < taskListData.Count; i++)
        {
            var taskInfo = taskListData[i];
            // Items are filtered here with IsAdAuthorizeConfig, while GetTaskItemCount counts
            // with IsAdAuthorizeTask. Both must agree, or index goes past the rows that were
            // created.
            if (_isHideAdAuthorizeItem)
            {
                if (!IsAdAuthorizeConfig(taskInfo["config"]))
                {
                    if (isMedal)
                    {
                        medalItems[index++].Init(taskInfo, this);
                    }
                    else
                    {
                        taskItems[index++].Init(taskInfo, this);
                    }
                }
            }
            else
            {
                if (isMedal)
                {
                    medalItems[index++].Init(taskInfo, this);
                }
                else
                {
                    taskItems[index++].Init(taskInfo, this);
                }
            }
        }
    }

    /**
     * 创建、删除当前任务
     */

    private void CreateTaskListItemUI(JSONObject taskListData)
    {
        int number = GetTaskItemCount(taskListData);

        int cnt = number - objTaskList.transform.childCount;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                Instantiate(prefabTaskItem, objTaskList.transform);
            }
        }
        else
        {
            for (int i = 0; i < -cnt; i++)
            {
                DestroyImmediate(objTaskList.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Starts from the item count and subtracts one for each item IsAdAuthorizeTask accepts. Since
    /// that returns false for any config, 4 items give 4.
    /// </summary>
    private int GetTaskItemCount(JSONObject taskListData)
    {
        int number = taskListData.Count;
        if (_isHideAdAuthorizeItem)
        {
            for (int i = 0; i < taskListData.Count; i++)
            {
                var taskInfo = taskListData[i];
                if (IsAdAuthorizeTask(taskInfo["config"]))
                {
                    number--;
                }
            }
        }

        return number;
    }

    private bool IsAdAuthorizeTask(JSONObject itemConf)
    {
        return false;
    }

    /// <summary>
    /// Every run request just closes the window; taskInfo is not read.
    /// </summary>
    public void ToRun(JSONObject taskInfo)
    {
        GameCtrl.GetInstance().CloseTaskUI();
    }

    /// <summary>
    /// Claim endpoint for each tab. An unknown value yields an empty path.
    /// </summary>
    private string GetReceiveURL(MenuStatus menuStatus)
    {
        switch (menuStatus)
        {
            case MenuStatus.DAY_TASK:
                return "game/day/task/reward";
            case MenuStatus.LEVEL_TASK:
                return "game/stage/task/reward";
            case MenuStatus.MEDAL_TASK:
                return "game/medal/task/reward";
            default:
                return "";
        }
    }

    /// <summary>
    /// Level claims send the stage, and medal claims send level and medal, copied from the row's
    /// task info. The same MenuStatus tag picks the case.
    /// </summary>
    private JSONObject GetReceiveData(JSONObject taskInfo)
    {
        MenuStatus ms = (MenuStatus)taskInfo["MenuStatus"].ToInt();
        JSONObject data = new JSONObject();
        switch (ms)
        {
            case MenuStatus.DAY_TASK:
                data.AddField("", "");
                break;
            case MenuStatus.LEVEL_TASK:
                data.AddField("stage", taskInfo["stage"]);
                break;
            case MenuStatus.MEDAL_TASK:
                data.AddField("level", taskInfo["level"]);
                data.AddField("medal", taskInfo["medal"]);
                break;
        }

        return data;
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    /// <param name="taskInfo"></param>
    public void ToReceive(JSONObject taskInfo)
    {
        MenuStatus ms = (MenuStatus)taskInfo["MenuStatus"].ToInt();
        JSONObject data = GetReceiveData(taskInfo);
        RequestUtils.Request(GetReceiveURL(ms), data, res =>
        {
            JSONObject configdata = new JSONObject();
            JSONObject json_rateData = new JSONObject();
            int coinSHOW = res["reward"].ToInt();
            
            json_rateData.AddField("coin", coinSHOW);
            configdata.AddField("reward", json_rateData);
            configdata.AddField("rate", 1);

            GameMain.GetInstance().AddCoin(coinSHOW);
            //更新该任务状态
            JSONObject stage_taskinfoJO = GetInfoData(res);
            stage_taskinfoJO.AddField("MenuStatus", (int)ms);
            Debug.Log($"-----------configadata {stage_taskinfoJO}");
            TaskDataManager.GetInstance().SetTaskData(stage_taskinfoJO, ms);
            OnLoadTaskDataSuccess(stage_taskinfoJO);
            //领取任务完成弹窗
            GameCtrl.GetInstance().OpenReceiveCompleteUI(configdata, () =>
            {
                switch (ms)
                {
                    case MenuStatus.LEVEL_TASK:
                        SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.stage_reward_ad_delay,
                            DataManager.InsterAdConfig.stage_reward_ad_rate, "stage_reward_ad");
                        break;
                    case MenuStatus.MEDAL_TASK:
                        SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.medal_reward_ad_delay,
                            DataManager.InsterAdConfig.medal_reward_ad_rate, "medal_reward_ad");
                        break;
                }
            });
        }, (code, error) => { });
    }

    /// <summary>
    /// Takes the nested stage or medal task info when the reply has one, preferring stage.
    /// Otherwise the whole reply is used as the task data.
    /// </summary>
    private JSONObject GetInfoData(JSONObject data)
    {
        if (data.HasField("stage_task_info"))
        {
            return data["stage_task_info"];
        }

        if (data.HasField("medal_task_info"))
        {
            return data["medal_task_info"];
        }

        return data;
    }
}
