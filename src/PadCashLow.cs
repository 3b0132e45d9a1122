/*
 * Drives the simpler withdrawal pad, which has a single list of tiles filled from the list array
 * of an UPDATE_CASH_PAD payload. Tiles are collected on enable and get this pad as their click
 * target. They report taps back to OnClickNormalCashItem, which records the choice, writes a
 * requirement line comparing the tile's amount with the balance, and relays out. Two buttons open
 * the withdrawal and gold records, both placed on the withdraw UI's transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PadCashLow : MonoBehaviour, IOnClickCashItem
{
    public Text textTitleList1;
    public Text textCashDesc;
    public Button btnCashRecord;
    public Button btnGoldRecord;
    public GameObject objNormalCashList;
    
    private JSONObject _cashData;
    private CashItemInfo _selectedCashInfo;
    /// <summary>
    /// Refilled from the children on every enable, inactive tiles included, and emptied on disable.
    /// </summary>
    private readonly List<NormalCashItemLow> _listCashItem = new List<NormalCashItemLow>();
    
    public CashItemInfo GetSelectedCashItemInfo()
    {
        return _selectedCashInfo;
    }
    
    private void OnEnable()
    {
        _listCashItem.AddRange(objNormalCashList.GetComponentsInChildren<NormalCashItemLow>(true));
        EventBus.GetInstance().AddListener(EventDef.UPDATE_CASH_PAD, OnUpdateCashPad);
        btnCashRecord.onClick.AddListener((() =>
        {
            GameCtrl.GetInstance().OpenWithdrawalsRecordUI(GameCtrl.GetInstance().withdrawUI.transform);
        }));
        btnGoldRecord.onClick.AddListener((() =>
        {
            GameCtrl.GetInstance().OpenGoldRecordUI(GameCtrl.GetInstance().withdrawUI.transform);
        }));
        ReLayout();
    }
    
    private void OnDisable()
    {
        _listCashItem.Clear();
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_CASH_PAD, OnUpdateCashPad);
        btnCashRecord.onClick.RemoveAllListeners();
        btnGoldRecord.onClick.RemoveAllListeners();
        _cashData = null;
        _selectedCashInfo = null;
    }

    private void OnUpdateCashPad(object obj)
    {
        _cashData = (JSONObject)obj;
        textTitleList1.text = "微信提现";
        RenderNormalCashList(_cashData["list"]);
        // 默认选中第一个提现Item
        _listCashItem[0].MaybeSelect(_listCashItem[0].GetData().id);
        // Besides marking the first tile as selected, its own click handler is also run, as if the
        // tile had been tapped.
        _listCashItem[0].OnClickBtn();
        _selectedCashInfo = _listCashItem[0].GetData();
        ReLayout();
    }

    /// <summary>
    /// Entry i fills tile i, and tiles without an entry are hidden. Entries here carry only id,
    /// amount, gold and desc.
    /// </summary>
    private void RenderNormalCashList(JSONObject data)
    {
        for (int i = 0; i < _listCashItem.Count; i++)
        {
            if (i >= data.Count)
            {
                _listCashItem[i].gameObject.SetActive(false);
            }
            else
            {
                CashItemInfo item = new CashItemInfo();
                JSONObject d = data[i];
                item.id = (int)d["id"].i;
                item.money = d["amount"].f;
                item.coin = (int)d["gold"].i;
                item.cashDesc = d["desc"].str.Replace("\\n", "<br>").Replace("<br>", "\n");
                _listCashItem[i].Init(item, this);
                _listCashItem[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// This pad has no clock-in list, so the clock-in callback does nothing.
    /// </summary>
    public void OnClickClockInCashItem(CashItemInfo info)
    {
    }

    public void OnClickNormalCashItem(CashItemInfo info)
    {
        // {n} takes the tile amount, and {rmb} takes the payload's top-level amount passed through
        // Constant.ToFixedFloor with two places. Unlike the higher pad, no balance check blocks
        // the selection.
        textCashDesc.text = "提现要求：\n          <color=#f04242>需要{n}元，当前已有{rmb}元</color>"
            .Replace("{n}", info.money.ToString())
            .Replace("{rmb}", Constant.ToFixedFloor(_cashData["amount"].f, 2));
        _selectedCashInfo = info;

        _listCashItem.ForEach(item => { item.MaybeSelect(info.id); });
        ReLayout();
    }
    
    /// <summary>
    /// Only the list and this pad's root are rebuilt, inner one first, before RELAYOUT_CASH_SV is
    /// emitted.
    /// </summary>
    private void ReLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(objNormalCashList.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.gameObject.GetComponent<RectTransform>());
        transform.gameObject.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        transform.gameObject.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        EventBus.GetInstance().Emit(EventDef.RELAYOUT_CASH_SV);
    }
}
