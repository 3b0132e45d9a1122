/*
 * Pages gold history into a scroll list. Enabling loads the current page, and a drag that ends at
 * the bottom loads the next one. Each response adds one GoldRecordItem per entry, and an empty
 * first page replaces the list with the no-record text. Disabling removes listeners, destroys rows
 * and resets the page to 1. The static instance set in Start is how GoldRecordPanelScrollView
 * reaches OnScrollViewEndDrag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GoldRecordUI : MonoBehaviour
{
    private int uiPage = 1;

    public Button btnClose;
    public GameObject textNoRecord;
    public GameObject objRecordListSV;
    public GameObject objRecordList;
    public GameObject prefabRecordItem;
    public ScrollRect scrollRect;

    private static GoldRecordUI instance;
    public static GoldRecordUI GetInstance() {
        return instance;
    }
    void Start() {
        // GetInstance returns null until this Start has run.
        instance = this;
    }

    /// <summary>
    /// This holds the last normalised scroll position, where y is 1 at the top and 0 at the bottom.
    /// </summary>
    private Vector2 svvcV2;
    private void OnScrollViewValueChanged(Vector2 v2) {
        svvcV2 = v2;
    }
    public void OnScrollViewEndDrag(string panelName) {
        // A positive y means the list is not fully scrolled down. Elastic overscroll past the
        // bottom gives a negative y, which loads.
        if (svvcV2.y > 0) {
            return;
        }

        // The page number grows even if that page comes back empty; a failed page is rolled back.
        LoadGoldRecord(++uiPage);
    }

    void OnEnable(){
        objRecordListSV.gameObject.SetActive(true);
        textNoRecord.gameObject.SetActive(false);

        scrollRect.onValueChanged.AddListener(OnScrollViewValueChanged);

        btnClose.onClick.AddListener(()=> {
            GameCtrl.GetInstance().CloseGoldRecordUI();
        });

        LoadGoldRecord(uiPage);
    }
    void OnDisable(){
        scrollRect.onValueChanged.RemoveAllListeners();

        btnClose.onClick.RemoveAllListeners();

        ClearList();

        // Resetting the page makes the next open start again from page 1.
        uiPage = 1;
    }

    private void LoadGoldRecord(int page) {
        Debug.Log("LoadGoldRecord, page: " + page);
        JSONObject param = new JSONObject();
        param.AddField("page", page);

        // On failure the error toast takes the loading toast's place.
        GameObject objToast = GameCtrl.GetInstance().OpenToastUI("加载中...");

        RequestUtils.Request("game/gold/history", param, 
            (JSONObject res) => {
            // Rows are added before the loading toast is destroyed.
            RenderGoldRecordItems(res, page);
            GameObject.Destroy(objToast);
        }, (int errCode, string err) => {
            Debug.Log("加载金币记录失败：" + err);
            GameCtrl.GetInstance().OpenToastUI("加载金币记录失败：" + err);
            // The next drag asks for this page again.
            uiPage = page - 1;
        });
    }

    private void RenderGoldRecordItems(JSONObject data,int page) {
        Debug.Log("RenderGoldRecordItems, page: " + page);
        //渲染列表
        if (data != null && !data.IsNull && data.Count > 0)
        {
            // The response is treated as an array, and each element initialises one row.
            for (int i = 0; i < data.Count; i++) {
                GameObject go = Instantiate(prefabRecordItem, objRecordList.transform);
                go.GetComponent<GoldRecordItem>().Init(data[i]);
            }
        }

        //无数据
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

    void ClearList(){
        // Destroy is deferred until the end of the frame, so childCount stays fixed during the
        // loop and every child is reached.
        for(int i = 0; i < objRecordList.transform.childCount; i++)
        {
            Destroy(objRecordList.transform.GetChild(i).gameObject);
        }
    }
}
