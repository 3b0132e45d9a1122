/*
 * Puts a coin bar into a UI background panel and keeps its coin count current. On the first enable
 * it clones GameMain's coinBar under this object's first child. Every enable then wires the
 * withdraw button to open the withdraw panel, subscribes to REFRESH_COIN_NUM and emits the current
 * coin count, so the bar is filled right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCoinBarInUIBG : MonoBehaviour
{
    private CoinBar coinBar;
    /// <summary>
    /// Returns null until the first OnEnable creates the bar.
    /// </summary>
    public CoinBar GetCoinBar()
    {
        return coinBar;
    }

    void OnEnable()
    {
        if (this.coinBar == null)
        {

            // With instantiateInWorldSpace true, the clone keeps the prefab's world placement
            // instead of treating it as an offset under the parent.
            this.coinBar = Instantiate(GameMain.GetInstance().coinBar, transform.GetChild(0), true).GetComponent<CoinBar>();
        }
        // The withdraw handler and event listener are added on every enable; old ones are removed
        // first, since on an approved build OnDisable removes nothing.
        this.coinBar.withdrawBtn.onClick.RemoveAllListeners();
        this.coinBar.withdrawBtn.onClick.AddListener(OnClickWithdrawBtn);
        EventBus.GetInstance().RemoveListener(EventDef.REFRESH_COIN_NUM, RefreshCoinNum);
        EventBus.GetInstance().AddListener(EventDef.REFRESH_COIN_NUM, RefreshCoinNum);
        EventBus.GetInstance().Emit(EventDef.REFRESH_COIN_NUM, GameMain.GetInstance().CoinNum);
        Debug.Log("---------------ShowCoinBarInUIBG  OnEnable   over ");
    }
    private void OnDisable()
    {
        // On an approved build the handler and listener stay attached while disabled, so coin
        // refreshes still reach the bar.
        if (GameMain.GetInstance().isApprove) return;
        this.coinBar.withdrawBtn.onClick.RemoveAllListeners();
        EventBus.GetInstance().RemoveListener(EventDef.REFRESH_COIN_NUM, RefreshCoinNum);
    }

    void OnClickWithdrawBtn()
    {
        // Passes this transform to the withdraw panel.
        GameCtrl.GetInstance().OpenWithdrawUI(transform);
    }

    private void RefreshCoinNum(object o)
    {
        // Skips the update while the bar or its text is missing.
        if (this.coinBar != null && this.coinBar.coinText != null)
        {
            this.coinBar.coinText.text = o.ToString();
        }
    }
}
