/*
 * Lays out a toast with an optional title and a message. Each text fits its preferred width up to
 * a cap, and the toast fades three seconds after it is enabled. Init sizes both texts, then refits
 * the toast around them. DoClose tweens the CanvasGroup alpha from 1 to 0 over 0.4 seconds, then
 * asks GameCtrl to close the toast object.
 */
using UnityEngine;
using UnityEngine.UI;
public class ToastUI : MonoBehaviour
{
    public int titleMaxWidth;
    public int contentMaxWidth;

    public Text textTitle;
    public Text textContent;
    public GameObject toast;
    public void Init(string msg, string title = "")
    {
        // The default empty title hides the title text, which leaves a message-only toast.
        SetText(ref textTitle,title,ref titleMaxWidth);
        SetText(ref textContent, msg, ref contentMaxWidth);

        // The toast is rebuilt and refit after both texts are sized, so its width follows theirs.
        LayoutRebuilder.ForceRebuildLayoutImmediate(toast.GetComponent<RectTransform>());
        textTitle.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        textContent.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        toast.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }

    private void OnEnable()
    {
        // The timer restarts on every enable, so each showing lasts three seconds before fading.
        Invoke(nameof(DoClose), 3f);
    }
    private void SetText(ref Text textCtrl, string textStr, ref int maxWidth)
    {
        if (textStr != "")
        {
            textCtrl.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            textCtrl.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            textCtrl.text = textStr;
            // Example: with a cap of 400 and a preferred width of 520, fitting stops and the width
            // is fixed at 400. With a preferred width of 300, the text keeps fitting to 300.
            if (textCtrl.preferredWidth > maxWidth)
            {
                textCtrl.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                textCtrl.GetComponent<RectTransform>().sizeDelta = new Vector2(maxWidth, 0);
            }
            textCtrl.gameObject.SetActive(true);
        }
        else
        {
            textCtrl.gameObject.SetActive(false);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(textCtrl.rectTransform);
    }

    private void DoClose() {
        LeanTween.value(toast, (val)=> {
            toast.GetComponent<CanvasGroup>().alpha = val;
        },1f,0f,0.4f).setEaseOutQuart().setOnComplete(()=> {
            // The close request runs only after the fade completes.
            GameCtrl.GetInstance().CloseToastUI(toast);
        });
    }
}
