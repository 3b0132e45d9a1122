/*
 * Enabling the panel requests page 1 of INVITE_RECORD and shows a loading toast while it waits.
 * Each entry becomes a copy of the record prefab that shows its nickname. The ScrollRect's
 * position is stored as it changes, and the next page is requested from OnScrollViewEndDrag.
 * Disabling the panel drops the listeners, empties the list and resets the page to 1, so each
 * opening starts over.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged list of the players who joined with the invite link. The next page loads when a drag
/// ends at the bottom.
/// </summary>
public class InviteRecordUI : MonoBehaviour
{
    private static InviteRecordUI instance;

    public Button btnClose;
    public GameObject textNoRecord;
    public GameObject objRecordListSV;
    public GameObject objRecordList;
    public GameObject prefabRecordItem;
    public ScrollRect scrollRect;

    /// <summary>
    /// The page starts at 1, and OnDisable resets it to 1.
    /// </summary>
    private int uiPage = 1;
    /// <summary>
    /// This holds the ScrollRect's normalized position, where y = 0 is the bottom.
    /// </summary>
    private Vector2 svvcV2;

    public static InviteRecordUI GetInstance()
    {
        return instance;
    }

    void Start()
    {
        // The instance is set in Start, so GetInstance returns null until the panel has been
        // active for one frame.
        instance = this;
    }

    private void OnScrollViewValueChanged(Vector2 v2)
    {
        svvcV2 = v2;
    }

    public void OnScrollViewEndDrag(string panelName)
    {
        // Any y above 0 means the list is not at its bottom, so no page loads. Only y ≤ 0, at the
        // bottom or pulled past it, moves on.
        if (svvcV2.y > 0)
        {
            return;
        }
        // The page advances before the request and is not rolled back if that page fails or comes
        // back empty.
        LoadInviteRecord(++ uiPage);
    }

    private void OnEnable()
    {
        objRecordListSV.gameObject.SetActive(true);
        textNoRecord.gameObject.SetActive(false);
        // These listeners are added on every enable and removed in OnDisable, so they never stack.
        scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);
        btnClose.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseInviteRecordUI();
        });

        LoadInviteRecord(uiPage);
    }

    private void OnDisable()
    {
        scrollRect.onValueChanged.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        ClearList();
        uiPage = 1;
    }

    private void LoadInviteRecord(int page)
    {
        JSONObject history = new JSONObject();
        history.AddField("page", page);

        GameObject toastUI = GameCtrl.GetInstance().OpenToastUI("加载中...");
        RequestUtils.Request(Constant.INVITE_RECORD, history, (res) =>
        {
            RenderInviteRecordItems(res, page);
            Destroy(toastUI);
        }, (errCode, err) =>
        {
            GameCtrl.GetInstance().OpenToastUI("加载邀请记录失败：" + err);
        });
    }

    private void RenderInviteRecordItems(JSONObject data, int page)
    {
        if (data != null && !data.IsNull && data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                GameObject item = Instantiate(prefabRecordItem, objRecordList.transform);
                item.transform.Find("textNickname").GetComponent<Text>().text = data[i]["nickname"].str;
            }
        }

        // Only an empty first page switches to the no-record text. An empty later page leaves the
        // list as it is.
        if (page == 1)
        {
            if (data == null || data.IsNull || data.Count <= 0)
            {
                objRecordListSV.gameObject.SetActive(false);
                textNoRecord.gameObject.SetActive(true);
            }
        }
    }

    private void ClearList()
    {
        for (int i = 0; i < objRecordList.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // the loop and every child is visited.
            Destroy(objRecordList.transform.GetChild(i).gameObject);
        }
    }
}
