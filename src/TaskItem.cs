/*
 * Renders one level or day task row. The title is built from "stage", the progress bar and text
 * compare "myCount" against "stage", and the reward count is shown. The button's sprite and
 * listener follow the integer "status": 0 means to run, 1 means claim and 2 means done. Init
 * clears old listeners before the status branch adds one, so calling it again leaves at most one
 * listener. Clicks pass the stored JSON to the click handler's ToRun or ToReceive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class TaskItem : MonoBehaviour
{
    private static readonly string SAVE_TIMES_FORMAT = "今日剩余次数：<size=34>{n}</size> 次";
    private static readonly string ADD_TIMES_FORMAT = "| 打卡天数+<size=42>{n}</size>";
    public Text textTitle;
    public Text textNum;
    public Text textSaveTimes;
    public Text textAddTimes;

    public Text textProgress;
    public Slider barProgress;

    public Image imgIcon;
    public Button btnReceive;
    public Sprite spBgBtnReceive;
    public Sprite spBgBtnToRun;
    public Sprite spBgBtnReceived;
    public Sprite spBgBtnWatchAd;

    public Sprite spIconSunlight;
    public Sprite spIconFruit;
    public Sprite spIconDrip;
    public Sprite spIconCoin;
    public Sprite spIconBarrel;

    JSONObject _itemData;
    IOnClickTaskItemBtn _clickHandler;

    public void Init(JSONObject itemData, IOnClickTaskItemBtn clickHandler)
    {
        _itemData = itemData;
        _clickHandler = clickHandler;
        textTitle.text = "到达第" + _itemData["stage"].ToString() + "关";
        // The count is capped at the stage number. For example, myCount 7 with stage 5 shows
        // "5/5", a full bar and green text.
        var myCount = (int)_itemData["myCount"].i;
        var allCount = (int)_itemData["stage"].i;
        myCount = myCount > allCount ? allCount : myCount;
        // A stage of 0 sets the bar to 0 instead of dividing by zero.
        barProgress.value = allCount > 0 ? (float)myCount / allCount : 0;
        textProgress.text  = myCount + "/" + allCount ;
        // Green marks a reached stage and red marks one still in progress.
        if (myCount == allCount) {
            textProgress.color = Constant.HexToColor("46ad38");
        } else {
            textProgress.color =  Constant.HexToColor("ff6372");
        }

        textNum.text = "x" + _itemData["reward"].ToString();

        btnReceive.onClick.RemoveAllListeners();
        // The raw status code picks the state. Any value other than 0, 1 or 2 throws.
        switch ((int)itemData["status"].i)
        {
            case 0:
                ShowToRun();
                break;
            case 1:
                ShowReceive();
                break;
            case 2:
                ShowReceived();
                break;
            default:
                throw new Exception("Unsupported sign in status.");
        }
    }

    private void SetRewardInfo(JSONObject rewardJson)
    {
    }

    private string GetRewardName(JSONObject rewardJson)
    {
        var rewardNames = rewardJson.keys.Where(s => !s.Equals("paysign")).ToList();//排除钱包处，存放支付标记字段
        if (rewardNames.Count <= 0)
        {
            throw new Exception("reward info error.");
        }
        return rewardNames[0];
    }

    private Sprite GetRewardIcon(string rewardName)
    {
        switch (rewardName)
        {
            case "coin":
                return spIconCoin;
            case "gold":
                return spIconCoin;
            case "rainbow":
                return spIconFruit;
            case "bomb":
                return spIconFruit;
            default:
                throw new Exception("Unsupported reward type.");
        }
    }

    private void SetOtherInfo(JSONObject itemData)
    {
        if (itemData["show_cycle_count"].i == 1)
        {
            textSaveTimes.text = SAVE_TIMES_FORMAT.Replace("{n}", "" + itemData["cycle_count"].i) ;
            textSaveTimes.gameObject.SetActive(true);
        }
        else
        {
            textSaveTimes.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// The to-run state keeps the button clickable and routes the click to the handler's ToRun.
    /// </summary>
    private void ShowToRun()
    {
        btnReceive.GetComponent<Image>().sprite = spBgBtnToRun;
        btnReceive.GetComponent<Image>().SetNativeSize();
        btnReceive.onClick.AddListener(OnClickedToRun);
        btnReceive.enabled = true;
    }

    private void ShowReceive()
    {
        btnReceive.GetComponent<Image>().sprite = spBgBtnReceive;
        btnReceive.GetComponent<Image>().SetNativeSize();
        btnReceive.onClick.AddListener(OnClickedReceive);
        btnReceive.enabled = true;
    }

    /// <summary>
    /// No listener is added here, and the button is disabled.
    /// </summary>
    private void ShowReceived()
    {
        btnReceive.GetComponent<Image>().sprite = spBgBtnReceived;
        btnReceive.GetComponent<Image>().SetNativeSize();
        btnReceive.enabled = false;
    }

    private void OnClickedToRun()
    {
        _clickHandler?.ToRun(_itemData);

    }

    private void OnClickedReceive()
    {
        // MenuStatus 0 tags a row of the day panel as a day task claim, 1 a level task claim, so the
        // matching list is refetched.
        _itemData.SetField("MenuStatus", transform.parent == TaskUI.GetInstance().dayTaskPanel.listContent.transform ? (int)TaskUI.MenuStatus.DAY_TASK : (int)TaskUI.MenuStatus.LEVEL_TASK);
        _clickHandler?.ToReceive(_itemData);
    }
}
