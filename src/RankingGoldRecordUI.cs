/*
 * Shows two tabs of ranking history, each filled page by page. A tab click records the tab in
 * MENU_STATUS, restyles the tabs, and starts LoadGoldRecord at page 1. LoadGoldRecord renders the
 * cached first-page object if there is one; otherwise it requests page after page, rendering and
 * caching each non-empty page and carrying a running row count forward. The chain ends at an empty
 * page or at an empty or failed response, and RenderEnd then trims rows left from earlier and may
 * show the no-record text. Row objects persist across openings, and OnDisable clears the cache so
 * that each opening fetches again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RankingGoldRecordUI : MonoBehaviour
{
    public enum MenuStatus
    {
        TIME_GAME_LIST,
        ADVANCE_LIST
    }

    public GameObject timeGamePanel;
    public GameObject advanceListPanel;

    public Button timeGameBtn;
    public Button advanceListBtn;

    public Button closeBtn;
    public Sprite[] labelBtn1SA;

    public Text scoreText;

    public Text textNoRecord;

    public GameObject objTimeRecordListSV;
    public GameObject objTimeRecordList;
    public GameObject objAdvanceRecordListSV;
    public GameObject objAdvanceRecordList;
    public GameObject prefabRecordItem;

    /// <summary>
    /// Starting row offsets passed to each tab's page-1 load; OnEnable resets them to zero.
    /// </summary>
    private int _timeItemCount;
    private int _advanceItemCount;

    /// <summary>
    /// The tab currently shown. RenderEnd checks it so that a chain finishing for a tab the user
    /// has left does not trim that tab's list or change the no-record text.
    /// </summary>
    MenuStatus MENU_STATUS;

    GameObject toastUI;

    // Use this for initialization
    void Start()
    {
        timeGameBtn.onClick.AddListener(OnClickTimeGameBtn);
        advanceListBtn.onClick.AddListener(OnClickAdvanceListBtn);       

        closeBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseRankingGoldRecordUI();
        });
    }

    /// <summary>
    /// Turns both scroll views back on because RenderEnd may have hidden one in an earlier opening,
    /// then opens the time tab by default.
    /// </summary>
    void OnEnable()
    {
        timeGamePanel.gameObject.SetActive(true);
        advanceListPanel.gameObject.SetActive(false);       
        objTimeRecordListSV.gameObject.SetActive(true);
        objAdvanceRecordListSV.gameObject.SetActive(true);
        textNoRecord.gameObject.SetActive(false);
        _timeItemCount = 0;
        _advanceItemCount = 0;

        OnClickTimeGameBtn();
        
        GameMain.GetInstance().RefreshCoinUI();
    }

    /// <summary>
    /// Dropping the cache here makes the next opening request fresh pages instead of showing stale
    /// data.
    /// </summary>
    private void OnDisable()
    {
        RankingGoldRecordDataManager.GetInstance().ClearAllData();
    }

    //loadList
    void LoadGoldRecord(int page, MenuStatus _menuStatus, GameObject objList, int _itemCount)
    {
        JSONObject data = RankingGoldRecordDataManager.GetInstance().GetData(_menuStatus);
        // The cached object already holds every page appended so far, so it is rendered in one
        // pass and no request chain starts.
        if(page == 1 && data != null)
        {
            RenderGoldRecordItems(data, page, _menuStatus, objList, _itemCount);
            return;
        }
        
        Debug.Log("LoadGoldRecord, page: " + page);

        string url = "";
        switch (_menuStatus)
        {
            case MenuStatus.TIME_GAME_LIST:
                url = "game/race/rank/history";
                break;
            case MenuStatus.ADVANCE_LIST:
                url = "game/improve/rank/history";
                break;
            default:
                break;
        }

        // The loading toast is opened only for the first page; later pages reuse it, and it is
        // destroyed when an empty page or an empty response ends the chain or a request fails.
        if(page == 1)
        {
            toastUI = GameCtrl.GetInstance().OpenToastUI("加载中...", "");
        }
        
        var param = new JSONObject();
        {
            param.AddField("page", page);
        }

        // The callbacks capture page, tab, list and offset, and the recursive call carries them
        // forward. For example, a first page of 10 items leads to a request for page 2 with offset
        // 10, so its rows are written from child 10 onward.
        RequestUtils.Request(url, param, (JSONObject res) =>
        {
            if (res != null && !res.IsNull && res["items"] != null)
            {
                //render
                RenderGoldRecordItems(res, page, _menuStatus, objList, _itemCount);

                //check
                if (res["items"].Count > 0)
                {
                    // The first page replaces the tab's cache, and each later page appends to it.
                    if(page == 1)
                    {
                        RankingGoldRecordDataManager.GetInstance().SetData(res, _menuStatus);
                    }
                    else
                    {
                        RankingGoldRecordDataManager.GetInstance().AddData(res, _menuStatus);
                    }
                    
                    //next page
                    LoadGoldRecord(page + 1, _menuStatus, objList, _itemCount + res["items"].Count);
                }                
                else
                {
                    Destroy(toastUI);                    
                }
            }
            else
            {
                // A null response or one without items still goes through RenderGoldRecordItems,
                // which passes it to RenderEnd with the rows loaded so far.
                RenderGoldRecordItems(null, page, _menuStatus, objList, _itemCount);
                Destroy(toastUI);
            }

        },(int errCode, string err) =>
        {
            // A failed request ends the chain the same way, keeping the rows already rendered.
            RenderGoldRecordItems(null, page, _menuStatus, objList, _itemCount);
            Destroy(toastUI);
        });
    }

    /// <summary>
    /// Writes a page's items into child rows starting at the offset and creates only the rows that
    /// are missing. For example, with offset 10, 5 items and 12 existing children, listCount is 15,
    /// so 3 prefabs are created and children 10 to 14 are initialised.
    /// </summary>
    void RenderGoldRecordItems(JSONObject items, int page, MenuStatus _menuStatus, GameObject objList, int _itemCount)
    {
        Debug.Log("RenderGoldRecordItems, page: " + page);

        Debug.Log("RenderGoldRecordItems, objList: " + objList.name);

        Debug.Log("-----------------RenderGoldRecordItems data   " + items);
        // Empty data, or an empty page, goes to RenderEnd to trim rows left from an earlier opening
        // and possibly show the no-record text.
        if (items == null || items.IsNull || items["items"].Count == 0)
        {
            RenderEnd(_menuStatus, _itemCount, objList);
            return;
        }

        textNoRecord.gameObject.SetActive(false);

        items = items["items"];        

        int listCount = items.Count + _itemCount;
        int childCount = objList.transform.childCount;
        if (listCount > childCount)
        {
            var _count = listCount - childCount;
            for (int i = 0; i < _count; i++)
            {
                GameObject.Instantiate(prefabRecordItem, objList.transform);
            }
        }

        Debug.Log("------------------item count " + items.Count);        

        for (int i = 0; i < items.Count; i++)
        {
            objList.transform.GetChild(_itemCount + i).GetComponent<RankingGoldRecordItem>().Init(items[i]);
        }
        
        _itemCount += items.Count;

        // Forces the content to resize now so the scroll area covers the rows just added.
        objList.GetComponent<ContentSizeFitter>().SetLayoutVertical();       
    }

    /// <summary>
    /// Returns at once if the user has switched to another tab since the load began.
    /// </summary>
    void RenderEnd(MenuStatus _menuStatus, int _itemCount, GameObject objList)
    {
        if (MENU_STATUS != _menuStatus) return;
        
        var tran = objList.transform;
        while (tran.childCount > _itemCount)
        {
            // DestroyImmediate is needed because childCount must drop inside the loop. With a
            // deferred Destroy the count would not change until the end of the frame, so the loop
            // would never finish.
            DestroyImmediate(tran.GetChild(tran.childCount - 1).gameObject);
        }

        // With no rows at all, the tab's scroll view is hidden and only the no-record text is
        // shown.
        if (_itemCount == 0)
        {
            switch (_menuStatus)
            {
                case MenuStatus.TIME_GAME_LIST:
                    objTimeRecordListSV.gameObject.SetActive(false);
                    break;
                case MenuStatus.ADVANCE_LIST:
                    objAdvanceRecordListSV.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
            textNoRecord.gameObject.SetActive(true);
        }
    }

    private void  OnClickTimeGameBtn()
    {
        MENU_STATUS = MenuStatus.TIME_GAME_LIST;
        ShowPanel();

        LoadGoldRecord(1, MenuStatus.TIME_GAME_LIST, objTimeRecordList, _timeItemCount);    
    }

    private void OnClickAdvanceListBtn()
    {
        MENU_STATUS = MenuStatus.ADVANCE_LIST;
        ShowPanel();

        LoadGoldRecord(1, MenuStatus.ADVANCE_LIST, objAdvanceRecordList, _advanceItemCount);
    }

    /// <summary>
    /// Entry 1 of labelBtn1SA is the selected-tab sprite and entry 0 the unselected one, so the
    /// array needs at least two entries. Each button needs a child named "bg".
    /// </summary>
    private void ShowPanel()
    {
        switch (MENU_STATUS)
        {
            case MenuStatus.TIME_GAME_LIST:
                scoreText.text = "得分";
                timeGamePanel.gameObject.SetActive(true);
                advanceListPanel.gameObject.SetActive(false);
                timeGameBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];
                advanceListBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                timeGameBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");
                advanceListBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                break;
            case MenuStatus.ADVANCE_LIST:
                scoreText.text = "过关数";
                timeGamePanel.gameObject.SetActive(false);
                advanceListPanel.gameObject.SetActive(true);
                timeGameBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[0];
                advanceListBtn.transform.Find("bg").GetComponent<Image>().sprite = labelBtn1SA[1];
                timeGameBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("82d8fc");
                advanceListBtn.GetComponentInChildren<Text>().color = Constant.HexToColor("3c78e7");
                break;
            default:
                break;
        }
    }

}
