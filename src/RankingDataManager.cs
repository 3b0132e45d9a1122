/*
 * Lazily created singleton that caches four ranking boards, today and yesterday for the time-race
 * list and for the advance list, each picked by a DayStatus and MenuStatus pair. Loading is event
 * driven: the constructor subscribes to REFRESH_RANK_DATA, whose payload carries the two enum
 * values as ints, and the handler requests the matching URL, caches the reply and emits
 * LOAD_RANK_DATA_SUCCESS with it. AddRankingData appends later pages, RefreshUserInfoBarData
 * replaces a board's my_rank, and GetRankingData hands a board back; the first two expect that
 * board to be loaded already. ClearAllRankingData drops all four.
 */
using UnityEngine;

public class RankingDataManager
{
    private static RankingDataManager _instance;

    /// <summary>
    /// Each board is the raw server reply, with a ranks array and, once set, a my_rank field; null
    /// until loaded or after clearing.
    /// </summary>
    private JSONObject _rankingTodayData;
    private JSONObject _rankingYesterdayData;

    private JSONObject _rankingAdvanceTodayData;
    private JSONObject _rankingAdvanceYesterdayData;

    /// <summary>
    /// Subscribes on the first GetInstance call, so refresh events emitted before that call are not
    /// handled.
    /// </summary>
    private RankingDataManager()
    {
        EventBus.GetInstance().AddListener(EventDef.REFRESH_RANK_DATA, OnRefreshRankingData);
    }

