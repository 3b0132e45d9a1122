/// <summary>
/// A ranking list panel; TaskPanel already holds everything it needs.
/// </summary>
public class RankingPanel : TaskPanel
{
}
