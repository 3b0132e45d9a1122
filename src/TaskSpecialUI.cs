/*
 * Popup for one special task. Init renders the remaining daily count and the reward text from the
 * task JSON. The run button either toasts the task's tips, asks for ad permission, or jumps to the
 * task through SentManager. While enabled, it listens on EventBus for native task results. A
 * success for this task's pos requests a task-data refresh and closes the popup, and a "noclick"
 * failure asks the server for a consolation reward and shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TaskSpecialUI : MonoBehaviour
{ private static readonly string TIMES_FORMAT = "今日剩余{day}次";

    public Text textTimes;
    public Text textReward;
    public Text textStep;
    public Button btnClose;
    public Button btnToRun;

    /// <summary>
    /// Set by Init and read by the run button and OnNativeTaskSuccess. OnDisable resets it to null,
    /// so each showing needs a fresh Init.
    /// </summary>
    private JSONObject _taskInfo;

    public void Init(JSONObject taskInfo)
    {
        _taskInfo = taskInfo;

        textTimes.text = TIMES_FORMAT.Replace("{day}", taskInfo["cycle_count"].i + "");

        // GetRewardKey and GetRewardName throw on a missing, empty or unsupported reward, so a bad
        // reward stops Init before textReward is set. Coin amounts go through
        // Constant.WaterNumFormat, and every other type shows the plain integer.
        JSONObject rewardJson = taskInfo["reward"];
        string rewardTypeKey = GetRewardKey(rewardJson);
        string reward;
        if (rewardTypeKey == "coin")
        {
            reward = Constant.WaterNumFormat(rewardJson[rewardTypeKey].ToInt());
        }
        else
        {
            reward = rewardJson[rewardTypeKey].ToInt() + "";
        }

        string strReward;
        // With paysign, the text has two lines: streak days, then the reward. Without it, the text
        // is one enlarged line; for example, {"bomb":3} gives the bomb label with +3 at size 46.
        if (rewardJson.HasField("paysign"))
        {
            strReward = $"连续打卡天数：+{rewardJson["paysign"]}\n";
            strReward += $"{GetRewardName(rewardTypeKey)}：+{reward}";
        }
        else
        {
            strReward = $"<size=46>{GetRewardName(rewardTypeKey)}：+{reward}</size>";
        }

        textReward.text = strReward;
    }

    /// <summary>
    /// Listeners are added on every enable and all removed on disable, so showing the popup again
    /// never stacks duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        btnClose.onClick.AddListener(() => { GameCtrl.GetInstance().CloseTaskSpecialUI(); });
        btnToRun.onClick.AddListener(() =>
        {
            // Ignores clicks before Init or after OnDisable cleared the task.
            if (!_taskInfo) return;
            // Checks run in order. Non-empty tips block the task with a toast. Missing ad
            // permission then triggers a request for this pos and ends the click. Only after both
            // does the jump happen.
            if (_taskInfo["tips"].str != "")
            {
                GameCtrl.GetInstance().OpenToastUI(_taskInfo["tips"].str);
                return;
            }
            
            if (!SentManager.GetInstance().IsActiveAppAdPermission())
            {
                SentManager.GetInstance().RequestActivePersmission(_taskInfo["pos"].str);
                return;
            }

            string actionType = _taskInfo["config"]["action_type"].str;
            string action = _taskInfo["config"]["action"].str;
            string pos = _taskInfo["pos"].str;
            SentManager.GetInstance().TaskJump(actionType, action, pos);
        });
        
        EventBus.GetInstance().AddListener(EventDef.NATIVE_TASK_SUCCESS, OnNativeTaskSuccess);
        EventBus.GetInstance().AddListener(EventDef.NATIVE_TASK_FAIL, OnNativeTaskFail);
        
    }

    private void OnDisable()
    {
        btnClose.onClick.RemoveAllListeners();
        btnToRun.onClick.RemoveAllListeners();
        EventBus.GetInstance().RemoveListener(EventDef.NATIVE_TASK_SUCCESS, OnNativeTaskSuccess);
        EventBus.GetInstance().RemoveListener(EventDef.NATIVE_TASK_FAIL, OnNativeTaskFail);
        _taskInfo = null;
    }

    /// <summary>
    /// 获取奖励类型，reward结构{"coin":10,"paysign":0}或者{"gold":10,"paysign":0} 或者{"bomb":10} 或者{"rainbow":10}
    /// </summary>
    private string GetRewardKey(JSONObject rewardJson)
    {
        // Returns the first key other than paysign, in the object's key order:
        // {"coin":10,"paysign":0} gives "coin". Null, key-less or paysign-only rewards throw.
        if (rewardJson == null || rewardJson.IsNull)
        {
            throw new Exception("reward info error.");
        }

        if (rewardJson.keys.Count <= 0)
        {
            throw new Exception("reward info error.");
        }

        List<string> rewardTypeList = rewardJson.keys.Where(s => !s.Equals("paysign")).ToList();
        if (rewardTypeList.Count <= 0)
        {
            throw new Exception("reward info error.");
        }

        return rewardTypeList[0];
    }


    private string GetRewardName(string rewardName)
    {
        // coin and gold share one label. Any other key throws, and Init does not catch it.
        switch (rewardName)
        {
            case "coin":
            case "gold":
                return "金币";
            case "rainbow":
                return "万能球";
            case "bomb":
                return "炸弹";
            default:
                throw new Exception("Unsupported reward type.");
        }
    }

    // 原生任务失败回调
    private void OnNativeTaskFail(object param)
    {
        // Only a "noclick" failure acts. A response with code 0 and data.gold above 0 opens the
        // incomplete popup. Its callback refreshes the main UI from the response's game field,
        // then opens the receive-complete popup with reward {"gold": coinNum} at rate 1. Other
        // codes or zero gold do nothing, and a request error is toasted.
        if (param.ToString().Equals("noclick"))
        {
            JSONObject requestJo = new JSONObject();
            SentManager.GetInstance().PostRequest("task/special/watchad", requestJo,
                jo =>
                {
                    Debug.Log($"------------------OpenTaskSpecialInCompleteUI jo {jo}");
                    if (jo["code"].ToInt() == 0)
                    {
                        int coinNum = jo["data"]["gold"].ToInt();
                        if (coinNum > 0)
                        {
                            GameCtrl.GetInstance().OpenTaskSpecialInCompleteUI(coinNum, () =>
                            {
                                Debug.Log($"------------------OpenTaskSpecialInCompleteUI cancel ");
                                GameMain.GetInstance().RefreshMainUI(jo["game"]);

                                JSONObject config = new JSONObject();
                                JSONObject rewardJO_show = new JSONObject();
                                rewardJO_show.AddField("gold", coinNum);
                                config.AddField("reward", rewardJO_show);
                                config.AddField("rate", 1);
                                GameCtrl.GetInstance().OpenReceiveCompleteUI(config, null);
                            });
                        }
                    }
                },
                error => { GameCtrl.GetInstance().OpenToastUI(error); });
        }
    }

    private void OnNativeTaskSuccess(object param)
    {
        var taskInfo = (JSONObject)param;
        Debug.Log($"TaskSpecialUI----------OnNativeTaskSuccess-----1");

        if (taskInfo == null || taskInfo.IsNull)
        {
            return;
        }

        Debug.Log(
            $"TaskSpecialUI----------OnNativeTaskSuccess------2, task_type: {taskInfo["task_type"].str}, pos: {taskInfo["pos"].str}");

        // Only a special-type result whose pos matches this popup's task counts. Results for other
        // tasks are ignored and the popup stays open.
        if (taskInfo["task_type"].str == "special" && taskInfo["pos"].str == _taskInfo["pos"].str)
        {
            //发送消息，更新特殊任务数据
            Debug.Log("TaskSpecialUI----------CONDITION_UPDATE");
            JSONObject paramJson = new JSONObject();
            paramJson.AddField("type", taskInfo["task_type"].str);
            paramJson.AddField("pos", taskInfo["pos"].str);
            EventBus.GetInstance().Emit(EventDef.REFRESH_TASK_DATA, null);

            GameCtrl.GetInstance().CloseTaskSpecialUI();
        }
    }
}
