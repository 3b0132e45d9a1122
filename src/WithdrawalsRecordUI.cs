/*
 * Shows the paged withdrawal history. Each enable requests the current page from pay/history,
 * which is 1 after a disable, and instantiates one record item per entry. Ending a drag at the
 * bottom of the scroll view asks for the next page. The instance registers itself as a static
 * singleton in Start for the scroll view's drag handler, and disabling clears the list and resets
 * paging.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawalsRecordUI : MonoBehaviour
{
    private static WithdrawalsRecordUI instance;
    
    public Button btnClose;
    public GameObject textNoRecord;
    public GameObject objRecordListSV;
    public GameObject objRecordList;
    public GameObject prefabRecordItem;
    public ScrollRect scrollRect;
    
    private int uiPage = 1;
    /// <summary>
    /// Latest normalized scroll position; a y of 0 means the view sits at its bottom.
    /// </summary>
    private Vector2 svvcV2;

    public static WithdrawalsRecordUI GetInstance()
    {
        return instance;
    }
    
    void Start()
    {
        instance = this;
    }

    private void OnScrollViewValueChanged(Vector2 v2)
    {
        svvcV2 = v2;
    }

    public void OnScrollViewEndDrag(string panelName)
    {
        // Any position above the bottom ignores the drag, so only a drag ending at the bottom
        // loads more.
        if (svvcV2.y > 0)
        {
            return;
        }
        // The page advances even if the page returns empty; a failed page is rolled back.
        LoadCashRecord(++ uiPage);
    }

    private void OnEnable()
    {
        objRecordListSV.gameObject.SetActive(true);
        textNoRecord.gameObject.SetActive(false);
        scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);
        btnClose.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseWithdrawalsRecordUI();
        });
        
        LoadCashRecord(uiPage);
    }

    private void OnDisable()
    {
        scrollRect.onValueChanged.RemoveAllListeners();        
        btnClose.onClick.RemoveAllListeners();
        ClearList();
        uiPage = 1;
    }
    
    private void LoadCashRecord(int page)
    {
        Debug.Log("LoadCashRecord, page: " + page);
        JSONObject history = new JSONObject();
        history.AddField("page", page);

        // One loading toast is shown per request and destroyed once the result is rendered.
        GameObject toastUI = GameCtrl.GetInstance().OpenToastUI("加载中...");
        RequestUtils.Request("pay/history", history, (res) =>
        {
            RenderCashRecordItems(res, page);
            Destroy(toastUI);
        }, (errCode, err) =>
        {
            Debug.Log("加载提现记录失败：" + err);
            // The error toast takes the loading toast's place; the next drag asks for this page
            // again.
            GameCtrl.GetInstance().OpenToastUI("加载提现记录失败：" + err);
            uiPage = page - 1;
        });
    }

    private void RenderCashRecordItems(JSONObject data, int page)
    {
        Debug.Log("RenderCashRecordItems, page: " + page);
        if (data != null && !data.IsNull && data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                GameObject item = Instantiate(prefabRecordItem, objRecordList.transform);
                item.GetComponent<CashRecordItem>().Init(data[i]);
            }
        }

        // Only an empty first page switches to the no-record text; an empty later page just adds
        // nothing.
        if (page == 1)
        {
            if (data == null || data.IsNull || data.Count <= 0)
            {
                objRecordListSV.gameObject.SetActive(false);
                textNoRecord.gameObject.SetActive(true);
            }
        }
        objRecordList.GetComponent<ContentSizeFitter>().SetLayoutVertical();
    }

    private void ClearList()
    {
        // Destroy takes effect at frame end, so childCount stays the same during the loop and
        // every child is reached.
        for (int i = 0; i < objRecordList.transform.childCount; i++)
        {
            Destroy(objRecordList.transform.GetChild(i).gameObject);
        }
    }
}
