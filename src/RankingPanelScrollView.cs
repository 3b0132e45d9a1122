using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sends end-of-drag to RankingListUI, keyed by the parent object's name.
/// </summary>
public class RankingPanelScrollView : MonoBehaviour, IEndDragHandler
{
    [HideInInspector]
    public string panelName;

    void Start()
    {
        panelName = transform.parent.name;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        RankingListUI.GetInstance().OnScrollViewEndDrag(panelName);
    }
}
