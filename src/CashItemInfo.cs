/// <summary>
/// Describes one withdrawal tier. The id is posted to pay/start, money is checked against the
/// balance, and coin and clockIndays are shown by the item views.
/// </summary>
public class CashItemInfo
{
    public static readonly string MODE_OPEN = "open";
    public static readonly string MODE_ORDER = "order";
    public static readonly string MODE_ORDEROPEN = "order_open";

    public int id;
    public string cashMode;
    public float money;
    public int coin;
    public int clockIndays;
    public int weigh;
    public string cashDesc;
    public bool disabled;
}
