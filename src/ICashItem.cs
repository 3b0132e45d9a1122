/// <summary>
/// A selectable payout tile.
/// </summary>
public interface ICashItem
{
}
