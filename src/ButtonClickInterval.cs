using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, a click makes the Button on this object non-interactable for `interval` seconds.
/// Disabling it stops the wait and leaves the button interactable again.
/// </summary>
public class ButtonClickInterval : MonoBehaviour
{
    public float interval = 1f;

    private Button _button;

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    void OnEnable()
    {
        _button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        _button.onClick.RemoveListener(OnClick);
        CancelInvoke("Recover");
        _button.interactable = true;
    }

    private void OnClick()
    {
        _button.interactable = false;
        Invoke("Recover", interval);
    }

    private void Recover()
    {
        _button.interactable = true;
    }
}
