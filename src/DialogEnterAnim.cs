/*
 * On every enable, scales the dialog up from zero with a half-second overshooting ease.
 */
using UnityEngine;

public class DialogEnterAnim : MonoBehaviour {
	void OnEnable () {
		transform.GetComponent<RectTransform> ().localScale = Vector3.zero;
		LeanTween.scale (transform.gameObject, new Vector3 (1, 1, 0f), 0.5f).setEaseOutBack ();
	}
}
