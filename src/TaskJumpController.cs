/*
 * Lazily created singleton that dispatches a task's jump by its config "action_type" and "action".
 * "game" actions run locally, where "watch_ad" plays a video and then refreshes all UI.
 * "app_one_time" handles ad authorization. "app" with the action "special" goes through
 * RunSpecialTask. Every other combination is forwarded to SentManager.TaskJump with the type,
 * action and pos.
 */
using UnityEngine;

public class TaskJumpController
{
    private static TaskJumpController _instance;

    private TaskJumpController()
    {

    }

    public static TaskJumpController GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TaskJumpController();
        }
        return _instance;
    }

    public void Jump(JSONObject taskInfo)
    {
        Debug.Log("jump to task:" + taskInfo.str);
        var actionType = taskInfo["config"]["action_type"].str;
        var action = taskInfo["config"]["action"].str;
        var pos = taskInfo["pos"].str;
        switch (actionType)
        {
            case "game":
                RunGameAction(taskInfo, action);
                break;
            case "app_one_time":
                RunAppOneTimeAction(taskInfo, action);
                break;
            case "app":
                // Only "special" is handled locally. Other "app" actions are forwarded like the
                // default case.
                if (action == "special")
                {
                    RunSpecialTask(taskInfo, actionType, action, pos);
                    break;
                }
                else
                {
                    SentManager.GetInstance().TaskJump(actionType, action, pos);
                }
                break;
            default:
                SentManager.GetInstance().TaskJump(actionType, action, pos);
                break;
        }
    }

    private void RunGameAction(JSONObject taskInfo, string action)
    {
        // "fruit" does nothing, and any other game action is ignored as well.
        switch (action)
        {
            case "fruit":
                break;
            case "watch_ad":
                ToWatchAd(taskInfo);
                break;
        } 
    }

    private void RunAppOneTimeAction(JSONObject taskInfo, string action)
    {
        // Only "ad_authorize" is handled. Other one-time actions do nothing.
        switch (action)
        {
            case "ad_authorize":
                ToGetAdAuthorize(taskInfo);
                break;
        }
    }

    private void ToWatchAd(JSONObject taskInfo)
    {
        JSONObject config = new JSONObject();
        config.AddField("pos", taskInfo["pos"].str);
        config.AddField("ui_type", "taskRun");
        // Only the success callback is given, and it refreshes all UI. No failure callback is
        // passed.
        SentManager.GetInstance().ADVideo(config, (res) =>
        {
            EventBus.GetInstance().Emit(EventDef.REFRESH_ALL_UI, null);
        },
        null);
    }

    private void ToGetAdAuthorize(JSONObject taskInfo)
    {
        var config = SentManager.GetInstance().GetConfig();
        // Already approved means nothing is left to do.
        if (config["is_approve"].i == 1)
        {
            return;
        }

        // Without permission it only logs. With permission it reports the "adset" condition for
        // this pos and sends a refresh with no payload, which TaskDataManager treats as a
        // level-list refresh.
        if (!SentManager.GetInstance().IsAdPermission())
        {
            Debug.Log("ToGetAdAuthorize"+taskInfo.str);
        }
        else
        {
            RequestUtils.UpdateTaskCondition("adset", taskInfo["pos"].str);
            EventBus.GetInstance().Emit(EventDef.REFRESH_TASK_DATA, null);
        }
    }

    private void RunSpecialTask(JSONObject taskInfo, string actionType, string action, string pos)
    {
        // Returns early when the JSONObject converts to false.
        if (!taskInfo)
        {
            return;
        }
        // A non-empty "tips" is shown as a toast and stops the jump.
        if (taskInfo["tips"].str != "")
        {
            GameCtrl.GetInstance().OpenToastUI(taskInfo["tips"].str, "");
            return;
        }
        // Asks for the active permission for this pos first. The special task UI opens only once
        // that permission is held.
        if (!SentManager.GetInstance().IsActiveAppAdPermission())
        {
            SentManager.GetInstance().RequestActivePersmission(taskInfo["pos"].str);
        }
        else
        {
            GameCtrl.GetInstance().OpenTaskSpecialUI(taskInfo);
        }
    }

}
