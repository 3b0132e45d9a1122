/*
 * Animates a turntable entry button with LeanTween. It rotates the child named turntableIn
 * endlessly, one turn every 2 seconds. It also pulses a red dot in pairs separated by 2-second
 * pauses. PlayTurntableBtnAllAnimation stops the rotation, resets the pulse counters and starts
 * the rotation again. The stop methods cancel tweens on their objects and reset scale.
 */
using UnityEngine;

public class TurntableButton : MonoBehaviour
{
    public GameObject radDot; 
    public GameObject turntable;

    private int  radDotN1 = 0;
    private int radDotPulseCount = 0;

    // 摇晃动画
    public void PlayTurntableBtnAllAnimation()
    {
        StopTurntableBtnAllAnimation();
        radDotN1 = 0;
        radDotPulseCount = 0;
        PlayBtnTAnimation();
    }

    public void StopTurntableBtnAllAnimation()
    {
        StopBtnTAnimation();
    }
    public void PlayBtnTAnimation()
    {
        // setRepeat(-1) repeats the 360-degree turn about Vector3.back until the tween is
        // cancelled.
        LeanTween.rotateAround(turntable.transform.Find("turntableIn").gameObject, Vector3.back, 360, 2f).setRepeat(-1);
    }

    public void StopBtnTAnimation()
    {
        // Tweens are cancelled on both the turntable and its turntableIn child, because the
        // rotation is bound to the child.
        LeanTween.cancel(turntable.gameObject);
        LeanTween.cancel(turntable.transform.Find("turntableIn").gameObject);
        turntable.transform.localScale = Vector3.one;
    }

    public void PlayRadDotAnimation()
    {
        // Each pulse grows to 1.2x in 0.05 s and shrinks back in 0.1 s, then schedules the next
        // one.
        LeanTween.scale(radDot.gameObject, Vector3.one * 1.2f, 0.05f).setOnComplete(() =>
        {
            LeanTween.scale(radDot.gameObject, Vector3.one, 0.1f).setOnComplete(() =>
            {
                // radDotPulseCount alternates pulses: even counts restart at once, odd counts wait
                // 2 seconds, giving a double pulse then a pause.
                if(radDotPulseCount % 2 == 1)
                LeanTween.delayedCall(radDot.gameObject, 2f, () =>
                {
                    PlayRadDotAnimation();
                });
                else
                {
                    PlayRadDotAnimation();
                }
                // The increment follows the branch, so a pulse that sees count 1 is followed by
                // the pause and the counter moves on to 2.
                radDotPulseCount++;
            });
        });
    }

    public void StopRadDotAnimation()
    {
        LeanTween.cancel(radDot.gameObject);
        radDot.transform.localScale = Vector3.one;
        // Stopping hides the dot as well as resetting its scale.
        radDot.gameObject.SetActive(false);
    }
}
