/*
 * Holds one AudioSource, created if the object lacks one, and plays each clip as a one-shot. The
 * pin volume comes from the speed it is given, and the merge clip is picked by the streak count.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource on its object. Sound is switched off by
/// deactivating the object (GameMain.IsAudio), and nothing plays while it is inactive.
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    public AudioClip pinClip;
    public AudioClip bombClip;
    public AudioClip coinClip;
    public AudioClip failClip;
    public AudioClip targetBallClip;
    public AudioClip successClip;
    // 连续合成第n次播放第n个音效，超出则用最后一个
    public AudioClip[] mergeClips;
    // 碰撞时两球速度点积乘以此值为音量
    const float PIN_VOLUME_RATE = 0.01f;

    private AudioSource audioSource;

    /// <summary>
    /// This is set only by Init, so GetInstance returns null until Init has run.
    /// </summary>
    private static AudioCtrl instance = null;

    public static AudioCtrl GetInstance()
    {
        return instance;
    }

    public void Init()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void PlayPinAudio(float v)
    {
        // The volume is |v| * 0.01, clamped to 0–1. For example, v = 50 gives 0.5, and v = -250
        // gives 1.
        Play(pinClip, Mathf.Clamp01(Mathf.Abs(v) * PIN_VOLUME_RATE));
    }

    public void PlayBombAudio()
    {
        Play(bombClip);
    }

    public void PlayCoinAudio()
    {
        Play(coinClip);
    }

    public void PlayFailAudio()
    {
        Play(failClip);
    }

    public void PlayTargetBallAudio()
    {
        Play(targetBallClip);
    }

    public void PlaySuccessAudio()
    {
        Play(successClip);
    }

    public void PlayMergeAudio(int continueMergeNum)
    {
        if (mergeClips.Length == 0)
        {
            return;
        }
        // The count is clamped to 1..Length and then made zero-based. With four clips, 0 or 1
        // plays clip 0, 3 plays clip 2, and 6 plays clip 3.
        Play(mergeClips[Mathf.Clamp(continueMergeNum, 1, mergeClips.Length) - 1]);
    }

    private void Play(AudioClip clip, float volume = 1f)
    {
        // Only this object's own active flag is checked, not whether its parents are active.
        if (!gameObject.activeSelf)
        {
            return;
        }
        audioSource.PlayOneShot(clip, volume);
    }
}
