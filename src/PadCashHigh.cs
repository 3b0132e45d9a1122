/*
 * Drives the higher-tier withdrawal pad. It waits for an UPDATE_CASH_PAD event carrying the
 * server's cash JSON, then fills two tile lists: clock-in tiles from pay.ordered and normal tiles
 * from pay.opened. It keeps one selected CashItemInfo that callers read through
 * GetSelectedCashItemInfo. Tiles are collected from the pad's children on each enable, and each
 * tile gets this pad as its click target, so taps come back through OnClickClockInCashItem or
 * OnClickNormalCashItem. Each click path clears the other list's selection, and every state change
 * ends in ReLayout, which rebuilds layouts inside-out and then emits RELAYOUT_CASH_SV.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PadCashHigh : MonoBehaviour, IOnClickCashItem
{
    public Text textTitleList1;
    public Text textTitleList2;
    public Text textNormalCashDesc;
    public Button btnCashRecord;
    public GameObject objClockInCashList;
    public GameObject objNormalCashList;
    public GameObject objNormalCashExtPad;

    /// <summary>
    /// Last payload from UPDATE_CASH_PAD. The normal-tile click reads the balance and placeholder
    /// values from it, and it is set back to null on disable.
    /// </summary>
    private JSONObject _cashData;
    /// <summary>
    /// The tile picked last. It is null until the first payload arrives and again after disable.
    /// </summary>
    private CashItemInfo _selectedCashInfo;
    private List<ClockInCashItem> _listClockInCashItem = new List<ClockInCashItem>();
    private List<NormalCashItemHigh> _listNormalCashItem = new List<NormalCashItemHigh>();

    public CashItemInfo GetSelectedCashItemInfo()
    {
        return _selectedCashInfo;
    }

    private void OnEnable()
    {
        // Item lists are rebuilt on every enable and cleared on disable, so repeated enables never
        // duplicate entries. Tiles hidden by an earlier refresh are included.
        _listClockInCashItem.AddRange(objClockInCashList.GetComponentsInChildren<ClockInCashItem>(true));
        _listNormalCashItem.AddRange(objNormalCashList.GetComponentsInChildren<NormalCashItemHigh>(true));
        
        // Subscribed here and removed in OnDisable, so a hidden pad does not react to cash
        // updates.
        EventBus.GetInstance().AddListener(EventDef.UPDATE_CASH_PAD, OnUpdateCashPad);
        btnCashRecord.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenWithdrawalsRecordUI(null);
        });
        // Lays out the pad at once, even before any data arrives, so listeners of RELAYOUT_CASH_SV
        // see the empty pad's size.
        ReLayout();
    }

    private void OnDisable()
    {
        _listClockInCashItem.Clear();
        _listNormalCashItem.Clear();
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_CASH_PAD, OnUpdateCashPad);
        btnCashRecord.onClick.RemoveAllListeners();
        _cashData = null;
        _selectedCashInfo = null;
    }

    private void OnUpdateCashPad(object obj)
    {
        Debug.Log("OnUpdateCashPad");
        _cashData = (JSONObject)obj;
        // Both titles and both lists come from the pay object; the my object is only read later,
        // on normal-tile clicks.
        textTitleList1.text = _cashData["pay"]["ordered_title"].str;
        textTitleList2.text = _cashData["pay"]["opened_title"].str;
        
        RenderClockInCashList(_cashData["pay"]["ordered"]);
        RenderNormalCashList(_cashData["pay"]["opened"]);
        // 默认选中第一个打卡提现Item
        _listClockInCashItem[0].MaybeSelect(_listClockInCashItem[0].GetData().id);
        // The first clock-in tile becomes the default selection. The extra normal-item pad is
        // hidden because no normal tile is chosen.
        _selectedCashInfo = _listClockInCashItem[0].GetComponent<ClockInCashItem>().GetData();
        objNormalCashExtPad.gameObject.SetActive(false);
        ReLayout();
    }

    /// <summary>
    /// Maps entries of pay.ordered onto the existing clock-in tiles by index and creates none. With
    /// 5 tiles and 3 entries, tiles 0 to 2 are filled and tiles 3 and 4 are hidden; entries beyond
    /// the tile count are dropped.
    /// </summary>
    private void RenderClockInCashList(JSONObject data)
    {
        for (int i = 0; i < _listClockInCashItem.Count; i++)
        {
            if (i >= data.Count)
            {
                _listClockInCashItem[i].gameObject.SetActive(false);
            }
            else
            {
                _listClockInCashItem[i].gameObject.SetActive(true);
                CashItemInfo item = new CashItemInfo();
                item.id = (int)data[i]["id"].i;
                item.cashMode = data[i]["mode"].str;
                item.money = data[i]["amount"].f;
                item.clockIndays = (int)data[i]["pay_sign"].i;
                item.weigh = (int)data[i]["weigh"].i;
                // A literal backslash-n and a <br> both end up as a real newline, so "a\\nb<br>c"
                // becomes a, b and c on three lines.
                item.cashDesc = data[i]["desc"].str.Replace("\\n", "<br>").Replace("<br>", "\n");
                
                _listClockInCashItem[i].GetComponent<ClockInCashItem>().Init(item, this);
            }
        }
    }

    /// <summary>
    /// Same index mapping as the clock-in list, applied to pay.opened. Here each tile is filled
    /// before it is shown.
    /// </summary>
    private void RenderNormalCashList(JSONObject data)
    {
        for (int i = 0; i < _listNormalCashItem.Count; i++)
        {
            if (i >= data.Count)
            {
                _listNormalCashItem[i].gameObject.SetActive(false);
            }
            else
            {
                CashItemInfo item = new CashItemInfo();
                item.id = (int)data[i]["id"].i;
                item.cashMode = data[i]["mode"].str;
                item.money = data[i]["amount"].f;
                item.clockIndays = (int)data[i]["pay_sign"].i;
                item.weigh = (int)data[i]["weigh"].i;
                item.cashDesc = data[i]["desc"].str.Replace("\\n", "<br>").Replace("<br>", "\n");
                _listNormalCashItem[i].Init(item, this);
                _listNormalCashItem[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every clock-in tile receives the chosen id and every normal tile is unselected. The
    /// description pad is hidden because it only serves normal tiles.
    /// </summary>
    public void OnClickClockInCashItem(CashItemInfo info)
    {
        Debug.Log("OnClickClockInCashItem, info: " + info.ToString());
        _selectedCashInfo = info;
        
        // 取消其他item 的选中状态，执行选中自己
        _listClockInCashItem.ForEach(item =>
        {
            item.MaybeSelect(info.id);
        });
        _listNormalCashItem.ForEach(item => { item.UnSelect(); });
        
        objNormalCashExtPad.gameObject.SetActive(false);
        ReLayout();
    }

    public void OnClickNormalCashItem(CashItemInfo info)
    {
        Debug.Log("OnClickNormalCashItem, info: " + info.ToString());
        // The balance check uses my.amount. With 0.3 available and a 0.5 tile, a toast shows the
        // pay.cash_not_enough text and the previous selection stays as it was.
        if (_cashData["my"]["amount"].f < info.money)
        {
            GameCtrl.GetInstance().OpenToastUI(_cashData["pay"]["cash_not_enough"].str);
            return;
        }
        _selectedCashInfo = info;

        // 取消其他item 的选中状态，执行选中自己
        _listClockInCashItem.ForEach(item => { item.UnSelect(); });
        _listNormalCashItem.ForEach(item => { item.MaybeSelect(info.id); });

        // The tile description may contain REPLEASEME_STAGE and REPLEASEME_AD. These are swapped
        // for the player's my.stage and my.ad_count strings before the extra pad is shown.
        string desc = info.cashDesc.Replace("REPLEASEME_STAGE", _cashData["my"]["stage"].str);
        desc = desc.Replace("REPLEASEME_AD", _cashData["my"]["ad_count"].str);
        textNormalCashDesc.text = desc;
        objNormalCashExtPad.gameObject.SetActive(true);
        ReLayout();
    }

    /// <summary>
    /// Rebuilds from the inside out: the two lists, then the description text and its pad, then
    /// this pad's own root. That way each ContentSizeFitter measures children that already have
    /// their final size. The final event tells listeners the pad's height may have changed.
    /// </summary>
    private void ReLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(objClockInCashList.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(objNormalCashList.GetComponent<RectTransform>());

        LayoutRebuilder.ForceRebuildLayoutImmediate(textNormalCashDesc.rectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(objNormalCashExtPad.GetComponent<RectTransform>());
        objNormalCashExtPad.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        objNormalCashExtPad.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.gameObject.GetComponent<RectTransform>());
        transform.gameObject.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        transform.gameObject.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        EventBus.GetInstance().Emit(EventDef.RELAYOUT_CASH_SV);
    }
}
