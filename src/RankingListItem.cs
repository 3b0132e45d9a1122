/*
 * Fills one ranking-list row from a record object: the rank and its frame art, an avatar loaded
 * asynchronously, the reward, the praise count, medals, a score or stage, and the praise button's
 * state for the chosen day. A praise click is forwarded with the row's data to the handler given
 * to Init. Init must run before GetUID or GetItemData, which read the stored record.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingListItem : MonoBehaviour
{
    public Text rankText;
    public Image photoFrameImage;
    public Image photoNumBgImage;
    public Image photo;
    public Image[] medalGroup;
    public Text numText;
    public Text coinText;
    public Text praiseText;

    public Button praiseBtn;
    public Image praiseBtnIcon;

    public Sprite avatarDefaultS;
    public Sprite spPraiseBtnH;
    public Sprite spPraiseBtnL;

    public Sprite[] photoFrameAS;
    public Sprite[] photoNumBgAS;

    private JSONObject _itemData;

    private IOnClickRankingListItemBtn _clickHandler;

    public void Init(JSONObject itemData,RankingListUI.DayStatus dayStatus , IOnClickRankingListItemBtn clickHandler)
    {
        _itemData = itemData;
        _clickHandler = clickHandler;
        // rank
        if (Constant.IsNumber(itemData["rank"].str))
        {
            var rank = itemData["rank"].ToInt();
            rankText.text = rank.ToString();

            // Ranks 1 to 3 use sprite indexes 0 to 2 and any higher rank uses the last sprite. For
            // example, rank 2 gets index 1 and rank 7 gets the last entry. The arrays therefore
            // hold the top-three art first and the general art last.
            photoFrameImage.sprite = photoFrameAS[rank <= 3 ? rank - 1 : photoFrameAS.Length - 1];
            photoNumBgImage.sprite = photoNumBgAS[rank <= 3 ? rank - 1 : photoNumBgAS.Length - 1];
        }
        else
        {
            // A non-numeric rank is shown as text with the general frame.
            rankText.text = itemData["rank"].str;

            photoFrameImage.sprite = photoFrameAS[photoFrameAS.Length - 1];
            photoNumBgImage.sprite = photoNumBgAS[photoNumBgAS.Length - 1];
        }
        
        photoFrameImage.SetNativeSize();
        photoNumBgImage.SetNativeSize();
        // avatar
        var avatarUrl = itemData["avatar"].str;
        if (Constant.IsNullStr(avatarUrl))
        {
            photo.sprite = avatarDefaultS;
        }
        else
        {
            // The image arrives later, so the callback checks photo first. Unity reports a
            // destroyed component as null, which keeps a row removed in the meantime from being
            // touched.
            SentManager.GetInstance().LoadImageByURL(avatarUrl, (Sprite s) =>
            {
                if (photo != null)
                {
                    photo.sprite = s;
                }
               
            });
        }

        // 金币
        coinText.text = itemData["reward"].ToString();

        // 赞
        praiseText.text = itemData["praise"].ToString();

        //medalGroup
        for (var i = 0; i < medalGroup.Length; i++)
        {
            if (i < itemData["medals"].Count)
            {
                medalGroup[i].gameObject.SetActive(true);
                medalGroup[i].sprite = GameCtrl.GetInstance().GetMedalSprite(itemData["medals"][i]["medal"].str, itemData["medals"][i]["level"].ToInt(), false);
                medalGroup[i].SetNativeSize();
            }
            else
            {
                medalGroup[i].gameObject.SetActive(false);
            }
        }

        // num
        if (itemData.HasField("score"))
        {
            numText.text = itemData["score"].ToString() + "分";
        }
        else if (itemData.HasField("stage"))
        {
            numText.text = itemData["stage"].ToString() + "关";
        }

        // praise status
        if (itemData["is_praise"].b)
        {
            ShowPraised();
        }
        else
        {
            ShowPraise();
        }
        
        // For today the button is usable only if the player has not praised yet; for yesterday it
        // is always disabled with the low sprite. Any other status throws.
        switch (dayStatus)
        {
            case RankingListUI.DayStatus.TODAY:
                praiseBtn.enabled = !itemData["is_praise"].b;
                praiseBtn.gameObject.SetActive(true);
                praiseText.gameObject.SetActive(true);
                break;
            case RankingListUI.DayStatus.YESTERDAY:
                praiseBtn.enabled = false;
                praiseBtnIcon.sprite = spPraiseBtnL;
                praiseBtnIcon.SetNativeSize();
                break;
            default:
                throw new System.Exception("Unsupported sign in status.");
        }        
    }

    public string GetUID()
    {
        return _itemData["uid"].ToString();
    }

    /// <summary>
    /// Throws when the reward object is null, JSON null or has no keys. Otherwise it checks that a
    /// reward name can be found, and the name itself is not kept.
    /// </summary>
    private void SetRewardInfo(JSONObject rewardJson)
    {
        // check api rewardJson
        if (rewardJson == null || rewardJson.IsNull)
        {
            throw new System.Exception("reward info error.");
        }

        if (rewardJson.keys.Count <= 0)
        {
            throw new System.Exception("reward info error.");
        }

        GetRewardName(rewardJson);
    }

    private string GetRewardName(JSONObject rewardJson)
    {
        // Picks the first key other than "paysign". For example, keys paysign and coin give
        // "coin", and an object with only paysign throws.
        var nameList = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(rewardJson.keys, s => { return !s.Equals("paysign"); }));

        if (nameList.Count <= 0)
        {
            throw new System.Exception("reward info error.");
        }

        return nameList[0];
    }

    private void SetOtherInfo(JSONObject itemData)
    {
        var showCycleCount = itemData["show_cycle_count"].i;

    }

    private void ShowPraise()
    {
        praiseBtnIcon.sprite = spPraiseBtnH;
        praiseBtnIcon.SetNativeSize();
        // Removing old listeners first keeps a reused row from calling the handler more than once
        // per click.
        praiseBtn.onClick.RemoveAllListeners();
        praiseBtn.onClick.AddListener(OnClickePraise);
        praiseBtn.enabled = true;
    }

    private void ShowPraised()
    {
        praiseBtnIcon.sprite = spPraiseBtnL;
        praiseBtnIcon.SetNativeSize();
        praiseBtn.enabled = false;
    }

    private void OnClickePraise()
    {
        // Passes the row's record, its GameObject and false to the handler; with no handler set,
        // the click does nothing.
        _clickHandler?.ToPraise(_itemData, gameObject, false);
    }

    public JSONObject GetItemData()
    {
        return _itemData;
    }

    public void PraiseCallBack(int addCoinNum)
    {
    }
}
