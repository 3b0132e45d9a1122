using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Checks once a second whether the server clock, in local time, has reached the next midnight and
/// then refreshes the daily pool.
/// </summary>
public class PoolGoldManager : MonoBehaviour
{
    private static PoolGoldManager instance;
    public static PoolGoldManager GetInstance()
    {
        return instance;
    }

    private DateTime targetDT = DateTime.MaxValue;

    void Start()
    {
        // Needs InitTime to run first; until then targetDT is DateTime.MaxValue and is never reached.
        InvokeRepeating("CheckTime", -1, 1f);
    }

    public void Init()
    {
        instance = this;
    }

    public void InitTime(DateTime unDT)
    {
        // The target is the start of the day after unDT.
        targetDT = new DateTime(unDT.Year, unDT.Month, unDT.Day, 0, 0, 0);
        targetDT = targetDT.AddDays(1);
    }

    /// <summary>
    /// 如果 游戏显示时间到了明天
    /// 就加载一次
    /// </summary>
    private void CheckTime()
    {
        if (Constant.GAME_RUN_MODE_STATE != Constant.GameRunMode.normal)
        {
            return;
        }

        long unixTime = Constant.GetServerTimeStamp();
        DateTime dt = Constant.TimeStampToDateTime(unixTime.ToString(), DateTimeKind.Utc);

        // A check that misses the exact second still fires, and targetDT moves on to the next
        // midnight so each later day is refreshed once.
        if ( dt >= targetDT )
        {
            InitTime(dt);
            PoolGoldToYesterDay();
        }
    }

    private void PoolGoldToYesterDay()
    {
        Debug.Log("-------------游戏数据更新  " );
        GameCtrl.GetInstance().OpenToastUI("游戏数据更新", "");
        // During a running or paused game a heartbeat is sent first and the refresh happens in its
        // callback.
        if (GameMain.GetInstance().GAME_STATE == GameMain.GameState.START
            ||
            GameMain.GetInstance().GAME_STATE == GameMain.GameState.PAUSE)
        {
            SentManager.SendHeart(()=> {
                RefreshPoolGold();
            }, true);
        }
        else
        {
            RefreshPoolGold();
        }
    }

    internal static void RefreshPoolGold()
    {
        // With isApprove set, the whole game reloads instead of fetching the pool figures.
        if (GameMain.GetInstance().isApprove)
        {
            GameMain.ReloadGame();
        }
        else
        {
            GameCtrl.GetInstance().OpenPoolGoldUI(false, (res) =>
            {
                GameCtrl.GetInstance().OpenToastUI("更新成功", "");
                Debug.Log("------------11 TodayPoolGold " + GameMain.GetInstance().TodayPoolGold);
                GameMain.GetInstance().DayMaxPoolGold = res["pool_gold_max"].ToInt();
                GameMain.GetInstance().YesterdayPoolGold = res["pool_gold"].ToInt();
                GameMain.GetInstance().TodayPoolGold = res["today_pool_gold"].ToInt();
                Debug.Log("------------22 TodayPoolGold " + GameMain.GetInstance().TodayPoolGold);
                GameMain.GetInstance().GameSettlementData.hits.Clear();

            });
        }
    }
}
