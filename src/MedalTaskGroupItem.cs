/*
 * Fills a medal-task group from a JSON object: the title shows the group title with its current
 * count, then each child item gets its entry from the "items" array and a sprite chosen from the
 * group's "medal" string and the entry's "level". The child items call back through IsReceivedLast
 * so that rewards can only be claimed in order. Any unknown medal string throws.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class MedalTaskGroupItem : MonoBehaviour
{
    public enum MedalStatus
    {
        MERGE2_MEDAL,
        MERGE3_MEDAL,
        MERGE4_MEDAL,
        RISE_TASK,
        TIMER_TASK
    }
    public Text titleText;
    public MedalTaskItem[] medalTaskItemArray;
    public Sprite[] merge2MedalSA;
    public Sprite[] merge3MedalSA;
    public Sprite[] merge4MedalSA;
    public Sprite[] riseMedalSA;
    public Sprite[] timerMedalSA;
    private JSONObject _itemData;
    private IOnClickTaskItemBtn _clickHandler;
    private MedalStatus MEDAL_STATUS;
    public void Init(JSONObject itemData, IOnClickTaskItemBtn clickHandler)
    {
        _itemData = itemData;
        _clickHandler = clickHandler;
        titleText.text = _itemData["title"].str + "(当前" + _itemData["count"].ToInt() + "次)";
        // The loop runs over the Inspector array, not over the JSON count, so the data must supply
        // at least as many "items" entries as there are item views.
        for (int i = 0; i < medalTaskItemArray.Length; i++)
        {
            // Each item receives the group's "medal" value, so the item's JSON carries it when the
            // item passes that JSON on to the click handler.
            _itemData["items"][i].SetField("medal", _itemData["medal"]);
            medalTaskItemArray[i].Init(_itemData["items"][i], clickHandler, this, GetMedalSprite(
             StrToMedalStatus(_itemData["medal"].str),
             _itemData["items"][i]["level"].ToInt()
              ));
        }
    }

    /// <summary>
    /// Maps the server's medal string to the enum. Any string other than the five listed throws.
    /// </summary>
    private MedalStatus StrToMedalStatus(string str)
    {
        switch (str)
        {

            case "merge2":
                return MedalStatus.MERGE2_MEDAL;
            case "merge3":
                return MedalStatus.MERGE3_MEDAL;
            case "merge4":
                return MedalStatus.MERGE4_MEDAL;
            case "improvement":
                return MedalStatus.RISE_TASK;
            case "time_race":
                return MedalStatus.TIMER_TASK;
            default:
                throw new Exception("Unsupported sign in status.");
        }
    }
    public Sprite GetMedalSprite(MedalStatus medalStatus, int level)
    {
        // Levels count down into the arrays: level 4 picks element 0 and level 1 picks element 3.
        // A level above 4 gives a negative index, so each sprite array must cover every level the
        // server sends.
        int index = 4 - level;
        switch (medalStatus)
        {
            case MedalStatus.MERGE2_MEDAL:
                return merge2MedalSA[index];
            case MedalStatus.MERGE3_MEDAL:
                return merge3MedalSA[index];
            case MedalStatus.MERGE4_MEDAL:
                return merge4MedalSA[index];
            case MedalStatus.RISE_TASK:
                return riseMedalSA[index];
            case MedalStatus.TIMER_TASK:
                return timerMedalSA[index];
            default:
                throw new Exception("Unsupported sign in status.");

        }
    }

    /// <summary>
    /// Index 0 has no predecessor, so it always passes. Any other index checks the item one place
    /// earlier, which means the array order must match the items' sibling order.
    /// </summary>
    public bool IsReceivedLast(int index)
    {
        if (index == 0)
        {
            return true;
        }
        return medalTaskItemArray[index - 1].ITEM_STATUS == MedalTaskItem.ItemStatus.Received;
    }
}
