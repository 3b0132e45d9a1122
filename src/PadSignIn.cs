/*
 * Builds the sign-in pad from a JSON array. Each child of the list is filled from the entry at the
 * same index, using a reward name, type and count taken from the entry's "reward" object and a
 * status mapped from 0, 1 or 2. When signedIn is true, the main button shows the signed-in sprite
 * and is disabled. Otherwise the button is bound to the first entry with status 1, and a click
 * requests the reward config for that entry's "pos" and opens the receive UI. Null or malformed
 * data throws instead of being skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class PadSignIn : MonoBehaviour
{
    public Button btnSignIn;
    public GameObject objSignInList;
    public Sprite spBgSignIn;
    public Sprite spBgSignedIn;

    public void Init(JSONObject signInData, bool signedIn)
    {
        for (int i = 0; i < objSignInList.transform.childCount; i++)
        {
            var signInItem = objSignInList.transform.GetChild(i);
            // Children beyond the data are hidden; the button is still set up below.
            if (i >= signInData.Count)
            {
                signInItem.gameObject.SetActive(false);
                continue;
            }

            var itemData = signInData[i];
            // The reward name is the first key that is not "paysign". For example, {"coin":50}
            // gives "coin".
            var rewardName = GetRewardName(itemData["reward"]);
            var rewardType = GetRewardType(rewardName);
            // Reads the integer stored under that key, so {"coin":50} gives RewardType.Coin with a
            // count of 50.
            var rewardNum = (int)itemData["reward"][rewardName].i;
            signInItem.GetComponent<SignInItem>().Init(itemData["name"].str, rewardType, rewardNum, GetStatus((int)itemData["status"].i));
        }

        if (signedIn)
        {
            ShowSignedInBtn();
        }
        else
        {
            // If no entry has status 1, this returns null and ShowSignInBtn throws. The
            // not-signed-in case therefore needs a waiting entry.
            var signInInfo = FindWatingSignInInfo(signInData);
            ShowSignInBtn(signInInfo);
        }

    }

    /// <summary>
    /// Drops the click closure that holds the previous signInInfo. A later Init binds a fresh one.
    /// </summary>
    private void OnDisable()
    {
        btnSignIn.onClick.RemoveAllListeners();
    }

    private void ShowSignedInBtn()
    {
        btnSignIn.GetComponent<Image>().sprite = spBgSignedIn;
        btnSignIn.GetComponent<Image>().SetNativeSize();
        // Disabling the Button component keeps it visible but stops clicks.
        btnSignIn.enabled = false;
    }

    private void ShowSignInBtn(JSONObject signInInfo)
    {
        if (signInInfo == null || signInInfo.IsNull)
        {
            throw new Exception("sign in data error.");
        }

        btnSignIn.GetComponent<Image>().sprite = spBgSignIn;
        btnSignIn.GetComponent<Image>().SetNativeSize();
        btnSignIn.enabled = true;

        // Clearing first keeps repeated Init calls from stacking several sign-in handlers.
        btnSignIn.onClick.RemoveAllListeners();
        btnSignIn.onClick.AddListener(delegate ()
        {
            ToSignIn(signInInfo);
        });

    }

    private void ToSignIn(JSONObject signInInfo)
    {
        var pos = signInInfo["pos"].str;
        // The callback opens the receive UI with the "signIn" source once the reward config
        // arrives for this entry's "pos".
        RequestUtils.GetRewardType(signInInfo["pos"].str, (conf) =>
        {
            GameCtrl.GetInstance().OpenReceiveUI(conf, "signIn");
        });
    }

    /// <summary>
    /// Throws when the reward is null, has no keys, or has only the "paysign" key. Otherwise it
    /// returns the first remaining key in the JSON's key order.
    /// </summary>
    private string GetRewardName(JSONObject rewardJson)
    {
        if (rewardJson == null || rewardJson.IsNull)
        {
            throw new Exception("reward info error.");
        }
        if (rewardJson.keys.Count <= 0)
        {
            throw new Exception("reward info error.");
        }
        var rewardNames = rewardJson.keys.Where(s => !s.Equals("paysign")).ToList();//排除钱包处，存放支付标记字段
        if (rewardNames.Count <= 0)
        {
            throw new Exception("reward info error.");
        }
        return rewardNames[0];
    }

    /// <summary>
    /// Only these four names are accepted. Any other reward name throws.
    /// </summary>
    private SignInItem.RewardType GetRewardType(string rewardName)
    {
        switch (rewardName)
        {
            case "gold":
                return SignInItem.RewardType.Gold;
            case "coin":
                return SignInItem.RewardType.Coin;
            case "rainbow":
                return SignInItem.RewardType.Rainbow;
            case "bomb":
                return SignInItem.RewardType.Bomb;
            default:
                throw new Exception("Unsupported receive type.");
        }
    }

    /// <summary>
    /// The server codes do not follow the enum's declaration order (SignedIn is 0 there), which is
    /// why the integer is mapped case by case instead of being cast.
    /// </summary>
    private SignInItem.Status GetStatus(int status)
    {
        switch (status)
        {
            case 0:
                return SignInItem.Status.CantSignIn;
            case 1:
                return SignInItem.Status.WatingSignIn;
            case 2:
                return SignInItem.Status.SignedIn;
            default:
                throw new Exception("Unsupported sign in status.");
        }
    }

    /// <summary>
    /// Returns the first entry whose raw status is 1, the code GetStatus maps to WatingSignIn. It
    /// returns null when none exists and throws on missing data.
    /// </summary>
    private JSONObject FindWatingSignInInfo(JSONObject signInData)
    {
        if (signInData == null || signInData.IsNull)
        {
            throw new Exception("sign in data error.");
        }

        for (int i = 0; i < signInData.Count; i++)
        {
            var item = signInData[i];
            if (item["status"].i == 1)
            {
                return item;
            }
        }

        return null;
    }
}
