/*
 * Shows one ordinary tier for the higher panel, with its money floored to two decimals. The
 * selected look turns on a background and a foreground, while the normal look shows only the
 * normal foreground. Init stores the tier and handler and starts normal. MaybeSelect chooses the
 * look by id, and while enabled, clicks go to OnClickNormalCashItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalCashItemHigh : MonoBehaviour, ICashItem
{
    public Image imgBgSelcted;
    public Image imgFgSelected;
    public Image imgFgNormal;

    public Text textMoney;

    public Button btnCash;

    private CashItemInfo _cashItemInfo;
    private IOnClickCashItem _clickHandler;
    public void Init(CashItemInfo info, IOnClickCashItem clickHandler)
    {
        _cashItemInfo = info;
        this._clickHandler = clickHandler;
        textMoney.text = Constant.ToFixedFloor(info.money,2) + "元";
        ToNormal();
    }
    public CashItemInfo GetData()
    {
        return _cashItemInfo;
    }
    public void MaybeSelect(int id)
    {
        // The tier is null after OnDisable, so a disabled item keeps its current look.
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
            // The handler is read when the click happens, so a click before Init does nothing.
            _clickHandler?.OnClickNormalCashItem(_cashItemInfo);
        }); 
    }
    private void OnDisable()
    {
        btnCash.onClick.RemoveAllListeners();
        // A re-enabled item needs Init again before clicks reach a handler.
        _clickHandler = null;
        _cashItemInfo = null;
    }
    private void ToSelected()
    {
        imgBgSelcted.gameObject.SetActive(true);
        imgFgSelected.gameObject.SetActive(true);
        imgFgNormal.gameObject.SetActive(false);
    }

    private void ToNormal()
    {
        imgBgSelcted.gameObject.SetActive(false);
        imgFgSelected.gameObject.SetActive(false);
        imgFgNormal.gameObject.SetActive(true);
    }
}
