/*
 * Logs mouse down, drag and up on the table background, and does nothing else.
 */
using UnityEngine;

public class DesktopBg : MonoBehaviour
{
    void OnMouseDown()
    {
        Debug.Log("-------------DesktopBg---OnMouseDown");
    }

    void OnMouseDrag()
    {
        Debug.Log("-------------DesktopBg---OnMouseDrag");
    }

    void OnMouseUp()
    {
        Debug.Log("-------------DesktopBg---OnMouseUp");
    }
}
