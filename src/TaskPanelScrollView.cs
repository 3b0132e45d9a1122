/*
 * Records its parent's name as panelName on Start. End-of-drag events are received but do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class TaskPanelScrollView : MonoBehaviour, IEndDragHandler
{
    [HideInInspector]
    public string panelName;

    void Start()
    {
        panelName = transform.parent.name;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

}
