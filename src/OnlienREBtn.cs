/*
 * Drives a countdown button. Init hides it when GameMain's isApprove flag is set or the timer is
 * -1. Otherwise it shows the button, disables its Button and tweens the label from the given
 * seconds down to zero. It then enables clicking and starts a shake on imageGroup through
 * GameMain. Hide stops both the countdown tween and the shake before deactivating. SetPos stores a
 * string and returns this for chaining.
 */
using UnityEngine;
using UnityEngine.UI;
public class OnlienREBtn : MonoBehaviour
{
    /// <summary>
    /// Seconds the countdown started from; only Init assigns it, so it does not drop while the
    /// tween runs.
    /// </summary>
    [HideInInspector]public float timer;
    public Text timerText; 
    private string pos;
    public string Pos
    {
        get
        {
            return pos;
        }
        set
        {
            pos = value;
        }
    }

    private void Show()
    {
        this.gameObject?.SetActive(true);
    }

    public void Hide()
    {
        StopMeituanBtnAnimation();
        // Cancelling the countdown keeps its completion callback from re-enabling the button after
        // it is hidden.
        LeanTween.cancel(base.gameObject);
        this.gameObject?.SetActive(false);
    }

    float flutterR = 10;
    float flutterTime = 2;

    public OnlienREBtn SetPos(string _pos)
    {
        this.Pos = _pos;
        return this;
    }

    public Transform imageGroup;

    public void Init(float _timer)
    {
        if(GameMain.GetInstance().isApprove)// 过审
        {
            Hide();
            return;
        }
        // 隐藏
        if (_timer == -1)
        {
            Hide();
            return;
        }
        // 显示
        Show();
        timer = _timer;
        timerText.text = Constant.FormatTime(_timer);

        StopMeituanBtnAnimation();
        // Clicks stay blocked until the countdown completes.
        this.transform.GetComponent<Button>().enabled = false;
            
        // Replaces any running countdown, so calling Init again restarts it from _timer.
        LeanTween.cancel(gameObject);
        // Tweens from timer to 0 over timer seconds, so the label falls one second per second;
        // Init(90) counts from 90 to 0 in 90 s.
        LeanTween.value(base.gameObject, (float f) =>
        {
            timerText.text = Constant.FormatTime(f);
        }, timer, 0, timer).setOnComplete(() =>
        {
            timerText.text = "可领取";
            this.transform.GetComponent<Button>().enabled = true;
            StartMeituanBtnAnimation();
        });
    }

    public void StartMeituanBtnAnimation()
    {
        GameMain.GetInstance().StartShakingAnimation(imageGroup);
    }

    public void StopMeituanBtnAnimation()
    {
        GameMain.GetInstance().StopShakingAnimation(imageGroup);
    }
}
