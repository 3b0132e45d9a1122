using UnityEngine;


public class SightLien : MonoBehaviour
{
    const float width = 3f;              //線寬
    public RectTransform rTran;             //線的 Transform

    private Vector2 v;
    /// <summary>      
    /// 設置瞄準線長度
    /// </summary>    
    /// <param name="l"></param>		设置射线长度
    public void SetLength(float l)
    {
        // Short by one ball diameter so the line stops at the edge of the ball it hits; a hit
        // closer than 150 gives no line.
        l -= 150f; //數值定義為球的直徑，讓射線看起來不進到球裡
        v.x = width;
        v.y = Mathf.Max(l, 0f);
        rTran.sizeDelta = v;
    }

    /// <summary>
    /// 設置瞄準線角度
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public Quaternion SetRot(float a)
    {
        //處理角度問題導致的BUG
        if (a > 90f)
        {
            a = 180f - a;
        }
        if (a < -90f)
        {
            a = -180f - a;
        }
        return Quaternion.Euler(0f, 0f, a);
    }
}
