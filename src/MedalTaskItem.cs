/*
 * Shows one medal milestone with the icon chosen by its group, a count label, the reward text, and
 * a receive button whose look and behaviour follow the integer "status". Init must run before any
 * click, because the click path uses the stored group, item data and handler. A click first asks
 * the group, by this item's sibling index, whether the previous item was claimed. Only then does
 * it tag the data as a medal-task claim and pass it to the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
public class MedalTaskItem : MonoBehaviour
{
    public enum ItemStatus
    {
        ToRun,
        Receive,
        Received
    }
    public GameObject iconBg;
    public Image icon;
    public Text timesText;
    public Text coinText;
    public Button btnReceive;

    public Sprite coinGrayS;
    public Sprite coinS;
    public Sprite spBgBtnReceiveGray;
    public Sprite spBgBtnReceive;
    JSONObject _itemData;
    IOnClickTaskItemBtn _clickHandler;

    MedalTaskGroupItem medalTaskGroupItem;

    /// <summary>
    /// The group's IsReceivedLast reads this field to gate the next item's claim.
    /// </summary>
    [HideInInspector] public ItemStatus ITEM_STATUS;

    public void Init(JSONObject itemData, IOnClickTaskItemBtn clickHandler,MedalTaskGroupItem _medalTaskGroupItem, Sprite iconS)
    {
        medalTaskGroupItem = _medalTaskGroupItem;
        _itemData = itemData;
        _clickHandler = clickHandler;
        icon.sprite = iconS;
        icon.SetNativeSize();

        timesText.text = _itemData["count"].ToString()+"次";
        SetRewardInfo(_itemData["reward"]);
        // The integer is cast straight to the enum, so 0 means ToRun, 1 means Receive and 2 means
        // Received, in declaration order. Any other value throws.
        switch ((ItemStatus)(int)_itemData["status"].i)
        {
            case ItemStatus.ToRun:
                ITEM_STATUS = ItemStatus.ToRun;
                ShowToRun();
                break;
            case ItemStatus.Receive:
                ITEM_STATUS = ItemStatus.Receive;
                ShowReceive();
                break;
            case ItemStatus.Received:
                ITEM_STATUS = ItemStatus.Received;
                ShowReceived();
                break;
            default:
                throw new Exception("Unsupported sign in status.");
        }
    }

    /// <summary>
    /// Raised offset for the icon background in the unclaimed states. ShowReceived moves it back to
    /// the origin.
    /// </summary>
    Vector3 iconBgLP = new Vector3(0, 47, 0);
    private void SetRewardInfo(JSONObject rewardJson)
    {
        // Shows the reward JSON's text form as it is. For example, a plain number 100 is displayed
        // as 100.
        coinText.text = rewardJson.ToString();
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

    /// <summary>
    /// The button stays visible but gray, and it is not clickable because its Button component is
    /// disabled.
    /// </summary>
    void ShowToRun()
    {
        iconBg.transform.localPosition = iconBgLP;
        timesText.gameObject.SetActive(true);
        
        // The button must have a child named "coinIcon" with an Image. The same lookup is used in
        // all three states.
        this.btnReceive.transform.Find("coinIcon").GetComponent<Image>().sprite = coinGrayS;
        btnReceive.GetComponent<Image>().sprite = spBgBtnReceiveGray;

        btnReceive.gameObject.SetActive(true);
        btnReceive.enabled = false;
    }

    void ShowReceive()
    {
        iconBg.transform.localPosition = iconBgLP;
        timesText.gameObject.SetActive(true);

        this.btnReceive.transform.Find("coinIcon").GetComponent<Image>().sprite = coinS;
        btnReceive.GetComponent<Image>().sprite = spBgBtnReceive;

        // Old listeners are cleared first, since Init runs again on each refresh.
        btnReceive.onClick.RemoveAllListeners();
        btnReceive.onClick.AddListener(OnClickedReceive);
        btnReceive.gameObject.SetActive(true);
        btnReceive.enabled = true;
    }

    /// <summary>
    /// A claimed item hides both the count label and the button.
    /// </summary>
    void ShowReceived()
    {
        iconBg.transform.localPosition = Vector3.zero;
        timesText.gameObject.SetActive(false);
        this.btnReceive.transform.Find("coinIcon").GetComponent<Image>().sprite = coinS;
        btnReceive.gameObject.SetActive(false);
        btnReceive.enabled = false;
    }

    void OnClickedReceive()
    {
        // The sibling index must equal this item's position in the group's array for the order
        // check to look at the right neighbour.
        if (!medalTaskGroupItem.IsReceivedLast(transform.GetSiblingIndex()))
        {
            GameCtrl.GetInstance().OpenToastUI("请先领取上一份奖励", "");
            return;
        }
        Debug.Log("------------OnClickedReceive---_itemData  " + _itemData.ToString());
        // This is the same "MenuStatus" field that TaskDataManager reads to choose which list to
        // refetch.
        _itemData.SetField("MenuStatus", (int)TaskUI.MenuStatus.MEDAL_TASK);
        _clickHandler?.ToReceive(_itemData);
    }
}
