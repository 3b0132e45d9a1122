/*
 * Plain data holder with no logic: nine ad occasions, each an int delay field paired with a float
 * rate field sharing its name prefix.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InsterAdConfig
{
    public int success_ad_delay;
    public float success_ad_rate;

    public int success_reward_ad_delay;
    public float success_reward_ad_rate;

    public int fail_ad_delay;
    public float fail_ad_rate;

    public int revive_ad_delay;
    public float revive_ad_rate;

    public int restart_ad_delay;
    public float restart_ad_rate;

    public int stage_reward_ad_delay;
    public float stage_reward_ad_rate;

    public int medal_reward_ad_delay;
    public float medal_reward_ad_rate;

    public int open_onlienred_ad_delay;
    public float open_onlienred_ad_rate;

    public int onlienred_reward_ad_delay;
    public float onlienred_reward_ad_rate;

}
