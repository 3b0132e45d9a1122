/*
 * Holds references for one slot on the turntable plate: name image, icon and count text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateItem : MonoBehaviour
{
    public Image imgName;
    public Image imgIcon;
    public Text textNum;
}
