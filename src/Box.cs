/*
 * Swings a chest image left and right along its anchored x while SetRunning has switched it on.
 */
using UnityEngine;
using UnityEngine.UI;


//弹出宝箱
public class Box : MonoBehaviour
{
    const float boxFlyRadius = 80f;
    public RectTransform rtFlyBox;
    float boxSpeed = 160f;
    bool isRunning;


    public void SetRunning(bool running)
    {
        isRunning = running;
    }

    // Update is called once per frame
    void Update()
    {
        if(!isRunning) {
            return;
        }
        //宝箱弹跳
        Vector2 anp = rtFlyBox.anchoredPosition;
        anp.x += Time.deltaTime * boxSpeed;
        // Clamp at the edge and flip the speed so the box bounces. For example, at x=79 with speed
        // 160 and a 0.02 s frame, x becomes 82.2, is clamped to 80, and speed turns to -160.
        if(anp.x < -boxFlyRadius) {
            anp.x = -boxFlyRadius;
            boxSpeed = -boxSpeed;
        } else if(anp.x > boxFlyRadius) {
            anp.x = boxFlyRadius;
            boxSpeed = -boxSpeed;
        }
        rtFlyBox.anchoredPosition = anp;
    }
}
