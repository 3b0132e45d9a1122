/*
 * Spawns and animates short-lived game feedback: a timeout popup, floating coin and combo text,
 * particle and Spine bursts, and the bomb's blast on nearby balls. A single scene instance
 * registers itself in Awake and is reached through GetInstance. Most methods instantiate a prefab
 * under effectGroup or GameMain's effectCanvas, drive it with LeanTween, and destroy it when the
 * last tween or a fixed timer ends. ShowBomb also changes game state: it calls PlayMergeEffects,
 * destroys the caught balls, and reports the count to GameMain and, in time mode, to TimeModeGame.
 * Where a method both destroys its object and takes a callback, the callback runs right after the
 * Destroy call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

//效果管理类
public class EffectsManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so GetInstance returns null until this component has woken, and a later
    /// instance replaces an earlier one.
    /// </summary>
    private static EffectsManager instance;
    public GameObject effectGroup;
    public GameObject effectPool;
    public GameObject continueMergeTextPrf;
    public GameObject mergeFlyGoldEffPrf;
    public GameObject mergeEffPrf;
    public GameObject mergeNovaEffectPrf;
    public GameObject mergeReinforceEffectPrf;
    public GameObject bombEffPrf;
    public GameObject goldBallEffPrf;
    public GameObject timeOutPrf;              // 限时时间结束预设
    public GameObject goldToPoolEffectPrf;     // 获得金币预设
    public GameObject flyGoldEffectPrf;        // 飞行金币预设

    /// <summary>
    /// Bomb reach, compared against the distance between local positions: balls within 240 of the
    /// bomb are destroyed, and balls beyond it are pushed away.
    /// </summary>
    private float bombInnrRadius = 240;
    /// <summary>
    /// The push is scaled by 400 divided by the ball's distance, so nearer balls are pushed harder.
    /// </summary>
    private float bombOutRadius = 400;
    private float bombForce = 80;
    /// <summary>
    /// Total seconds of a combo text's grow, hold and shrink, split as 0.2, 0.5 and 0.3 of this
    /// value.
    /// </summary>
    private float continueMergeAnimaTime = 1f;

    public static EffectsManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 显示限时时间到弹窗
    /// </summary>
    /// <param name="onComplete">当完成回调时</param>
    public void ShowTimeOut(System.Action onComplete)
    {
        // Parented to effectCanvas and tweened from scale zero to one in 0.4 s, the popup then
        // stays for 4 s before it is destroyed and onComplete runs, about 4.4 s in all.
        GameObject temp = GameObject.Instantiate(timeOutPrf, GameMain.GetInstance().effectCanvas.transform);
        temp.transform.localScale = Vector3.zero;
        LeanTween.scale(temp, Vector3.one, 0.4f).setOnComplete(() => {
            LeanTween.delayedCall(4, ()=>{
                GameObject.Destroy(temp);
                if(onComplete != null)
                    onComplete();
            });
        });
    }

    /// <summary>
    ///  炸弹功能
    /// </summary>
    /// <param name="bomb">炸弹小球</param>
    public void ShowBomb(GameObject bomb)
    {
        // bomb 是炸弹的球
        List<Ball> dieBalls = new List<Ball>(); // 是将要被炸到的球
        Ball b;
        // A count of 2 selects the Spine "animation2" clip in PlayMergeEffects.
        PlayMergeEffects(bomb.transform.localPosition, 2);
        AudioCtrl.GetInstance().PlayBombAudio();
        // The bomb swells to 1.1 over 0.07 s with an ease-in-back curve, and its Ball.Destroy runs
        // only when that tween ends, after the scan below has already run in this same call.
        LeanTweenExt.LeanScale(bomb, Vector3.one * 1.1f, 0.07f).setOnComplete(() => {
            bomb.GetComponent<Ball>().Destroy();
        }).setEaseInBack();
        //遍历游戏区域的球 符合条件的就放入dieBalls集合
        for (int i = 0; i < GameMain.GetInstance().desktop.ballGroup.childCount; i++)
        {
            b = GameMain.GetInstance().desktop.ballGroup.GetChild(i).GetComponent<Ball>();
            //球只有当移动状态时才会被炸掉
            if (b.GetBallState() == Ball.BallState.MOVE)
            {
                // Balls at the bomb level are skipped entirely, so they are neither caught nor
                // pushed.
                if (b.level != DataManager._BombBallLevel)
                {
                    //至于距离需要单独考虑，在范围内的就会掉落，在范围外的会被弹开
                    if ((b.transform.localPosition - (bomb.transform.localPosition)).magnitude <= bombInnrRadius)
                    {
                        dieBalls.Add(b);

                    }
                    else
                    {
                        // Only MOVE-state balls beyond 240 reach this push: the unit direction
                        // away from the bomb, times 400 / distance, times 80. For example, a ball
                        // 320 away gets 400/320 × 80 = 100, and the push never exceeds about 133.
                        b.rigidBody.AddForce((b.transform.localPosition - (bomb.transform.localPosition)).normalized * (bombOutRadius / (b.transform.localPosition - (bomb.transform.localPosition)).magnitude) * bombForce);
                    }
                }
            }
        }

        // Adds one more than the number of caught balls, so 3 caught gives 4.
        GameMain.GetInstance().AddBallHasNum(dieBalls.Count + 1);

        //计算下当时间模式状态下增加的得分
        if (Constant.GAME_RUN_MODE_STATE == Constant.GameRunMode.time)
        {
            // Receives only the caught count, without the extra one added above.
            TimeModeGame.GetInstance().AddBombTimeModeScore(dieBalls.Count);
        }


        //执行放到集合里的球调用Destroy方法
        foreach (Ball item in dieBalls)
        {
            // Balls are destroyed only after the scan over ballGroup has finished.
            item.GetComponent<Ball>().Destroy();
        }
    }

    /// <summary>
    /// 显示连消文字效果
    /// </summary>
    /// <param name="cmNum">几连消</param>
    public void ShowAllContinueMergeText(int cmNum)
    {
        // Combos below two are logged as errors and show nothing.
        if (cmNum < 2)
        {
            Debug.LogError("cmNum < 2");
            return;
        }
        //预设实例化为temp
        GameObject temp = GameObject.Instantiate(continueMergeTextPrf, GameMain.GetInstance().effectCanvas.transform, false);
        //创建临时变量v3 获取预设的3D坐标 修改获取到的xy z坐标
        Vector3 v3 = GameMain.GetInstance().effectCanvas.transform.InverseTransformPoint(GameMain.GetInstance().desktop.innerBoundary.lien.transform.position) + Vector3.up;
        // x is replaced by a random value in -400..400, while y keeps the boundary line's height
        // on effectCanvas, plus 1 from Vector3.up, jittered by up to 100 either way.
        v3.x = Random.Range(-400f, 400f);
        v3.y = v3.y + Random.Range(-100f, 100f);
        v3.z = 0;
        //设置临时文字预设x y z坐标 大小默认为0
        temp.transform.localPosition = v3;
        // Zero times 1.5 is still zero, so the text starts invisible and grows in.
        temp.transform.localScale = Vector3.zero * 1.5f;
        temp.GetComponent<Text>().text = "总多消x" + cmNum;
        // 文字大小从0变成1 停留后再变回0并销毁
        LeanTweenExt.LeanScale(temp, Vector3.one, continueMergeAnimaTime * 0.2f).setOnComplete(() =>
        {
            LeanTweenExt.LeanScale(temp, Vector3.zero, continueMergeAnimaTime * 0.3f).setOnComplete(() =>
            {
                GameObject.Destroy(temp);
            }).setDelay(continueMergeAnimaTime * 0.5f);
        });
    }

    /// <summary>
    /// 显示连消文字效果
    /// </summary>
    /// <param name="cmNum">几连消</param>
    public void ShowContinueMergeText(int cmNum)
    {
        if (cmNum < 2)
        {
            Debug.LogError("cmNum < 2");
            return;
        }
        //预设实例化为temp
        GameObject temp = GameObject.Instantiate(continueMergeTextPrf, GameMain.GetInstance().effectCanvas.transform, false);
        //创建临时变量v3 获取预设的3D坐标 修改获取到的xy z坐标
        Vector3 v3 = GameMain.GetInstance().effectCanvas.transform.InverseTransformPoint(GameMain.GetInstance().desktop.innerBoundary.lien.transform.position) + Vector3.up;
        v3.x = Random.Range(-400f, 400f);
        v3.y = v3.y + Random.Range(-100f, 100f);
        v3.z = 0;
        //设置临时文字预设x y z坐标 大小默认为0
        temp.transform.localPosition = v3;
        temp.transform.localScale = Vector3.zero;
        if (Random.Range(0, 1) == 0 && (cmNum - 2) < DataManager.GetContinueMergeStrCount())
        {
            // 有对应的台词时显示策划提供的剧本台词
            temp.GetComponent<Text>().text = DataManager.GetContinueMergeStr(cmNum - 2);
        }
        else
        {
             // 否则用大写汉字显示连消次数
            temp.GetComponent<Text>().text = Constant.NumberToChinese(cmNum) + "消";
        }

        LeanTweenExt.LeanScale(temp, Vector3.one, continueMergeAnimaTime * 0.2f).setOnComplete(() =>
        {
            LeanTweenExt.LeanScale(temp, Vector3.zero, continueMergeAnimaTime * 0.3f).setOnComplete(() =>
            {
                GameObject.Destroy(temp);
            }).setDelay(continueMergeAnimaTime * 0.5f);
        });
    }

    /// <summary>
    /// 炸弹球飞起效果
    /// </summary>
    /// <param name="temp">需要移动的对象</param>
    /// <param name="sca">移动初始的大小</param>
    /// <param name="v1">一个特殊位置</param>
    /// <param name="targetBall">目标小球</param>
    /// <param name="OnComplete">当完成回调时</param>
    public void BallJump(GameObject temp, Vector3 sca, Vector3 v1, TargetBall targetBall, System.Action OnComplete)
    {
        Debug.Log("---------------BallJump  ");
        // World position of the target icon, used as the end of the spline.
        Vector3 endP = targetBall.icon.transform.position; // 记录目标小球的终点坐标
        // Ratio of the icon widths, so the flying ball arrives at the target's size; a 60-wide
        // target and a 120-wide ball give 0.5.
        float endScale = targetBall.icon.GetComponent<RectTransform>().rect.width / temp.GetComponent<Ball>().icon.GetComponent<RectTransform>().rect.width;//找到目标小球的大小
        temp.transform.SetParent(GameMain.GetInstance().effectCanvas.transform);                                      // 移动的对象的父物体改为画布
        // Moving the object to the last child index draws it above the canvas's other children.
        temp.transform.SetSiblingIndex(temp.transform.parent.childCount);                                             // 移动的对象改为父物体的最后一位
        Vector3 tempP = temp.GetComponent<Ball>().transform.localPosition;                                            // 记录开始坐标
        tempP.z = -200;                                                                                               // 记录开始坐标的Z为-200
        temp.GetComponent<Ball>().transform.localPosition = tempP;                                                    // 将修改后的开始坐标赋值给移动的对象
        temp.transform.localScale = sca;                                                                              // 将开始对象的大小赋值给移动的对象
        // Grows to 1.5 × sca over 0.5 s, then shrinks to endScale over 0.5 s, matching the 1 s
        // flight.
        LeanTween.scale(temp, sca * 1.5f, 0.5f).setOnComplete(() =>
        {
            LeanTween.scale(temp, Vector3.one * endScale, 0.5f).setOnComplete(() =>
            { });
        });
        // LeanTween treats the first and last spline points as control points, so v1 and endP are
        // doubled to make the path start and end on them. The middle point lifts the arc 2 units
        // above the halfway point. OnComplete runs on arrival, and temp is not destroyed here.
        LeanTween.moveSpline(temp, new Vector3[] { v1, v1, (v1 + endP) * 0.5f + Vector3.up * 2, endP, endP }, 1f).setOnComplete(() =>
        {
            if (OnComplete != null)
                OnComplete();
        });
    }

    /// <summary>
    /// 获得金币、获得积分飞行效果
    /// </summary>
    /// <param name="p">起点世界坐标</param>
    /// <param name="targetP">终点世界坐标</param>
    /// <param name="OnComplete">当完成回调时</param>
    public void FlyGoldEffect(Vector3 p, Vector3 targetP, System.Action OnComplete)
    {
        AudioCtrl.GetInstance().PlayCoinAudio();
        GameObject go = GameObject.Instantiate(flyGoldEffectPrf, effectGroup.transform);
        go.transform.position=p;
        // The coin moves in world space from p to targetP over 0.5 s, then fades out over 0.1 s
        // before it is destroyed and OnComplete runs.
        go.transform.LeanMove(targetP, 0.5f).setOnComplete(()=>{
            Constant.FadeOut(go, 0.1f, () => {
                GameObject.Destroy(go);
                if(OnComplete != null)
                        OnComplete();
            });
        });
    }
    
    /// <summary>
    /// 炸弹爆炸特效
    /// </summary>
    /// <param name="vP">vp</param>
    /// <param name="radius">半径</param>
    public void PlayBombEffPrf(Vector3 vP, float radius)
    {
        //创建临时物体temp指向实例化的炸弹爆炸预设
        GameObject temp = GameObject.Instantiate(bombEffPrf, effectGroup.transform);
        temp.transform.position = vP;
        // Scale is half the radius, so a radius of 4 gives 2.
        temp.transform.localScale = Vector3.one * radius * 0.5f;
        ParticleSystem ps = temp.GetComponentInChildren<ParticleSystem>();
        // Lifetime is start lifetime plus duration of the first ParticleSystem found in the
        // children, which covers a particle emitted at the end of the duration; for example, 1 + 2
        // gives 3 s.
        GameObject.Destroy(temp, ps.main.startLifetimeMultiplier + ps.main.duration);

        AudioCtrl.GetInstance().PlayBombAudio();
    }

    /// <summary>
    /// 金球起始特效
    /// </summary>
    /// <param name="t">特效的父节点</param>
    /// <param name="d">偏移距离</param>
    public void PlayGoldStartEffPrf(Transform t, float d)
    {
        // The effect becomes a child of t and is not destroyed here, so it stays with t.
        GameObject.Instantiate(goldBallEffPrf, t);
    }
    // 显示金币融毁时的效果
    public void ShowGoldBallDestroyEffect(Vector3 vP)
    {
        //创建临时物体temp指向实例化的粒子效果预设
        GameObject temp = GameObject.Instantiate(mergeFlyGoldEffPrf, effectGroup.transform);
        // vP is treated as a local position under effectGroup, not a world position.
        temp.transform.localPosition = vP;
        ParticleSystem ps = temp.GetComponentInChildren<ParticleSystem>();
        GameObject.Destroy(temp, ps.main.startLifetimeMultiplier + ps.main.duration);
    }

    /// <summary>
    /// 显示融合特效
    /// </summary>
    /// <param name="vP">vp</param>
    /// <param name="continueMergeNum">连续消除的球的个数</param>
    public void PlayMergeEffects(Vector3 vP, int continueMergeNum = 1)
    {
        string aniName = "";
        // Any count above one picks the "animation2" clip; 1, or the default, picks "animation".
        if (continueMergeNum > 1)
        {
            aniName = "animation2";
        }
        else
        {
            aniName = "animation";
        }
        //临时创建物体temp指向实例化的连消爆炸特效预设
        GameObject temp = GameObject.Instantiate(mergeEffPrf, effectGroup.transform);
        temp.transform.localPosition = vP;
        // NameToLayer returns -1 when no layer is named "effect".
        temp.layer = LayerMask.NameToLayer("effect");
        // The clip plays once on track 0, and the object is destroyed after a fixed 1 s whatever
        // the clip's length.
        temp.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, aniName, false);
        GameObject.Destroy(temp, 1f);
    }

    // 获得金币飞向金币池效果
    public void ShowPoolGoldEffect(Vector3 wP, float num)
    {
        GameObject go = GameObject.Instantiate(goldToPoolEffectPrf, effectGroup.transform);
        go.GetComponentInChildren<Text>().text = "+" + num.ToString() + "金币";
        // The world position is set first, then the offset of 40 right and 90 up is added in
        // effectGroup's local space.
        go.transform.position = wP;

        Vector3 v3 = go.transform.localPosition;
        v3.x += 40f;
        v3.y += 90f;
        go.transform.localPosition = v3;

        // The text drifts down 30 while fading out over the same 2 s, and the end of the fade
        // destroys it.
        LeanTweenExt.LeanMoveLocalY(go, v3.y - 30f, 2f);
        Constant.FadeOut(go, 2f, () => {
            GameObject.Destroy(go);
        });
    }
    // 显示增加金币带渐入效果
    public void ShowPraiseAddCoinEffect(Transform t, float num, System.Action onComplete)
    {
        // Parented to t's parent, so the 40/90 offset is in the same space as t.
        GameObject go = GameObject.Instantiate(goldToPoolEffectPrf, t.parent);
        // The rich-text tag colours the amount black; it only takes effect when rich text is
        // enabled on the Text component.
        go.GetComponentInChildren<Text>().text = "<color=#000000>+" + num.ToString() + "金币</color>";
        go.transform.position = t.position;

        Vector3 v3 = go.transform.localPosition;
        v3.x += 40f;
        v3.y += 90f;
        go.transform.localPosition = v3;

        LeanTweenExt.LeanMoveLocalY(go, v3.y - 30f, 1.5f);
        // This one fades in rather than out over 1.5 s while drifting down 30, then it is
        // destroyed and onComplete runs.
        Constant.FadeIn(go, 1.5f, () => {
            GameObject.Destroy(go);
            if(onComplete != null)
                onComplete();
        });
    }
    // 显示增加金币的效果
    public void ShowAddCoinEffect(Vector3 wP, float num)
    {
        GameObject go = GameObject.Instantiate(goldToPoolEffectPrf, effectGroup.transform);
        go.GetComponentInChildren<Text>().text = "+" + num.ToString() + "金币";
        go.transform.position = wP;

        Vector3 v3 = go.transform.localPosition;
        // The text starts 50 below wP and rises 30 over 2 s while fading out, ending 20 below wP.
        v3.y -= 50f;
        go.transform.localPosition = v3;

        LeanTweenExt.LeanMoveLocalY(go, v3.y + 30f, 2f);
        Constant.FadeOut(go, 2f, () => {
            GameObject.Destroy(go);
        });
    }

}
