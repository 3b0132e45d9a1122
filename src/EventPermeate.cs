/*
 * Forwards pointer down, up and click events to target1 when target1 lies under the pointer, so a
 * control covered by this object still responds. Each event raycasts everything under the pointer
 * and runs the matching handler on the first hit that is target1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 事件穿透脚本
public class EventPermeate : MonoBehaviour,IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    // 所有需要穿透的按钮 则会将点击事件传递给它
    [HideInInspector] public GameObject target1;
    [HideInInspector] public GameObject target2;

    public void OnPointerDown(PointerEventData eventData) {

		//触碰穿透
		PassEvent<IPointerDownHandler> (eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData) {
		PassEvent<IPointerUpHandler> (eventData, ExecuteEvents.pointerUpHandler);
    }
    
    public void OnPointerClick(PointerEventData eventData)
	{
		//点击穿透
		PassEvent <IPointerClickHandler>(eventData, ExecuteEvents.pointerClickHandler);
	}

	/// <summary>
	/// Nothing happens when target1 is unset or not under the pointer, and target1 receives each
	/// event at most once.
	/// </summary>
	public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
		where T : IEventSystemHandler
	{
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(data, results);
		GameObject current = data.pointerCurrentRaycast.gameObject;

            for (int i = 0; i < results.Count; i++)
            {
            // 只有传入事件的targe才会判断有效
			if (target1 == results[i].gameObject)
			{
				ExecuteEvents.Execute(results[i].gameObject, data, function);
				return;
			}
		}
	}
}
