/*
 * Shows one ordinary tier for the lower panel, with its money and coin cost. Selection swaps the
 * foregrounds and the money colour. Init stores the tier and handler and starts normal.
 * MaybeSelect chooses the look by id. Clicks go through OnClickBtn, which can also be called
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalCashItemLow : MonoBehaviour
{
    public Image imgFgSelected;
    public Image imgFgNormal;

    public Text textMoney;
    public Text textCoin;

    public Button btnCash;

    public Color colorSelectedMoney;
    public Color colorNormalMoney;

    private CashItemInfo _cashItemInfo;
    private IOnClickCashItem _clickHandler;
    public void Init(CashItemInfo info, IOnClickCashItem clickHandler)
    {
        _cashItemInfo = info;
        _clickHandler = clickHandler;
        // The money is not rounded; a tier of 1.5 shows 1.5元, and a coin cost of 300 shows -300.
        textMoney.text = info.money + "元";
        textCoin.text = "-" + info.coin;
        ToNormal();
    }
    public CashItemInfo GetData()
    {
        return _cashItemInfo;
    }
    public void MaybeSelect(int id)
    {
        if (_cashItemInfo == null)
        {
            return;
        }
        if (_cashItemInfo.id == id)
        {
            ToSelected();
        }
        else
        {
            ToNormal();
        }
    }
    public void UnSelect()
    {
        ToNormal();
    }

    public void OnClickBtn() {
        // This does nothing before Init or after OnDisable has cleared the handler.
        _clickHandler?.OnClickNormalCashItem(_cashItemInfo);
    }
    private void OnEnable()
    {
        btnCash.onClick.AddListener(() => {
            OnClickBtn();
        });
    }
    private void OnDisable()
    {
        btnCash.onClick.RemoveAllListeners();
        // After disabling, MaybeSelect and clicks ignore the item until Init runs again.
        _clickHandler = null;
        _cashItemInfo = null;
    }
    private void ToSelected()
    {
        textMoney.color = colorSelectedMoney;
        imgFgSelected.gameObject.SetActive(true);
        imgFgNormal.gameObject.SetActive(false);
    }

    private void ToNormal()
    {
        textMoney.color = colorNormalMoney;
        imgFgSelected.gameObject.SetActive(false);
        imgFgNormal.gameObject.SetActive(true);
    }
}
