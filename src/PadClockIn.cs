/*
 * Shows clock-in progress from the pay_sign object of UPDATE_CLOCK_IN_INFO: consecutive days, an
 * ad-view progress bar, and how many more views are needed today. Each update rebinds the
 * add-video button so it requests an ad video for the payload's pos. The config flag
 * is_pay_sign_ad decides whether the right-hand pad holding that button is shown, and with it how
 * wide the left pad is.
 */
using UnityEngine;
using UnityEngine.UI;

public class PadClockIn : MonoBehaviour
{
    public Text textClockInInfo;
    public Text textProgressValueClockIn;
    public Text textClockInDesc;
    public Slider progressBarClockIn;
    public Button btnAddVideoTimes;
    public GameObject objPadLeft;
    public GameObject objPadRight;
    /// <summary>
    /// Left pad widths: iWidthFold when the right pad is shown, iWidthExpand when it is hidden.
    /// </summary>
    public int iWidthExpand;
    public int iWidthFold;

    private JSONObject _clockInData;
    
    private void OnEnable()
    {
        EventBus.GetInstance().AddListener(EventDef.UPDATE_CLOCK_IN_INFO, OnUpdateClockInInfo);
    }
    
    private void OnDisable()
    {
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_CLOCK_IN_INFO, OnUpdateClockInInfo);
        btnAddVideoTimes.onClick.RemoveAllListeners();
        _clockInData = null;
    }
    
    private void OnUpdateClockInInfo(object obj)
    {
        Debug.Log("OnUpdateClockInInfo, data: " + obj.ToString());
        JSONObject d = (JSONObject)obj;
        _clockInData = d["pay_sign"];
        textClockInInfo.text = "已连续打卡：" + _clockInData["signed"].ToString() + "天";
        // Fraction of required views watched, so 2 of 5 gives 0.4. Values go through ToString and
        // are then parsed, so they must print as plain integers.
        progressBarClockIn.value = int.Parse(_clockInData["sign_ad"].ToString()) / float.Parse(_clockInData["required_ad"].ToString());
        textProgressValueClockIn.text = _clockInData["sign_ad"].ToString() + "/" + _clockInData["required_ad"].ToString();
        // With 5 required and 2 watched this is 3; zero or less means today's clock-in is done.
        int subVideoTimes = GetSubVideoTimes();
        if (subVideoTimes <= 0)
        {
            textClockInDesc.text = "今日打卡已完成";
        }
        else
        {
            textClockInDesc.text = "今日打卡：观看任意位置视频" + subVideoTimes + "次可达成";
        }

        SetBtnVideoHandler(d);
        
        // The layout only changes when a config is present; otherwise the previous layout stays.
        JSONObject jo = SentManager.GetInstance().GetConfig();
        if (!jo.IsNull)
        {
            SetLayout(int.Parse(jo["is_pay_sign_ad"].str) != 0);
        }
    }

    /// <summary>
    /// Old listeners are removed first so repeated updates never stack handlers. A successful video
    /// emits REFRESH_ALL_UI; an error is only logged.
    /// </summary>
    private void SetBtnVideoHandler(JSONObject jo)
    {
        btnAddVideoTimes.onClick.RemoveAllListeners();
        btnAddVideoTimes.onClick.AddListener(() =>
        {
            Debug.Log("OnClickedAddTimes");
            JSONObject data = new JSONObject();
            data.AddField("pos", jo["pos"].str);
            SentManager.GetInstance().ADVideo(
                data,
                (res) =>
                {
                    EventBus.GetInstance().Emit(EventDef.REFRESH_ALL_UI);
                },
                (err) =>
                {
                    Debug.Log(err);
                });
        });
    }
    
    private int GetSubVideoTimes()
    {
        return int.Parse(_clockInData["required_ad"].ToString()) - int.Parse(_clockInData["sign_ad"].ToString());
    }

    private void SetLayout(bool isShowClockInVideoBtn)
    {
        objPadRight.gameObject.SetActive(isShowClockInVideoBtn);
        Vector2 sizeDelta = objPadLeft.GetComponent<RectTransform>().sizeDelta;
        // Only the width changes; the height keeps its current value.
        objPadLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(isShowClockInVideoBtn ? iWidthFold : iWidthExpand, sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(objPadLeft.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
    }
}
