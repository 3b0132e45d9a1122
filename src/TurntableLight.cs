/*
 * ShowColor maps 0, 1 and 2 to the lightWS, lightYS and lightRS sprites on this object's Image;
 * any other value leaves the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurntableLight : MonoBehaviour
{

    public enum enumLightColor
    {
        w,
        y,
        r,
    }
    public Sprite lightWS;
    public Sprite lightYS;
    public Sprite lightRS;


    /// <summary>
    /// TurntableUI's animations pass values taken modulo 2 or 3, so they only ever send 0 to 2.
    /// </summary>
    public void ShowColor(int n)
    {
        Image image = transform.GetComponent<Image>();
        switch (n)
        {
            case 0:
                image.sprite = lightWS;
                break;
            case 1:
                image.sprite = lightYS;
                break;
            case 2:
                image.sprite = lightRS;
                break;
        }
    }
}
