/*
 * Shows a coin reward amount and runs the stored close callback whenever the object is disabled,
 * so hiding it by any means counts as closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TaskSpecialInCompleteUI : MonoBehaviour
{
    public Text rewardNumText;
    public Button closeBtn;
    public Button rewardBtn;

    Action onCloseCallback;
    public void Init(int coinNum,Action _onCloseCallback) {
        onCloseCallback = _onCloseCallback;
        // For example, 20 shows "金币： +20".
        rewardNumText.text = "金币： +"+ coinNum;
    }
    void Start()
    {
    }

    private void OnDisable()
    {
        // The callback stays set after it runs, so each later disable calls it again.
        if (onCloseCallback != null) {
            onCloseCallback();
        }
    }
}
