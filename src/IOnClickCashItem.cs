/// <summary>
/// Receives clicks on normal and clock-in cash items, each with the clicked item's CashItemInfo.
/// </summary>
public interface IOnClickCashItem
{
    void OnClickNormalCashItem(CashItemInfo info);
    void OnClickClockInCashItem(CashItemInfo info);
}
