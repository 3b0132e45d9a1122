/*
 * Makes a button drift. Its x moves at a constant speed and bounces between -440 and +440, while
 * its y speed follows a sine wave.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyBoxBtn : MonoBehaviour
{
    //摇摆半径
    const float flyRadius = 440f;
    //摇摆速度
    float speedX = 200f;
    float maxSpeedY = 200f;
    //自身节点
    RectTransform rtSelf;
    float angleY = 0;

    // Use this for initialization
    void Start()
    {
        rtSelf = transform.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        //计算X偏移
        Vector2 anp = rtSelf.anchoredPosition;
        anp.x += speedX * Time.deltaTime;
        //左右范围
        if(anp.x < -flyRadius) {
            anp.x = -flyRadius;
            speedX = -speedX;
        } else if(anp.x > flyRadius){
            anp.x = flyRadius;
            speedX = -speedX;
        }


        // angleY grows 90 degrees a second and snaps to 0 past 360. The y speed therefore climbs
        // from 0 to 200, falls through 0 to -200, and returns to 0 about every four seconds, so y
        // rises and then sinks.
        angleY += 90 * Time.deltaTime;
        if(angleY > 360) {
            angleY = 0;
        }
        float speedY = maxSpeedY * Mathf.Sin(angleY * Mathf.Deg2Rad);
        anp.y += speedY * Time.deltaTime;
        rtSelf.anchoredPosition = anp;
    }
}
