using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial mask that lays its highlight frame over the target the player has to tap.
/// </summary>
public class Guide : MonoBehaviour
{
    public RectTransform highlight;

    public void ShowHelp(int step, Image target)
    {
        RectTransform rt = target.GetComponent<RectTransform>();
        highlight.position = rt.position;
        highlight.sizeDelta = rt.sizeDelta;
    }
}
