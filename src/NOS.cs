/*
 * Drives the boost visuals, where crtNosTime runs through three phases. For 0.3 s the flame
 * height, progress bar width, air alpha and tree speed grow together toward their maxima. For the
 * next 0.5 s they are held at the top. After that they fall back over 0.3 s to their minima.
 * RestartNOS restarts the cycle, and the tree rows scroll down at the current speed and wrap
 * around. Nothing moves unless SetRunning(true) has been called.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameCtrl;

public class NOS : MonoBehaviour {
    // NOS 气体
    public Image imgAir;
    public RectTransform rtNos;
    // 进度条指示
    public RectTransform rtProgress;
    public GameObject objProgressEffect;
    // 左右两侧的树
    public GameObject objLeftTrees;
    public GameObject objRightTrees;

    // 左右两侧每棵树的 RectTransform
    private readonly RectTransform[] leftTreesRt = new RectTransform[treeCount];
    private readonly RectTransform[] rightTreesRt = new RectTransform[treeCount];
    // 树的总数
    private const int treeCount = 16;
    // 每两棵树之间的距离
    private const float treeSpace = 170;
    // 小于这个数，重置树的位置
    private const float bottomTreeY = -2550;
    // 树移动的速度的最小值
    private const float treeMinSpeed = 600;
    // 树移动的速度的最大值
    private const float treeMaxSpeed = 2600;
    // nos 气体的最小高度
    private const float nosMinHeight = 46;
    // nos 气体的最大高度
    private const float nosMaxHeight = 246;
    // 进度条的长度
    private const float progressLength = 394;
    // nos 气体上升耗时
    private const float nosUpTime = 0.3f;
    // nos 气体爆发耗时
    private const float nosHoldTime = 0.5f;
    // nos 气体下降耗时
    private const float nosDownTime = 0.3f;
    // 当前时间
    private float crtNosTime;
    // 当前树速度
    private float crtTreeSpeed;
    // 是否是运行的
    private bool isRunning;

    private void OnEnable() {
        Color color = imgAir.color;
        color.a = 0;
        imgAir.color = color;

        Vector2 size = rtNos.sizeDelta;
        size.y = nosMinHeight;
        rtNos.sizeDelta = size;

        size = rtProgress.sizeDelta;
        size.x = 0;
        rtProgress.sizeDelta = size;

        objProgressEffect.SetActive(false);

        // The timer starts past the up and hold phases, so Update only runs the fall phase. That
        // phase is clamped at the minima until RestartNOS is called.
        crtNosTime = nosUpTime + nosHoldTime;
        crtTreeSpeed = treeMinSpeed;
    }

    public void SetRunning(bool running) {
        isRunning = running;
    }




    /// <summary>
    /// Restarting re-enters the up phase from the current values. A click made mid-fall therefore
    /// grows from wherever the values had dropped to.
    /// </summary>
    public void RestartNOS() {
        crtNosTime = 0;
    }




    /// <summary>
    /// Each tree container must have at least 16 children with RectTransforms. The first 16 are
    /// cached by index.
    /// </summary>
    private void Start() {
        for (int i = 0; i < treeCount; ++i) {
            leftTreesRt[i] = objLeftTrees.transform.GetChild(i).GetComponent<RectTransform>();
            rightTreesRt[i] = objRightTrees.transform.GetChild(i).GetComponent<RectTransform>();
        }
    }

    private void Update() {
        if (!isRunning) {
            return;
        }
        // The rate is the fraction of a phase that this frame covers, so over 0.3 s the rates add
        // up to 1. For example, a 0.1 s frame gives a rate of 1/3, which adds about 66.7 to the
        // height.
        if (crtNosTime < nosUpTime) {
            NosUp(Time.deltaTime / nosUpTime);
            crtNosTime += Time.deltaTime;
        } else if (crtNosTime < nosUpTime + nosHoldTime) {
            // On the frame that crosses 0.8 s, only the overshoot is spent falling. For example,
            // at 0.75 s with a 0.1 s frame, NosDown receives 0.05 / 0.3.
            if (crtNosTime + Time.deltaTime > nosUpTime + nosHoldTime) {
                float deltaTime = crtNosTime + Time.deltaTime - (nosUpTime + nosHoldTime);
                NosDown(deltaTime / nosDownTime);
            } else {
                // The hold phase keeps calling NosUp. Its clamp holds the values at maximum, and
                // the call also keeps the trees scrolling.
                NosUp(Time.deltaTime / nosUpTime);
            }
            crtNosTime += Time.deltaTime;
        } else {
            // crtNosTime is not advanced here, so the fall phase repeats every frame. Once NosDown
            // clamps, it keeps the minima while the trees scroll at minimum speed.
            NosDown(Time.deltaTime / nosDownTime);
        }
    }

    /// <summary>
    /// nos 气体上升
    /// </summary>
    /// <param name="rate"></param>
    private void NosUp(float rate) {
        // nos 气体
        Vector2 size = rtNos.sizeDelta;
        // All four quantities move in proportion to the rate, so they reach their limits together.
        // A rate of 0.1 adds 20 to the height, 39.4 to the bar width, 0.1 to the alpha and 200 to
        // the tree speed.
        size.y += (nosMaxHeight - nosMinHeight) * rate;
        // 进度条
        Vector2 progress = rtProgress.sizeDelta;
        progress.x += progressLength * rate;
        // 空气
        Color color = imgAir.color;
        color.a += rate;
        // 树速度
        crtTreeSpeed += (treeMaxSpeed - treeMinSpeed) * rate;
        // Only the height is tested. When it overshoots, the other three values are snapped to
        // their maxima as well.
        if (size.y > nosMaxHeight) {
            size.y = nosMaxHeight;
            progress.x = progressLength;
            color.a = 1;
            crtTreeSpeed = treeMaxSpeed;
        }
        if (!objProgressEffect.activeSelf) {
            objProgressEffect.SetActive(true);
        }
        rtNos.sizeDelta = size;
        rtProgress.sizeDelta = progress;
        imgAir.color = color;
        UpdateTree();
    }

    /// <summary>
    /// nos 气体下降
    /// </summary>
    /// <param name="rate"></param>
    private void NosDown(float rate) {
        // nos 气体
        Vector2 size = rtNos.sizeDelta;
        size.y -= (nosMaxHeight - nosMinHeight) * rate;
        // 进度条
        Vector2 progress = rtProgress.sizeDelta;
        progress.x -= progressLength * rate;
        // 空气
        Color color = imgAir.color;
        color.a -= rate;
        // 树速度
        crtTreeSpeed -= (treeMaxSpeed - treeMinSpeed) * rate;
        // As in NosUp, only the height triggers the clamp, which resets the bar, alpha and tree
        // speed to their minimum values.
        if (size.y < nosMinHeight) {
            size.y = nosMinHeight;
            progress.x = 0;
            color.a = 0;
            crtTreeSpeed = treeMinSpeed;
        }
        // After the clamp, the bar is at 0 whenever the height has reached its minimum, so the
        // effect is hidden then.
        if (progress.x <= 0 && objProgressEffect.activeSelf) {
            objProgressEffect.SetActive(false);
        }
        rtNos.sizeDelta = size;
        rtProgress.sizeDelta = progress;
        imgAir.color = color;
        UpdateTree();
    }

    /// <summary>
    /// 移动所有树子，当树子位置小于 -2550，自动回到下一个树子的上方
    /// </summary>
    private void UpdateTree() {
        // 移动
        float deltaY = crtTreeSpeed * Time.deltaTime;
        for (int i = 0; i < treeCount; ++i) {
            RectTransform leftRt = leftTreesRt[i];
            RectTransform rightRt = rightTreesRt[i];
            
            Vector2 pos = leftRt.anchoredPosition;
            pos.y -= deltaY;
            leftRt.anchoredPosition = pos;

            pos = rightRt.anchoredPosition;
            pos.y -= deltaY;
            rightRt.anchoredPosition = pos;
        }
        // 重置
        for (int i = 0; i < treeCount; ++i) {
            // Index 15 wraps to 0. A tree that has dropped below bottomTreeY takes the full
            // position of the tree at the next index, x included, plus treeSpace in y. That next
            // tree has already been moved this frame.
            int nextIndex = i + 1;
            if (nextIndex >= treeCount) {
                nextIndex -= treeCount;
            }
            RectTransform leftRt = leftTreesRt[i];
            if (leftRt.anchoredPosition.y < bottomTreeY) {
                Vector2 pos = leftTreesRt[nextIndex].anchoredPosition;
                pos.y += treeSpace;
                leftRt.anchoredPosition = pos;
            }
            RectTransform rightRt = rightTreesRt[i];
            if (rightRt.anchoredPosition.y < bottomTreeY) {
                Vector2 pos = rightTreesRt[nextIndex].anchoredPosition;
                pos.y += treeSpace;
                rightRt.anchoredPosition = pos;
            }
        }
    }
}
