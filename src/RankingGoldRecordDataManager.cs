/*
 * Keeps one shared cache of ranking-history responses for each tab, created on first use. SetData
 * stores a first-page response for a tab, and AddData appends the items of later pages into that
 * stored object. For that reason SetData must run before AddData for the same tab; otherwise
 * AddData indexes a null field. GetData returns the stored object, or null when nothing is cached,
 * and ClearAllData drops both caches.
 */
using UnityEngine;

public class RankingGoldRecordDataManager
{
    private static RankingGoldRecordDataManager _instance;

    /// <summary>
    /// Holds the whole response for the first page, with later pages' items appended into its
    /// "items" array; null means nothing is cached.
    /// </summary>
    JSONObject _timeGameListData = null;
    JSONObject _advanceListData = null;

    private RankingGoldRecordDataManager()
    {

    }

    /// <summary>
    /// Creates the instance on the first call; every later call returns that same object.
    /// </summary>
    public static RankingGoldRecordDataManager GetInstance()
    {
        if(_instance == null)
        {
            _instance = new RankingGoldRecordDataManager();
        }

        return _instance;
    }

    /// <summary>
    /// Copies each entry of data["items"] into the cached "items" array one at a time. Any status
    /// other than the two tabs is ignored.
    /// </summary>
    public void AddData(JSONObject data ,RankingGoldRecordUI.MenuStatus menuStatus)
    {
        Debug.Log("-----------data  " + data.ToString());

        switch (menuStatus)
        {
            case RankingGoldRecordUI.MenuStatus.TIME_GAME_LIST:

                for (int i = 0; i < data["items"].Count; i++)
                {
                    _timeGameListData["items"].Add(data["items"][i]);
                }

                break;

            case RankingGoldRecordUI.MenuStatus.ADVANCE_LIST:

                for (int i = 0; i < data["items"].Count; i++)
                {
                    _advanceListData["items"].Add(data["items"][i]);
                }

                break;

            default:
                break;
        }    
    }

    public JSONObject GetData(RankingGoldRecordUI.MenuStatus menuStatus)
    {
        switch (menuStatus)
        {
            case RankingGoldRecordUI.MenuStatus.TIME_GAME_LIST:
                return _timeGameListData;

            case RankingGoldRecordUI.MenuStatus.ADVANCE_LIST:
                return _advanceListData;

            default:
                break;
        }
        
        return null;
    }

    public void ClearAllData()
    {
        _timeGameListData = null;
        _advanceListData = null;
    }

    /// <summary>
    /// Resets the cache of one tab and leaves the other tab's cache as it is.
    /// </summary>
    private void ClearData(RankingGoldRecordUI.MenuStatus ms)
    {
        switch (ms)
        {
            case RankingGoldRecordUI.MenuStatus.TIME_GAME_LIST:
                _timeGameListData = null;
                break;

            case RankingGoldRecordUI.MenuStatus.ADVANCE_LIST:
                _advanceListData = null;
                break;

            default:
                break;
        }
    }

    public void SetData(JSONObject res, RankingGoldRecordUI.MenuStatus ms)
    {
        // Adds the tab's enum value to the caller's object before storing it, so the stored
        // reference and the caller's object are the same tagged instance. For example,
        // ADVANCE_LIST stores 1.
        res.AddField("MenuStatus", (int)ms);

        switch (ms)
        {
            case RankingGoldRecordUI.MenuStatus.TIME_GAME_LIST:
                _timeGameListData = res;
                break;

            case RankingGoldRecordUI.MenuStatus.ADVANCE_LIST:
                _advanceListData = res;
                break;

            default:
                break;
        }
    }
}
