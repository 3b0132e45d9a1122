/*
 * Drives one merge ball. Init sets its level and picks bomb, rainbow or numbered setup, then sizes
 * the icon, text and colliders from a radius that grows with level and shrinks with stage, and
 * creates a shadow that Update keeps under the ball. ChengeState switches physics and shadow for
 * each state. Touching an equal-level ball or a rainbow ball asks GameMain to merge, and a bomb
 * ball is flagged once and gets its effect. When a moving ball comes to rest and no other ball
 * moves, Update runs the ball-count, fail or time-over checks, and a rainbow ball fades and
 * destroys itself.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Ball : MonoBehaviour
{
    public enum BallState
    {
        DEF, MOVE, MERGE, READY, STATIC ,STOP, DESTROY
    }
    public enum BallType
    {
        PROP, NORMAL,
    }

    public Transform hightLight;               // 高光

    /// <summary>
    /// Prefab that Init instantiates once into the desktop shadow group; the instance is kept in
    /// shadow.
    /// </summary>
    public Transform shadowPrf;
    public Transform shadow;

    public Image icon;                      //Sprite(2D object) 的圖像
    /// <summary>
    /// Counts hits only while this ball is GameMain's fireBall; ClearSettlementData resets it.
    /// </summary>
    private int pinNum = 0;
    public int PinNum
    {
        get { return pinNum; }
        set { pinNum = value; }
    }
    private int orderMergeNum = 0;
    public int OrderMergeNum
    {
        get { return orderMergeNum; }
        set 
        { 
            orderMergeNum = value;
            // Every assignment, larger or smaller, is also copied to the settlement data's
            // BestOrderMergeNum.
            GameMain.GetInstance().GameSettlementData.BestOrderMergeNum = orderMergeNum;
        }
    }

    public TextMeshProUGUI numText;            // 算式文本


    public Rigidbody2D rigidBody;           // 物理剛體
    public CircleCollider2D magnetCC2d;     // 磁鐵吸附圓
    [HideInInspector]
    public bool isGold = false;

    public int level = 1;                  // 算式等級

    /// <summary>
    /// The shadow sits at the ball's local position plus this offset; see RefreshShadow.
    /// </summary>
    private Vector3 shadowOffset = new Vector3(-6f, -13f, 0);
    [HideInInspector]
    public Vector3 lastV = Vector3.zero;
 
    private Quaternion initQua = new Quaternion(-0.1f, -0.7f, 0.7f, 0.1f);
    private Vector3 initTUp = new Vector3(0, 0, -1);

    private string[] outlienColors = new string[] {
        "151A22", "bd2542", "c538b9", "d3580e", "1689da",
        "d08e0e", "483cea", "df6e12", "118914", "a635d5"
    };

    public Sprite bombBallS;
    public Sprite rainbowBallS;
    public Ball.BallType BALL_TYPE = BallType.NORMAL;

    private bool isBlast = false;
    public bool IsBlast
    {
        get { return isBlast; }
        set { isBlast = value; }
    }
    private float animaJumpTime = 0.5f;

    private float radius = 0;
    private Vector3 initSphereLScale;

    public BallState BALL_STATE;
    public BallState GetBallState()
    {
        return BALL_STATE;
    }
    private bool inRainbowDestroy = false;
    /// <summary>
    /// Writes the backing fields directly, so BestOrderMergeNum in the settlement data is left as
    /// it was.
    /// </summary>
    public void ClearSettlementData()
    {
        pinNum = 0;
        orderMergeNum = 0;
    }
    public void Init(int m_level)
    {

        // The shadow is created only on the first Init; later calls on the same ball reuse it.
        if (shadow == null)
        {
            shadow = Instantiate(shadowPrf, this.transform.localPosition + shadowOffset, Quaternion.identity, GameMain.GetInstance().desktop.shadowGroup);
        }
        switch (Constant.GameModeState)
        {
            case Constant.GameMode.twod:
                this.icon.gameObject.SetActive(true);
                this.numText.gameObject.SetActive(true);
                break;
            case Constant.GameMode.threed:
                // Only 3D mode turns the highlight off here; in 2D its active state is left
                // unchanged.
                this.hightLight.gameObject.SetActive(false);
                this.icon.gameObject.SetActive(false);
                this.numText.gameObject.SetActive(false);
                break;
        }
        this.level = m_level;
        // 特殊球
        switch (level)
        {
            // Both special levels use the fixed size of radius level 6 and their own sprite; any
            // other level is set up as a numbered ball.
            case DataManager._RainbowBallLevel:
                InitRainbowBall();
                break;
            case DataManager._BombBallLevel:
                InitBombBall();
                break;
            default:
                InitBall();
                break;
        }
        
        // 球的類別
        if (this.level < 0)
        {
            // Negative levels count as props, and ShowShadow never shows a shadow for a prop.
            this.BALL_TYPE = BallType.PROP;
        }
        else
        {
            this.BALL_TYPE = BallType.NORMAL;
        }

        // Drag and, when one is set, the shared physics material come from GameMain, so every ball
        // gets the same values.
        rigidBody.drag = GameMain.GetInstance().BallLD;
        if ( GameMain.GetInstance().Bpm2d != null)
        {
            rigidBody.sharedMaterial = GameMain.GetInstance().Bpm2d;
        }

        // Raises GameMain's Maxlevel record when this level exceeds it; a lower level never lowers
        // it.
        if ( m_level > GameMain.GetInstance().Maxlevel)
        {
            GameMain.GetInstance().Maxlevel = level;
        }

    }

    public void ShowShadow()
    {
        // Prop balls keep their shadow hidden; HideShadow has no such check.
        if (BALL_TYPE == BallType.NORMAL)
        {
            shadow.gameObject.SetActive(true);
        }
    }
    public void HideShadow()
    {
        shadow.gameObject.SetActive(false); 
    }
    // 初始化 炸彈球
    private void InitBombBall()
    {
        // 圖像
        icon.sprite = bombBallS;
        icon.SetNativeSize();

        // 吸附球大小
        radius = GetBallRadius(6);
        // SetNativeSize gives the sprite's own aspect. The width is then set to the diameter and
        // the height is scaled by that aspect. For example, a 200x240 sprite at radius 50 becomes
        // 100x120.
        Vector2 iconSize = ((RectTransform)icon.transform).sizeDelta;
        ((RectTransform)icon.transform).sizeDelta = new Vector2(radius * 2f, radius * 2f * iconSize.y / iconSize.x);


        numText.gameObject.SetActive(false);
        hightLight.gameObject.SetActive(false);
        transform.GetComponent<CircleCollider2D>().radius = radius;
        // The magnet circle is 1.5 times the body collider radius.
        magnetCC2d.radius = radius * 1.5f;
        transform.localScale = Vector3.one;
        HideShadow();

    }
    private void InitRainbowBall()
    {
        // 圖像
        icon.sprite = rainbowBallS;
        icon.SetNativeSize();

        // 吸附球大小
        radius = GetBallRadius(6);
        // Same sizing as the bomb ball; only the sprite differs.
        Vector2 iconSize = ((RectTransform)icon.transform).sizeDelta;
        ((RectTransform)icon.transform).sizeDelta = new Vector2(radius * 2f, radius * 2f * iconSize.y / iconSize.x);


        numText.gameObject.SetActive(false);
        hightLight.gameObject.SetActive(false);
        transform.GetComponent<CircleCollider2D>().radius = radius;
        magnetCC2d.radius = radius * 1.5f;
        transform.localScale = Vector3.one;
        HideShadow(); 
    }
    // 初始化 普通球
    private void InitBall()
    {

        // From stage _RadiuShinkLevel on, the size level drops by one more for each stage. At that
        // stage itself it drops by 1, and two stages later it drops by 3, so a level-5 ball is
        // drawn at radius level 2.
        int curRadiusLevel = level;
        if (GameMain.GetInstance().Stage >= DataManager._RadiuShinkLevel)
        {
            curRadiusLevel = level - (GameMain.GetInstance().Stage - DataManager._RadiuShinkLevel + 1);
        }

        // A negative size level is only logged; GetBallRadius clamps it to the minimum radius.
        if(curRadiusLevel < 0)
        {
            Debug.LogError("level < 0  level " + level);
            Debug.LogError("radiusLevel " + curRadiusLevel);
        }

        // 吸附球大小
        radius = GetBallRadius(curRadiusLevel);

        // 圖像
        int colorLevel = DataManager.GetColorLevel(level);
        // The colour index is derived from the level and picks the matching sprite, highlight and
        // text material from GameCtrl's arrays.
        int ballIndex = DataManager.GetBallIndex(colorLevel);
        icon.sprite = GameCtrl.GetInstance().ballColorS[ballIndex];


        hightLight.GetComponent<Image>().sprite = GameCtrl.GetInstance().hightLightsS[ballIndex];

        // 文本內容
        string str = Constant.LevelInfoToKMGPow(level, false);
        // The formatted text may hold two lines split on a newline; the deferred block below sizes
        // each one separately.
        string[] lines = str.Split('\n');
        numText.text = str ;
        numText.fontMaterial = GameCtrl.GetInstance().numBallShadowMaterials[ballIndex];
        numText.GetComponent<RectTransform>().sizeDelta = new Vector2(radius * 1.55f, radius * 1.55f);
        // The text stays hidden until the deferred styling has run.
        numText.gameObject.SetActive(false);

        // 延遲修改字體
        LeanTween.delayedCall(0, () =>
        {
            // The ball may be destroyed before the call runs, so the text is checked first.
            if (numText != null)
            {
                Vector4 mar = numText.margin;
                string front = "";
                string back = "";
                // Layout depends on the first line's length. Up to 2 characters gives sizes 140/60
                // and no top margin. Exactly 3 gives the same sizes with top margin 15. 4 or more
                // gives 120/80, line spacing -28 and margin 15. A single line keeps normal spacing
                // and its plain text.
                if (lines.Length >= 2 && lines[0].Length <= 2)
                {
                    front = "140%";
                    back = "60%";
                    numText.lineSpacingAdjustment = -30;
                    numText.lineSpacing = 0;
                    mar.y = 0;
                    numText.margin = mar;
                }
                else if(lines.Length >= 2 && lines[0].Length == 3 )
                {
                    front = "140%";
                    back = "60%";
                    numText.lineSpacingAdjustment = -30;
                    numText.lineSpacing = 0;
                    mar.y = 15;
                    numText.margin = mar;
                }
                else if (lines.Length >= 2 && lines[0].Length >= 4)
                {
                    front = "120%";
                    back = "80%";

                    numText.lineSpacingAdjustment = -30;
                    numText.lineSpacing = -28;
                    mar.y = 15;
                    numText.margin = mar;
                }
                else
                {
                    front = "140%";
                    back = "60%";
                    numText.lineSpacingAdjustment = 0;
                    numText.lineSpacing = 0;
                    mar.y = 0;
                    numText.margin = mar;
                }
                // Only two-line text is rewrapped in size tags, and the result holds just the
                // first two lines.
                if(lines.Length >= 2)
                {
                    numText.text = "<size="+front+">" + lines[0] + "</size>\n<size=" + back + ">" + lines[1] + "</size>";
                }
                
                // Shown only in 2D mode, matching the mode switch in Init.
                numText.gameObject.SetActive(Constant.GameModeState == Constant.GameMode.twod);
            }
        });



        // Icon and highlight fill the diameter; the shadow below is 6 units wider.
        icon.GetComponent<RectTransform>().sizeDelta = new Vector2(radius * 2, radius * 2);
        hightLight.GetComponent<RectTransform>().sizeDelta = new Vector2(radius * 2, radius * 2);

        // 吸附圓大小
        transform.GetComponent<CircleCollider2D>().radius = radius;
        // 磁鐵吸附圓大小
        magnetCC2d.radius = radius * 1.5f;

        // 全部Ｘ１

        transform.localScale = Vector3.one;

        // Shadow scale is reset here, then follows the ball's scale every frame through
        // RefreshShadow.
        shadow.localScale = Vector3.one;
        shadow.GetComponent<RectTransform>().sizeDelta = new Vector2(radius * 2 + 6, radius * 2 + 6);




    }

    /// <summary>
    /// Linear from BALL_RADIUS_MIN at level 1 to BALL_RADIUS_MAX at level 10; Mathf.Lerp clamps,
    /// so levels below 1 give MIN and above 10 give MAX.
    /// </summary>
    public static float GetBallRadius(int radiusLevel)
    {

        // For example, radius level 4 gives t = 3/9, one third of the way from MIN to MAX.
        return Mathf.Lerp(Constant.BALL_RADIUS_MIN, Constant.BALL_RADIUS_MAX, (radiusLevel-1) / (9.0f) );
    }

    /// <summary>
    /// Records the state and applies its side effects; DEF, STOP and DESTROY only record it.
    /// Destroy sets DESTROY itself without calling this.
    /// </summary>
    public void ChengeState(BallState bs)
    {
        if (gameObject == null)
        {
            return;
        }
        BALL_STATE = bs;
        switch (bs)
        {
            case BallState.MERGE:
                HideShadow();
                break;
            case BallState.MOVE:
                // BallAndWall is the layer the launcher's aim ray tests, so a moving ball starts
                // to stop the aim line.
                gameObject.layer = LayerMask.NameToLayer("BallAndWall");
                rigidBody.bodyType = RigidbodyType2D.Dynamic;// 設置剛體可活動
                transform.GetComponent<CircleCollider2D>().enabled = true;
                ShowShadow();
                break;
            case BallState.STATIC:
                // A static ball neither moves nor collides, since its collider is disabled too.
                rigidBody.bodyType = RigidbodyType2D.Static;// 設置剛體不活動
                transform.GetComponent<CircleCollider2D>().enabled = false;
                break;
            case BallState.READY:
                HideShadow();
                break;
        }
    }

    #region 碰撞處理

    /// <summary>
    /// 增加小球撞擊次數
    /// </summary>
    private void CheckAddPinNum()
    {
        if (GameMain.GetInstance().fireBall == this)
        {
            PinNum++;
        }
    }

    // 碰撞時合併球
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Merges on overlap when both balls have the same level, neither is bomb or rainbow,
        // neither is READY, and their combined speed is above zero.
        if (collision.gameObject.tag.Equals("ball"))
        {
            if (BALL_STATE == BallState.READY)
            {
                return;
            }

            if (collision.gameObject.GetComponent<Ball>().BALL_STATE == BallState.READY)
            {
                return;
            }

            if (collision.gameObject.GetComponent<Ball>().level == this.level && level != DataManager._BombBallLevel && level != DataManager._RainbowBallLevel)
            {
                if (collision.gameObject.GetComponent<Ball>().rigidBody.velocity.magnitude + this.rigidBody.velocity.magnitude != 0)
                {
                    GameMain.GetInstance().MergeBall(this, collision.gameObject.GetComponent<Ball>());
                }
            }
        }
    }


    // 碰撞進度條處理
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A READY ball ignores hits, and so does any ball whose partner is READY.
        if (BALL_STATE == BallState.READY)
        {
            return;
        }

        if (collision.gameObject.tag.Equals("ball"))
        {

            if (collision.gameObject.GetComponent<Ball>().BALL_STATE == BallState.READY)
            {
                return;
            }

            CheckAddPinNum();

            // Branches on the other ball's level. A rainbow merges with this ball unless this one
            // is bomb or rainbow. A bomb is flagged blasted once and its effect shown, unless this
            // ball is a bomb too. Plain balls of another level play a pin sound scaled by the dot
            // product of both velocities.
            switch (collision.transform.GetComponent<Ball>().level)
            {
                case DataManager._RainbowBallLevel:
                    if (level == DataManager._RainbowBallLevel || level == DataManager._BombBallLevel)
                    {
                        break;
                    }
                    GameMain.GetInstance().MergeBall(this, collision.gameObject.GetComponent<Ball>());
                    break;
                case DataManager._BombBallLevel:
                    if (level == DataManager._BombBallLevel)
                    {
                        break;
                    }

                    if (!collision.transform.GetComponent<Ball>().IsBlast)
                    {
                        // 炸彈球爆炸消失
                        collision.transform.GetComponent<Ball>().IsBlast = true;
                        
                        EffectsManager.GetInstance().ShowBomb(collision.gameObject);

                    }

                    break;
                default:
                    if (collision.gameObject.GetComponent<Ball>().level != this.level)
                    {
                        AudioCtrl.GetInstance().PlayPinAudio(Vector3.Dot(this.rigidBody.velocity, collision.transform.GetComponent<Ball>().rigidBody.velocity));
                    }
                    break;
            }

            // Vibration happens only while ballGroup has fewer than 5 children; ball hits use 20
            // and wall hits use 30.
            if (GameMain.GetInstance().desktop.ballGroup.childCount < 5)
            {
                SentManager.GetInstance().SetVibrator(20);
            }
        }

        // Any tag containing "wall" counts, and the hit also adds to the fired ball's count.
        if (collision.gameObject.tag.Contains("wall"))
        {
            CheckAddPinNum();
            if (GameMain.GetInstance().desktop.ballGroup.childCount < 5)
            {
                SentManager.GetInstance().SetVibrator(30);
            }
        }
    }
    #endregion

    private void RefreshShadow()
    {
        if (shadow == null)
        {
            return;
        }
        shadow.localPosition = this.transform.localPosition + shadowOffset;
        shadow.localScale = this.transform.localScale;
    }


    //== Unity ===============================================================
    private void Update()
    {
        RefreshShadow();
        // Fires once per stop. lastIsSleeping false means the ball had speed last frame; now the
        // body sleeps, this ball is MOVE, and GameMain reports no moving ball.
        if (lastIsSleeping == false && rigidBody.IsSleeping()
            && BALL_STATE == BallState.MOVE
            && GameMain.GetInstance().HasMoveBall() == false)
        {
            if (this.level == DataManager._RainbowBallLevel)
            {
                // A resting rainbow ball removes itself and adds one ball back; for any other
                // ball, GameMain rechecks the ball count.
                RainbowDestroy();
            }
            else
            {
                GameMain.GetInstance().CheckBallHasNum();
            }
            // A merge chain of 2 or more is reset once the board settles.
            if (GameMain.GetInstance().continueMergeNum >= 2)
            {
                GameMain.GetInstance().continueMergeNum = 0;
            }

            // Normal mode checks for failure; time mode checks whether the round is over.
            switch (Constant.GAME_RUN_MODE_STATE)
            {
                case Constant.GameRunMode.normal:
                    GameMain.GetInstance().CheckFail();
                    break;
                case Constant.GameRunMode.time:
                    TimeModeGame.GetInstance().CheckOver();
                    break;
            }
        }

        //最後一幀速度不為０的話 就設置為ｆａｌｓｅ
        lastIsSleeping = rigidBody.velocity.magnitude == 0;
    }
    /// <summary>
    /// Starts true, so a ball already at rest does not trigger the settle check on its first frame.
    /// </summary>
    private bool lastIsSleeping = true;




    private void RainbowDestroy()
    {
        // This guard stops a second settle from starting another fade on the same ball.
        if (inRainbowDestroy)
        {
            return;
        }
        inRainbowDestroy = true;

        // After a 0.5 s fade, the ball is destroyed and one ball is added back through
        // AddBallHasNum.
        Constant.FadeOut(gameObject, 0.5f, null, 0).setOnComplete(() =>
        {
            Destroy();
            GameMain.GetInstance().AddBallHasNum(1);
        });
        
    }
    public void Destroy()
    {
        // Second and later calls return at once.
        if (BALL_STATE == BallState.DESTROY)
        {
            return ;
        }
        BALL_STATE = BallState.DESTROY;

        // Both objects are moved under destroyBallGroup first, so they leave ballGroup, whose
        // child count the collision code reads, before Unity's end-of-frame destroy.
        shadow?.transform?.SetParent(GameMain.GetInstance().desktop.destroyBallGroup);
        gameObject?.transform?.SetParent(GameMain.GetInstance().desktop.destroyBallGroup);
        if (isGold)
        {
            // The gold effect uses the ball's local position, read before it is removed.
            EffectsManager.GetInstance().ShowGoldBallDestroyEffect(transform.localPosition);
        }
        Destroy(shadow?.gameObject);
        if (gameObject != null)
        { 
            Destroy(this.gameObject);
        }
    }
}
