using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards end-of-drag to the invite record UI, tagged with the parent's name.
/// </summary>
public class InviteRecordPanelScrollView : MonoBehaviour, IEndDragHandler
{
    [HideInInspector] public string panelName;

    void Start()
    {
        panelName = transform.parent.name;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        InviteRecordUI.GetInstance().OnScrollViewEndDrag(panelName);
    }
}
