/// <summary>
/// Ranking row of the "My" panels: a RankingListItem shown without a day status, so praise works
/// as on today's list.
/// </summary>
public class SimpleRankingListItem : RankingListItem
{
    public void Init(JSONObject itemData, IOnClickRankingListItemBtn clickHandler)
    {
        Init(itemData, RankingListUI.DayStatus.TODAY, clickHandler);
    }
}
