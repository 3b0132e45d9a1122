/*
 * Keeps the user header of the withdraw screen current: name, avatar, coin count, money estimate
 * and exchange rate. Each is updated by its own EventBus event while the object is enabled. On
 * enable and after a successful login, it checks the login state and shows either the user's
 * details or the WeChat login button with the default avatar. The login button closes the withdraw
 * UI and opens the WeChat loading UI on the withdraw UI's transform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PadUserInfo : MonoBehaviour
{
    public Text textUserName;
    public Text textCoin;
    public Text textMoney;
    public Text textMoneyDesc;
    public Image imgAvatar;
    public Button btnLoginWx;
    public GameObject objCoinInfo;
    public Sprite spDefaultAvatar;

    private void OnEnable()
    {
        ResetUserInfo();
        EventBus.GetInstance().AddListener(EventDef.UPDATE_USER_WX_INFO, OnUpdateUserWxInfo);
        EventBus.GetInstance().AddListener(EventDef.UPDATE_USER_COIN, OnUpdateCoin);
        EventBus.GetInstance().AddListener(EventDef.UPDATE_USER_MONEY, OnUpdateMoney);
        EventBus.GetInstance().AddListener(EventDef.UPDATE_MONEY_EXCHANGE_RATE, OnUpdateMoneyExchangeRate);
        EventBus.GetInstance().AddListener(EventDef.WX_LOGIN_SUCCESS, OnLoginSuccess);
        EventBus.GetInstance().AddListener(EventDef.WX_LOGIN_FAIL, OnLoginFail);

        btnLoginWx.onClick.AddListener((() =>
        {
            Debug.Log("OnClickedLoginWX");
            GameCtrl.GetInstance().CloseWithdrawUI();
            GameCtrl.GetInstance().OpenWXLoadingUI(GameCtrl.GetInstance().withdrawUI.transform);
        }));
    }

    private void OnDisable()
    {
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_USER_WX_INFO, OnUpdateUserWxInfo);
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_USER_COIN, OnUpdateCoin);
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_USER_MONEY, OnUpdateMoney);
        EventBus.GetInstance().RemoveListener(EventDef.UPDATE_MONEY_EXCHANGE_RATE, OnUpdateMoneyExchangeRate);
        EventBus.GetInstance().RemoveListener(EventDef.WX_LOGIN_SUCCESS, OnLoginSuccess);
        EventBus.GetInstance().RemoveListener(EventDef.WX_LOGIN_FAIL, OnLoginFail);
        btnLoginWx.onClick.RemoveAllListeners();
    }
    
    private void OnUpdateUserWxInfo(object param)
    {
        JSONObject data = (JSONObject)param;
        SetUserInfo(data);
    }

    private void OnUpdateMoney(object param)
    {
        // The payload must be a boxed float here. The coin and rate handlers use Convert.ToInt32,
        // so they accept any convertible number.
        float money = (float)param;
        textMoney.text = "≈" + Constant.ToFixedFloor(money, 2) + "元";
    }

    private void OnUpdateCoin(object param)
    {
        int coin = Convert.ToInt32(param);
        textCoin.text = coin + "";
        // Relaid out so the coin area resizes to the new text width. The count is also written
        // back to GameMain.CoinNum.
        LayoutRebuilder.ForceRebuildLayoutImmediate(objCoinInfo.GetComponent<RectTransform>());
        objCoinInfo.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        GameMain.GetInstance().CoinNum = coin;
    }
    
    private void OnUpdateMoneyExchangeRate(object param)
    {
        int rate = Convert.ToInt32(param);
        textMoneyDesc.text = rate + "金币=1元";
    }

    private void OnLoginSuccess(object param)
    {
        ResetUserInfo();
    }
    
    private void OnLoginFail(object param)
    {
        GameCtrl.GetInstance().OpenToastUI("登录失败");
    }

    /// <summary>
    /// Logged-in users get their stored info and the name label. Others see the login button and
    /// the default avatar, with the old name left hidden.
    /// </summary>
    private void ResetUserInfo()
    {
        if (SentManager.GetInstance().IsLogin())
        {
            JSONObject data = SentManager.GetInstance().GetUserInfo();
            SetUserInfo(data);
            btnLoginWx.gameObject.SetActive(false);
            textUserName.gameObject.SetActive(true);
        }
        else
        {
            btnLoginWx.gameObject.SetActive(true);
            textUserName.gameObject.SetActive(false);
            imgAvatar.sprite = spDefaultAvatar;
        }
    }

    /// <summary>
    /// Missing or empty fields leave the current UI untouched, except an empty avatar, which
    /// restores the default sprite. The avatar loads asynchronously, so the callback checks that
    /// the image still exists and that the sprite is not null.
    /// </summary>
    private void SetUserInfo(JSONObject jo)
    {
        if (jo == null || jo.IsNull)
        {
            return;
        }

        if (jo["nickname"] != null && !jo["nickname"].IsNull && jo["nickname"].str != "")
        {
            textUserName.text = jo["nickname"].str;
        }

        if (jo["avatar"] != null && !jo["avatar"].IsNull && jo["avatar"].str != "")
        {
            SentManager.GetInstance().LoadImageByURL(jo["avatar"].str, 
                (s) =>
                {
                    if (s != null && imgAvatar != null)
                    {
                        imgAvatar.sprite = s;
                    }
                });            
        }
        else
        {
            imgAvatar.sprite = spDefaultAvatar;
        }
    }
}
