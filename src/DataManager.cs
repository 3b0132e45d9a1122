/*
 * Keeps the game's shared data in static fields: tab-separated tables parsed by LoadString into
 * all under their file name, server settings from LoadAllGameData, image asset bundles under
 * normalized names, and the per-stage weights used when balls are created. The board is saved by
 * scanning the ball group for moving balls, writing the result to PlayerPrefs under "map" and
 * copying it, with stage, gold and hits, into the shared HeartData object that GetHeartData stamps
 * with an index and server time. Table lookups treat row 0 as a header and column 0 as the key.
 * Clear drops everything so the next GetInstance reloads errorData.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class DataManager {
    /// <summary>
    /// Created lazily by GetInstance; Clear resets it to null.
    /// </summary>
    static DataManager instance = null;

    private static List<JSONObject> levelJoList = new List<JSONObject>();
    private static List<JSONObject> currentLevelJoList = new List<JSONObject>();
    /// <summary>
    /// Read by position only: GetHelpMapDataJo returns the item that AddHelpMapJo added id-th.
    /// </summary>
    private static List<JSONObject> helpMapJoList = new List<JSONObject>();

    private static GameData.Root gameData;
    
    public static Dictionary<string, Texture2D> ballNumTextures = new Dictionary<string, Texture2D>();
    static Dictionary<string, AssetBundle> imageAsset = new Dictionary<string, AssetBundle>();
    /*
     key             value
     selectView      第一重[{选关信息：}]
     ballAssets      列表[[iidd,图片地址,图片名称], []...1-11]
     */
    public static Dictionary<string, List<List<string>>> all = new Dictionary<string, List<List<string>>>();
    public string[] levelNameData;
    /// <summary>
    /// 临时存储JSON   用于发送数据
    /// </summary>
    private static JSONObject heartData = null;
    /// <summary>
    /// Both lists are assigned through TryGetValue on all, so they point at the same row lists
    /// stored there, not at copies.
    /// </summary>
    private static List<List<string>> ballConfigList = null;
    private static List<List<string>> ballLevelWerghtLList = null;
    /// <summary>
    /// Maps a stage key to its weights for normal mode; nMCLWLastKay holds the key of the last
    /// entry parsed, which is used for stages with no entry of their own.
    /// </summary>
    private static Dictionary<int, List<int>> normalModeCreateballLevelWerght = null;
    private static int nMCLWLastKay = 1;
    private static InsterAdConfig insterAdConfig;

    public const int _RainbowBallLevel = Constant.RAINBOWBALL_LEVEL;
    public const int _BombBallLevel = Constant.BOMBBALL_LEVEL;
    public const int _RadiuShinkLevel = 5;//从此关卡起球的半径层级逐关缩小

    public static DataManager GetInstance () {
        if (instance == null) {
            instance = new DataManager ();
        }
        return instance;
    }

    /// <summary>
    /// 清空内存
    /// </summary>
    public static void Clear()
    {
        // Because ballConfigList and ballLevelWerghtLList alias tables in all, clearing them
        // empties those table lists before all itself is cleared.
        if(ballConfigList != null)
        {
            ballConfigList.Clear();
        }
        if(ballLevelWerghtLList != null)
        {
            ballLevelWerghtLList.Clear();
        }
        if (imageAsset != null)
        {
            imageAsset.Clear();
        }
        if (all != null)
        {
            all.Clear();
        }
        if (ballNumTextures != null)
        {
            ballNumTextures.Clear();
        }
        if(normalModeCreateballLevelWerght != null)
        {
            normalModeCreateballLevelWerght = null;
        }
        if (InsterAdConfig != null)
        {
            InsterAdConfig = null;
        }
        // After this the unit and merge-string getters fail until LoadAllGameData runs again, and
        // the next GetInstance loads the errorData table again.
        gameData = null;
        instance = null;
        RankingDataManager.GetInstance().ClearAllRankingData();
        // Forces a garbage collection right after the references above are dropped.
        GC.Collect();
    }
    
    /// <summary>
    /// 当前关卡的ballJoList 用于生成ball 或判断关卡内容
    /// </summary>
    public static List<JSONObject> CurrentLevelJoList
    {
        get { return currentLevelJoList; }
        set { currentLevelJoList = value; }
    }
    public static InsterAdConfig InsterAdConfig
    {
        get { return insterAdConfig; }
        set { insterAdConfig = value; }
    }

    /// <summary>
    /// 发送数据用 后台要求锁死key格式
    /// </summary>
    public static JSONObject HeartData
    {
        // Created on first read so callers never get null; the same object is reused, so fields
        // set by earlier calls stay until they are overwritten.
        get { if (heartData == null) { heartData = new JSONObject(); } return heartData; }
        set { heartData = value; }
    }

    /// <summary>
    /// SaveMap runs first so the stored map and the stage, balls, gold and hits fields are fresh
    /// before index and the h_ts timestamp are added. When isGetIndex is true, index is written as
    /// -1 instead of taking the next heart index. The returned object is the shared HeartData, not
    /// a copy.
    /// </summary>
    public static JSONObject GetHeartData(out bool hasMove, bool isGetIndex = false)
    {
        SaveMap(out hasMove);
        if (isGetIndex)
        {
            HeartData.SetField("index", -1);
        }
        else
        {
            HeartData.SetField("index", SentManager.GetNextHeartIndex());
        }
        HeartData.SetField("h_ts", Constant.GetServerTimeStamp().ToString());
        return HeartData;
    }

    public DataManager()
    {
        // Each new instance reloads the errorData table from Resources, replacing any earlier copy
        // in all.
        LoadString(Resources.Load<TextAsset>("Data/errorData").text, "errorData");
    }

    public static void SetImageAsset(string name,AssetBundle ab)
    {
        // Keys drop every "image/" and every dash, so "image/ball-1" and "ball1" name the same
        // entry; a later bundle under the same key replaces the earlier one.
        name = name.Replace("image/", "").Replace("-", "");
        if (!imageAsset.ContainsKey(name))
        {
            imageAsset.Add(name, ab);
        }
        else
        {
            imageAsset.Remove(name);
            imageAsset.Add(name, ab);
        }
    }

    public static bool GetImageAsset(string name, out AssetBundle ab)
    {
        name = name.Replace("image/", "").Replace("-", "");
        return imageAsset.TryGetValue(name, out ab);
    }


    /// <summary>
    /// 以指定字符串处理，包括读取表格
    /// </summary>
    /// <param name="str"></param>
    /// <param name="fileName"></param>
    public static void LoadString(string str, string fileName) {
        // Rows come from splitting on newline, cells from splitting on tab. Example:
        // "id\tname\r\n1\tx\r\n" gives rows [id,name], [1,x] and a last row holding one empty
        // string; that short row is where the lookups in this class stop, since they break at the
        // first row whose cell count differs from the header.
        List<List<string>> thisData;
        //表格字典中不能包含已存在key
        if (all.TryGetValue(fileName, out thisData)) {
            all.Remove(fileName);
        }
        List<List<string>> listTmp = new List<List<string>>();
        //以换行符为区分txt以行分割
        string[] stringArrayTmp = str.Split('\n');
        for (int i = 0; i < stringArrayTmp.Length; i++) {
            //解决格式不对导致的问题   因表格读取txt文件时，生成的文件以\r标记结尾    txt结尾格式修正    去除\r
            if (stringArrayTmp[i].Length > 0) {
                // The last character of every non-empty line is dropped whatever it is, so lines
                // must end with \r\n for no real data to be lost.
                stringArrayTmp[i] = stringArrayTmp[i].Substring(0, stringArrayTmp[i].Length - 1);
            }
            //分批转换数据格式，并写入list列表
            string[] stringArrayStrTmp = stringArrayTmp[i].Split('\t');
            List<string> stringArrayListStrTmp = new List<string>();
            for (int j = 0; j < stringArrayStrTmp.Length; j++) {
                stringArrayListStrTmp.Add(stringArrayStrTmp[j]);
            }
            listTmp.Add(stringArrayListStrTmp);
        }
        all.Add(fileName, listTmp);
    }

	#region gameData处理

	/// <summary>
	/// Builds a new gameData on each call, so earlier unit and merge_str lists are discarded; ball
	/// force, l_d and the radius bounds are pushed straight into GameMain and Constant rather than
	/// kept here.
	/// </summary>
	public static void LoadAllGameData(JSONObject jo) {
        Debug.Log("------------------------LoadAllGameData  jo " + jo.ToString());
		gameData = new GameData.Root();
		gameData.create_weight = new List<int>();
		gameData.unit = new List<string>();
		gameData.merge_str = new List<string>();

		GameMain.GetInstance ().BallForce = jo ["ball_force"].ToFloat();
        GameMain.GetInstance().BallLD = jo["l_d"].ToFloat();

        Constant.BALL_RADIUS_MAX = jo["ball_radius_max"].ToFloat();
        Constant.BALL_RADIUS_MIN = jo["ball_radius_min"].ToFloat();

        for (int i = 0; i < jo["create_weight"].Count; i++) {
			gameData.create_weight.Add(jo["create_weight"][i].ToInt());
		}

		for (int i = 0; i < jo["unit"].Count; i++) {
			gameData.unit.Add(jo["unit"][i].str);
		}

		for (int i = 0; i < jo["merge_str"].Count; i++) {
			gameData.merge_str.Add (jo["merge_str"][i].str);
		}
	}

	#endregion gameData处理

	#region 地图存储与读取

	/// <summary>
	/// 同步地图数据，下次启动时读取
	/// </summary>
	public static JSONObject LoadMapData()
    {
        // A missing or empty "map" entry, which ClearMapData produces, yields null, so callers
        // must handle that case.
        string clientMapData = PlayerPrefs.GetString("map", "");
        if(clientMapData == "")
        {
            return null;
        }
        return new JSONObject(clientMapData);
    }

    /// <summary>
    /// Maps a ball level to a colour index using its last digit minus one. A last digit of 0 wraps
    /// to 9, and from level 11 up a last digit of 1 gives 10. Examples: 1→0, 7→6, 10→9, 11→10,
    /// 15→4, 21→10.
    /// </summary>
    public static int GetColorLevel(int m_level)
    {
        int level = m_level % 10 - 1;
        if (m_level >= 11 && m_level % 10 == 1)
        {
            level = 10;
        }
        if (level == -1)
        {
            level = 9;
        }
        return level;
    }

    public static void ClearMapData()
    {
        PlayerPrefs.SetString("map", "");
    }

    /// <summary>
    /// 保存地图，下次启动时自动加载筹码及灌蛋币
    /// </summary>
    /// <param name="hasMove">给服务端好评用的，有小球移动则为真</param>
    public static void SaveMap(out bool hasMove)
    {
        JSONObject ballJo = GetBallMapData(out hasMove);
        PlayerPrefs.SetString("map", ballJo.ToString());
        SetHeartData(ballJo);
    }

    /// <summary>
    /// Only balls in MOVE state are stored, each as its level and local position; hasMove becomes
    /// true if any of them has non-zero velocity. Every child of ballGroup must carry a Ball
    /// component. CheckBallHasNum runs once per call, after the scan.
    /// </summary>
    public static JSONObject GetBallMapData(out bool hasMove)
    {
        JSONObject ballMapJo = new JSONObject();
        hasMove = false;
        int ballChildIndex = 0;
		foreach(Transform childTransform in GameMain.GetInstance().desktop.ballGroup) {
			if(childTransform.GetComponent<Ball>().BALL_STATE != Ball.BallState.MOVE) {
				continue;
			}
			JSONObject ballInfoJo = new JSONObject();
			ballInfoJo.AddField("level", childTransform.GetComponent<Ball>().level);
			ballInfoJo.AddField("pos", JSONTemplates.FromVector3(childTransform.transform.localPosition));
			ballMapJo.Add(ballInfoJo);
			if(childTransform.GetComponent<Ball>().rigidBody.velocity.magnitude != 0) {
				hasMove = true;
			}
			ballChildIndex++;
		}
        GameMain.GetInstance().CheckBallHasNum();
        return ballMapJo;
    }

    public static void SetHeartData(JSONObject ballMapJo)
    {
        // Overwrites these keys on the shared object; hits is rebuilt from GameSettlementData.hits
        // each time.
        HeartData.SetField("stage", GameMain.GetInstance().Stage);
        HeartData.SetField("balls", ballMapJo);
        HeartData.SetField("today_pool_gold", GameMain.GetInstance().TodayPoolGold);
        HeartData.SetField("gold", GameMain.GetInstance().CoinNum);
        JSONObject hits = new JSONObject();
        foreach (int i in GameMain.GetInstance().GameSettlementData.hits)
        {
            hits.Add(i);
        }
        HeartData.SetField("hits", hits);
    }
    #endregion 地图存储与读取

    #region 帮助地图

    public static void AddHelpMapJo(JSONObject jo)
    {
        helpMapJoList.Add(jo);
    }

    public static JSONObject GetHelpMapDataJo(int id)
    {
        return helpMapJoList[id];
    }
    
    #endregion 帮助地图
    /// <summary>
    /// Looks up ballConfig with key colorLevel + 1, so colour index 0 matches the row keyed "1",
    /// and returns that row's third column as an int. With no matching key, row 1 is used; with no
    /// ballConfig table, the result is 0.
    /// </summary>
    public static int GetBallIndex(int colorLevel) {
        colorLevel += 1;
        int ballIndex = 1;
        if (!all.TryGetValue("ballConfig", out ballConfigList)) {
            return 0;
        }
        for (int i = 1; i < ballConfigList.Count; i++) {
            if (i > 0 && ballConfigList[i].Count != ballConfigList[0].Count) {
                break;
            }
            string key = ballConfigList[i][0];
            if (colorLevel.ToString().Equals(key)) {
                ballIndex = i;
                break;
            }
        }
        return int.Parse(ballConfigList[ballIndex][2]);
    }

    /// <summary>
    /// 保存创建时小球数量权重
    /// </summary>
    /// <param name="jo"></param>
    public static void SetNormalModeCreateballLevelWerght(JSONObject jo) {
        normalModeCreateballLevelWerght = new Dictionary<int, List<int>>();
        jo = new JSONObject(jo.str);
        for (int i = 0; i < jo.Count; i++) {
            List<int> list = new List<int>();
            for (int j = 1; j < jo[i].Count; j++) {
                list.Add(jo[i][j].ToInt());
            }
            normalModeCreateballLevelWerght.Add(jo[i][0].ToInt(), list);
            if(i == jo.Count - 1) {
                nMCLWLastKay = jo[i][0].ToInt();
            }
        }
    }

    public static int GetCreateballLevelWerght(int stage, int id) {
        // Modes other than normal and time get weight 0.
        switch(Constant.GAME_RUN_MODE_STATE) {
            case Constant.GameRunMode.normal:
                return GetNormalModeCreateballLevelWerght(stage, id);
            case Constant.GameRunMode.time:
                return GetTimeModeCreateballLevelWerght(stage, id);
        }
        return 0;
    }

    /// <summary>
    /// 获取生成球权重
    /// </summary>
    /// <param name="stage">关卡</param>
    /// <param name="id">小球权重ID</param>
    public static int GetNormalModeCreateballLevelWerght(int stage, int id) {
        string stageKeyString = stage.ToString();
        int listIndex = 0;
        if (!all.TryGetValue("leveldata", out ballLevelWerghtLList)) {
            return 0;
        }
        // Stages past the table length, and stages with no row of their own, fall back to the row
        // keyed "n".
        if (stage >= ballLevelWerghtLList.Count) {
            stageKeyString = "n";
        }
        int tempIndex = 0;
        for (int i = 1; i < ballLevelWerghtLList.Count; i++) {
            if (i > 0 && ballLevelWerghtLList[i].Count != ballLevelWerghtLList[0].Count) {
                break;
            }
            string key = ballLevelWerghtLList[i][0];
            if (stageKeyString == key) {
                listIndex = i;
                break;
            }
            if ("n" == key) {
                tempIndex = i;
            }
        }
        if (listIndex == 0) {
            listIndex = tempIndex;
        }
        List<int> nMCLWList;
        if (normalModeCreateballLevelWerght.TryGetValue(stage, out nMCLWList)) {
            if (id >= nMCLWList.Count) {
                return 0;
            }
            return nMCLWList[id];
        }
        else if (normalModeCreateballLevelWerght.Count > 0) {
            int c = normalModeCreateballLevelWerght[nMCLWLastKay].Count;
            if (id >= c) {
                return 0;
            }
            return normalModeCreateballLevelWerght[nMCLWLastKay][id];
        }
        return int.Parse(ballLevelWerghtLList[listIndex][id + 1]);
    }

    private static int[] timeModeCreateballLevelWerght;
    /// <summary>
    /// Expects a JSON array of numbers; position i becomes the time-mode weight for id i.
    /// </summary>
    public static void SetTimeBallLevelWerght(string str) {
        JSONObject jo = new JSONObject(str);
        timeModeCreateballLevelWerght = new int[jo.Count];
        for (int i = 0; i < jo.Count; i++) {
            timeModeCreateballLevelWerght[i] = jo[i].ToInt();
        }
    }
    
    /// <summary>
    /// The result depends only on id and the array set by SetTimeBallLevelWerght, which must have
    /// run and be longer than id; leveldata must still be loaded or 0 is returned.
    /// </summary>
    public static int GetTimeModeCreateballLevelWerght(int stage, int id) {
        stage = stage + 5;
        string stageKeyString = stage.ToString();
        int listIndex = 0;
        if (!all.TryGetValue("leveldata", out ballLevelWerghtLList)) {
            return 0;
        }
        if (stage >= ballLevelWerghtLList.Count) {
            stageKeyString = "n";
        }
        int tempIndex = 0;
        for (int i = 1; i < ballLevelWerghtLList.Count; i++) {
            if (i > 0 && ballLevelWerghtLList[i].Count != ballLevelWerghtLList[0].Count) {
                break;
            }
            string key = ballLevelWerghtLList[i][0];
            if (stageKeyString == key) {
                listIndex = i;
                break;
            }
            if ("n" == key) {
                tempIndex = i;
            }
        }
        if (listIndex == 0) {
            listIndex = tempIndex;
        }
        return timeModeCreateballLevelWerght[id];
    }

    /// <summary>
    /// Valid ids for GetBallNumUnit and GetContinueMergeStr run from 0 to the matching count minus
    /// one.
    /// </summary>
    public static int GetBallNumUnitsCount() {
        return gameData.unit.Count;
    }

    public static string GetBallNumUnit(int id) {
        return gameData.unit[id];
    }

    public static int GetContinueMergeStrCount() {
        return gameData.merge_str.Count;
    }

    public static string GetContinueMergeStr(int id) {
        return gameData.merge_str [id];
    }

    public static bool GetList (string key, out List<List<string>> outlist) {
        // The table name is key followed by the current language code, so each language's table is
        // stored under its own name.
        if (!all.TryGetValue (key + Global.GetLanguage (), out outlist)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the third column of the row whose first cell equals code. If no row matches,
    /// outIndex stays 0 and the header row's third column is returned. Null comes back only when
    /// errorData is not loaded.
    /// </summary>
    public static string GetErrorData(string code)
    {
        int outIndex = 0;
        List<List<string>> list;
        if (!all.TryGetValue("errorData", out list))
        {
            return null;
        }
        for (int i = 1; i < list.Count; i++) {
            if (i > 0 && list[i].Count != list[0].Count) {
                break;
            }
            string key = list[i][0];
            if (code == key) {
                outIndex = i;
                break;
            }
        }
        return list[outIndex][2];
    }
}
