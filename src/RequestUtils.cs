/*
 * Wraps SentManager posts so callers get either the response's data field or an error code and
 * message; GetRewardType sends through Request.
 */
using System;

public class RequestUtils
{

    /// <summary>
    /// Every member is static, so no instance is needed.
    /// </summary>
    private RequestUtils () { }

    /**
     * @param uri 请求资源标志符
     * @param d 请求参数
     * @param cbSuccess 请求成功回调
     * @param cbFail 请求失败（或逻辑错误）回调
     */
    public static void Request (string uri, JSONObject d = null, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        SentManager.GetInstance().PostRequest(uri, d, (JSONObject res) =>
        {
            // A null or JSON-null body is reported as code -1.
            if (res != null && !res.IsNull)
            {
                // Code 0 means success, e.g. {code:0,data:{...}} passes only data to cbSuccess.
                if (res["code"].i == 0)
                {
                    cbSuccess?.Invoke(res["data"]);
                }
                else
                {
                    cbFail?.Invoke((int)res["code"].i, res["msg"].str);
                }
            }
            else
            {
                cbFail?.Invoke(-1, "服务器错误");
            }
        }, (string err) =>
        {
            // Transport errors also use code -1, so only the message tells them apart.
            cbFail?.Invoke(-1, err);
        });
    }

    /**
     * 更新任务进度
     * 
     * @param type “ad”：广告类任务
     */
    public static void UpdateTaskCondition (string type, string pos)
    {
        JSONObject param = new JSONObject();
        param.AddField("type", type);
        param.AddField("pos", pos);
    }

    /**
     * 获取可以观看的广告类型
     * 
     * type: reward、video
     */
    public static void GetRewardType (string pos, Action<JSONObject> cbSuccess)
    {
        JSONObject param = new JSONObject();
        param.AddField("pos", pos);
        // On failure a toast shows the error and cbSuccess is not called.
        Request("reward/ad", param, cbSuccess, (errorCode, err) =>
        {
            GameCtrl.GetInstance().OpenToastUI("请求奖励配置失败: " + err, "");
        });
    }

}
