using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Pages the content of the ScrollRect on the same object horizontally, one child per page, each
/// page as wide as the view. A drag snaps to the nearest page.
/// </summary>
public class PageView : MonoBehaviour, IEndDragHandler
{
    public Action<int> OnPageChanged;

    public void PageTo(int page)
    {
        RectTransform content = GetComponent<ScrollRect>().content;
        page = Mathf.Clamp(page, 0, content.childCount - 1);
        content.anchoredPosition = new Vector2(-page * PageWidth(), content.anchoredPosition.y);
        OnPageChanged?.Invoke(page);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        PageTo(Mathf.RoundToInt(-GetComponent<ScrollRect>().content.anchoredPosition.x / PageWidth()));
    }

    private float PageWidth()
    {
        return GetComponent<RectTransform>().rect.width;
    }
}
