/*
 * Loads the privacy-policy text from Resources, fills its {gamename} placeholder, and wires the
 * close button on enable, removing listeners on disable so they don't accumulate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyUI : MonoBehaviour
{
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;

    void OnEnable()
    {
        closeBtns.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().ClosePrivacyPolicyUI();
        });

        infoText.text = Resources.Load<TextAsset>("Data/privacyPolicy").text.Replace("{gamename}","弹球消消消");
    }

    void OnDisable()
    {
        closeBtns.onClick.RemoveAllListeners();
    }
}
