/*
 * Shows the agreement text loaded from Resources at Data/userAgreement, with every {gamename}
 * placeholder replaced, and wires the close button to GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAgreementUI : MonoBehaviour {
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;
    void OnEnable() {
        closeBtns.onClick.AddListener(() => {
            GameCtrl.GetInstance().CloseUserAgreementUI();
        });

        infoText.text = Resources.Load<TextAsset>("Data/userAgreement").text.Replace("{gamename}", "弹球消消消");
    }
    private void OnDisable() {
        closeBtns.onClick.RemoveAllListeners();
    }
}
