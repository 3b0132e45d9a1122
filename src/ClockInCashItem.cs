/*
 * Shows one clock-in tier with three exclusive backgrounds (disabled, selected, normal), and the
 * money is coloured to match. Init stores the tier and click handler and picks the disabled or
 * normal look. A pad then calls MaybeSelect with the chosen id. While enabled, clicks go to the
 * handler's OnClickClockInCashItem. OnDisable drops both stored references, so a re-enabled item
 * needs Init again.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClockInCashItem : MonoBehaviour,ICashItem
{
    public Image imgBgDisabled;
    public Image imgBgSelected;
    public Image imgBgNormal;

    public Text textMoney;
    public Text textTitle;

    public Button btnCash;

    public Color colorDisabledMoney;
    public Color colorSelectedMoney;
    public Color colorNormalMoney;

    private CashItemInfo _cashItemInfo;
    private IOnClickCashItem _clickHandler;

    public void Init(CashItemInfo info, IOnClickCashItem clickHandler)
    {
        _cashItemInfo = info;
        this._clickHandler = clickHandler;
        // Example: a tier with clockIndays 7 and money 2.345 shows 连续打卡7天 and 2.34元.
        textTitle.text = "连续打卡" + info.clockIndays + "天";
        textMoney.text = Constant.ToFixedFloor(info.money,2) + "元";

        // Only Init reads disabled; MaybeSelect and UnSelect choose between the selected and
        // normal looks alone.
        if (info.disabled)
        {
            ToDisbale();
        }
        else
        {
            ToNormal();
        }
    }

    public CashItemInfo GetData()
    {
        return _cashItemInfo;
    }

    public void MaybeSelect(int id)
    {
        // The tier is null before Init and after OnDisable; in that case the current look stays as
        // it is.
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

    private void OnEnable()
    {
        btnCash.onClick.AddListener(() => {
            // The handler and tier are read when the click happens, not when the listener is
            // added. A click before Init therefore does nothing.
            _clickHandler?.OnClickClockInCashItem(_cashItemInfo);
        });    
    }
    void OnDisable()
    {
        btnCash.onClick.RemoveAllListeners();

        // After this, MaybeSelect ignores the item until Init runs again.
        _cashItemInfo = null;
        _clickHandler = null;
    }

    private void ToSelected()
    {
        textMoney.color = colorSelectedMoney;
        imgBgDisabled.gameObject.SetActive(false);
        imgBgSelected.gameObject.SetActive(true);
        imgBgNormal.gameObject.SetActive(false);
    }

    private void ToNormal()
    {
        textMoney.color = colorNormalMoney;
        imgBgDisabled.gameObject.SetActive(false);
        imgBgSelected.gameObject.SetActive(false);
        imgBgNormal.gameObject.SetActive(true);
    }
    private void ToDisbale()
    {
        textMoney.color = colorDisabledMoney;
        imgBgDisabled.gameObject.SetActive(true);
        imgBgSelected.gameObject.SetActive(false);
        imgBgNormal.gameObject.SetActive(false);
    }
}
