/*
 * Forwards the end of a drag on a record scroll view to the WithdrawalsRecordUI singleton, tagged
 * with the parent object's name read at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WithdrawalsRecordPanelScrollView : MonoBehaviour, IEndDragHandler
{
    [HideInInspector] public string panelName;
    
    void Start()
    {
        panelName = transform.parent.name;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        WithdrawalsRecordUI.GetInstance().OnScrollViewEndDrag(panelName);
    }
}
