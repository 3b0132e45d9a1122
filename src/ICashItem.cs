/// <summary>
/// A selectable payout tile.
/// </summary>
public interface ICashItem
{
    void Init(CashItemInfo info, IOnClickCashItem clickHandler);
    CashItemInfo GetData();
    void MaybeSelect(int id);
    void UnSelect();
}