    public static RankingDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RankingDataManager();
        }
        return _instance;
    }

    /// <summary>
    /// Appends a page only when it continues the cached list: its first rank must be one past the
    /// last cached rank. E.g. a list ending at rank 20 accepts a page starting at 21; after that
    /// page (21 to 40) is added, sending it again, or a page starting at 61, is dropped.
    /// </summary>
    public void AddRankingData(RankingListUI.DayStatus dayStatus, RankingListUI.MenuStatus menuStatus, JSONObject data)
    {
        switch (dayStatus)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (menuStatus)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        // Reads the last cached entry and the page's first entry, so both ranks
                        // arrays must be non-empty.
                        if (_rankingTodayData["ranks"][_rankingTodayData["ranks"].Count - 1]["rank"].ToInt() + 1 != data["ranks"][0]["rank"].ToInt())
                            break;
                        for (int i = 0; i < data["ranks"].Count; i++)
                        {
                            _rankingTodayData["ranks"].Add(data["ranks"][i]);
                        }
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        if (_rankingAdvanceTodayData["ranks"][_rankingAdvanceTodayData["ranks"].Count - 1]["rank"].ToInt() + 1 != data["ranks"][0]["rank"].ToInt())
                            break;
                        for (int i = 0; i < data["ranks"].Count; i++)
                        {
                            _rankingAdvanceTodayData["ranks"].Add(data["ranks"][i]);
                        }
                        break;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (menuStatus)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        if (_rankingYesterdayData["ranks"][_rankingYesterdayData["ranks"].Count - 1]["rank"].ToInt() + 1 != data["ranks"][0]["rank"].ToInt())
                            break;
                        for (int i = 0; i < data["ranks"].Count; i++)
                        {
                            _rankingYesterdayData["ranks"].Add(data["ranks"][i]);
                        }
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        if (_rankingAdvanceYesterdayData["ranks"][_rankingAdvanceYesterdayData["ranks"].Count - 1]["rank"].ToInt() + 1 != data["ranks"][0]["rank"].ToInt())
                            break;
                        for (int i = 0; i < data["ranks"].Count; i++)
                        {
                            _rankingAdvanceYesterdayData["ranks"].Add(data["ranks"][i]);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Returns the cached object itself, so a caller's changes land in the cache; null when that
    /// board is not loaded or was cleared, or when the pair matches no case.
    /// </summary>
    public JSONObject GetRankingData(RankingListUI.DayStatus dayStatus, RankingListUI.MenuStatus menuStatus)
    {
        switch (dayStatus)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (menuStatus)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        return _rankingTodayData;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        return _rankingAdvanceTodayData;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (menuStatus)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        return _rankingYesterdayData;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        return _rankingAdvanceYesterdayData;
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// After this every GetRankingData returns null until a refresh event reloads a board.
    /// </summary>
    public void ClearAllRankingData()
    {
        _rankingTodayData = null;
        _rankingYesterdayData = null;
        _rankingAdvanceTodayData = null;
        _rankingAdvanceYesterdayData = null;
    }

    /// <summary>
    /// Called when a load fails, so that pair no longer serves an older board.
    /// </summary>
    private void ClearRankingData(RankingListUI.DayStatus ds, RankingListUI.MenuStatus ms)
    {
        switch (ds)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingTodayData = null;
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceTodayData = null;
                        break;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingYesterdayData = null;
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceYesterdayData = null;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Tags the given object with the pair as ints, then stores it as the matching board's my_rank,
    /// replacing any earlier value; that board must already be loaded.
    /// </summary>
    public void RefreshUserInfoBarData(JSONObject res, RankingListUI.DayStatus ds, RankingListUI.MenuStatus ms)
    {
        Debug.Log("--------------------------RefreshUserInfoBarData res " + res);
        res.AddField("DayStatus", (int)ds);
        res.AddField("MenuStatus", (int)ms);
        switch (ds)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingTodayData.SetField("my_rank", res);
                        Debug.Log("--------------------------_rankingTodayData " + _rankingTodayData);
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceTodayData.SetField("my_rank", res);
                        Debug.Log("--------------------------_rankingAdvanceTodayData " + _rankingAdvanceTodayData);
                        break;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingYesterdayData.SetField("my_rank", res);
                        Debug.Log("--------------------------_rankingYesterdayData " + _rankingYesterdayData);
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceYesterdayData.SetField("my_rank", res);
                        Debug.Log("--------------------------_rankingAdvanceYesterdayData " + _rankingAdvanceYesterdayData);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Stamps the reply with the pair so listeners to LOAD_RANK_DATA_SUCCESS can tell which board
    /// arrived, then caches and emits it. A pair that matches no case stores and emits nothing.
    /// </summary>
    private void SetRankingData(JSONObject res,RankingListUI.DayStatus ds, RankingListUI.MenuStatus ms)
    {
        res.AddField("DayStatus", (int)ds);
        res.AddField("MenuStatus", (int)ms);

        switch (ds)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingTodayData = res;
                        EventBus.GetInstance().Emit(EventDef.LOAD_RANK_DATA_SUCCESS, _rankingTodayData);
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceTodayData = res;
                        EventBus.GetInstance().Emit(EventDef.LOAD_RANK_DATA_SUCCESS, _rankingAdvanceTodayData);
                        break;
                    default:
                        break;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        _rankingYesterdayData = res;
                        EventBus.GetInstance().Emit(EventDef.LOAD_RANK_DATA_SUCCESS, _rankingYesterdayData);
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        _rankingAdvanceYesterdayData = res;
                        EventBus.GetInstance().Emit(EventDef.LOAD_RANK_DATA_SUCCESS, _rankingAdvanceYesterdayData);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Maps the pair to its endpoint; a pair that matches no case leaves url at its initial value.
    /// </summary>
    private string GetRankingUrl(RankingListUI.DayStatus ds, RankingListUI.MenuStatus ms)
    {
        string url = "";
        switch (ds)
        {
            case RankingListUI.DayStatus.TODAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        url = "game/race/rank/info";
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        url = "game/improve/rank/info";
                        break;
                    default:
                        break;
                }
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                switch (ms)
                {
                    case RankingListUI.MenuStatus.TIME_GAME_LIST:
                        url = "game/race/rank/yesterday/info";
                        break;
                    case RankingListUI.MenuStatus.ADVANCE_LIST:
                        url = "game/improve/rank/yesterday/info";
                        break;
                    default:
                        break;
                }
                break;
        }
        return url;
    }

    /// <summary>
    /// The payload must be a JSONObject whose integer DayStatus and MenuStatus fields are cast
    /// straight to the enums. On success the reply is cached; on failure that pair's board is
    /// cleared.
    /// </summary>
    private void OnRefreshRankingData(object param)
    {
        JSONObject p = (JSONObject)param;
        RankingListUI.DayStatus ds = (RankingListUI.DayStatus)p["DayStatus"].ToInt();
        RankingListUI.MenuStatus ms = (RankingListUI.MenuStatus)p["MenuStatus"].ToInt();
        RequestUtils.Request(GetRankingUrl(ds, ms), null, (res) =>{
            res.AddField("DayStatus", (int)ds);
            Debug.Log("------------------------res  "+res);
            SetRankingData(res, ds, ms);
            // Fires after SetRankingData, so the panel opens with the board already cached and its
            // success event already sent.
            EventBus.GetInstance().EmitOnce("--open-ranking-panel--", null);
        }, (errorCode, err) => {
            Debug.Log("加载任务数据失败：" + err);
            ClearRankingData(ds, ms);
            // That day's time-race board is dropped only when it is the board that failed.
            if (ms == RankingListUI.MenuStatus.TIME_GAME_LIST)
            {
                switch (ds)
                {
                    case RankingListUI.DayStatus.TODAY:
                        _rankingTodayData = null;
                        break;
                    case RankingListUI.DayStatus.YESTERDAY:
                        _rankingYesterdayData = null;
                        break;
                    default:
                        break;
                }
            }
        });
    }
}
