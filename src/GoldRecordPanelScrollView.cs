/*
 * Forwards each end of drag on this scroll view to GoldRecordUI, tagged with the parent object's
 * name captured in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoldRecordPanelScrollView : MonoBehaviour,IEndDragHandler {
    [HideInInspector]
    public string panelName;

    void Start() {
        panelName = transform.parent.name;
    }

    public void OnEndDrag(PointerEventData eventData) {
        GoldRecordUI.GetInstance().OnScrollViewEndDrag(panelName);
    }
}
