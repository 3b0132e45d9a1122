/*
 * Most of this class opens and closes UI panels that sit as children of GameMain's uI2Canvas. Init
 * sets the static instance and looks up each panel by name, and most of them also go into
 * someUIList. A typical Open method passes parameters to the panel's own component, activates the
 * panel and calls GameMain.PauseAllBallMove; the matching Close method deactivates it and calls
 * PlayAllBallMove. Some opens also run an ad check, a SendHeart request, or a slide or scale
 * tween. The nested Handlers class keeps string-keyed callbacks in eventDictionary, and the sprite
 * lookups turn medal levels and star rates into indexes of arrays set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
public class GameCtrl : MonoBehaviour
{
    /// <summary>
    /// Only Init assigns this. Until Init runs, GetInstance returns null and every Handlers static
    /// method throws on its eventDictionary access.
    /// </summary>
    static GameCtrl instance;
    public Sprite[] targetBallColorS, ballColorS, hightLightsS;
    public Color[] numBallColors;
    public Material[] numBallShadowMaterials;
    public Sprite[] rateImageLSA, rateImageHSA;
    /// <summary>
    /// GetMedalSprite reads the ...MedalSSA arrays when isBig is false and the ...MedalLSA arrays
    /// on the next line when it is true. Both sets are read from the end, so the level-1 sprite
    /// must be each array's last element.
    /// </summary>
    public Sprite[] merge2MedalSSA, merge3MedalSSA, merge4MedalSSA, riseMedalSSA, timerMedalSSA;
    public Sprite[] merge2MedalLSA, merge3MedalLSA, merge4MedalLSA, riseMedalLSA, timerMedalLSA;
    public GameObject settingUI, loadingUI, wXLoadingUI;
    /// <summary>
    /// Hidden in the inspector because Init replaces all four with children of uI2Canvas found by
    /// name.
    /// </summary>
    [HideInInspector]
    public GameObject successUI, simpleSuccessUI, failUI, simpleFailUI;
    /// <summary>
    /// Init replaces most of these with children found by name, so inspector values for those are
    /// lost. myInfoUI, taskSpecialUI and taskSpecialInCompleteUI are not looked up in Init and keep
    /// whatever the inspector set.
    /// </summary>
    public GameObject luckyTurntableUI, errorInfoUI, receiveCompleteUI, buyPropUI, inviteUI, inviteRecordUI, inviteHelpUI, shareUI,
        howToPlayUI, howToPlay2UI, receiveUI, userAgreementUI, privacyPolicyUI, protectionGuidelinesUI, restartUI, poolGoldUI, caskUI, goldRecordUI, withdrawalsRecordUI,
        myInfoUI, taskUI, rankingListUI, taskSpecialUI, taskSpecialInCompleteUI, readyUI, gameOverUI, quitUI, withdrawUI,
        rankingGoldRecordUI, flyBoxUI, redEnvelopeUI, signoutUI, accountCancellationUI, guideMask;
    /// <summary>
    /// A fresh copy of this prefab is made on each OpenToastUI call; toastBannerUIPrf is used the
    /// same way by OpenToastBannerUI.
    /// </summary>
    public GameObject toastUIPrf;
    public GameObject toastBannerUIPrf;
    /// <summary>
    /// Holds the toast most recently made by OpenToastUI. It is destroyed when the next toast
    /// opens, so at most one such toast exists at a time; banners are not tracked here.
    /// </summary>
    GameObject laseToastUI;
    /// <summary>
    /// Filled in Init. HasOpenSomeUI checks these panels and CloseAllSomeUI closes them; guideMask
    /// is left out.
    /// </summary>
    List<GameObject> someUIList = new List<GameObject>();//常驻就行的
    /// <summary>
    /// Maps an event key to its listener. Handlers.AddStaticListener fills it, and
    /// InvokeKeyAndRemove or RemoveListener empty it.
    /// </summary>
    public Dictionary<string, Handlers> eventDictionary = new Dictionary<string, Handlers>();
    /// <summary>
    /// Holds one key's success and fail callbacks and the JSON passed in at registration. The
    /// static helpers reach the registry through GetInstance, so they only work after Init.
    /// </summary>
    public class Handlers//事件监听 类
    {
        private string key;
        public JSONObject data;//透传数据
        public string type;//开奖类型透传 ForecastType key透传
        public Action<string> successCallback;
        public Action<string> failCallback;
        /// <summary>
        /// Runs only the success callback. A null callback is skipped, so a listener registered
        /// without one does nothing.
        /// </summary>
        public void Invoke(string data)
        {
            if (successCallback != null)
            {
                successCallback(data);
            }
        }
        /// <summary>
        /// The failure-side counterpart of Invoke. It calls failCallback and skips it when it is
        /// null.
        /// </summary>
        public void ErrorInvoke(string error)
        {
            if (failCallback != null)
            {
                failCallback(error);
            }
        }
        /// <summary>
        /// One-shot dispatch: it returns true after firing the listener and removing it, and false
        /// when the key is absent. Removal happens after the callback. So if the callback registers
        /// the same key again, AddStaticListener sees the old entry and returns without adding, and
        /// then the old entry is removed, leaving nothing registered.
        /// </summary>
        public static bool InvokeKeyAndRemove(string key, string data = null)
        {
            if (GameCtrl.GetInstance().eventDictionary.TryGetValue(key, out var handlers))
            {
                handlers.Invoke(data);
                GameCtrl.GetInstance().eventDictionary.Remove(key);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fires the listener without removing it, so it fires again on each later call. An absent
        /// key is ignored without error.
        /// </summary>
        public static void InvokeKey(string key, string data = null)
        {
            if (GameCtrl.GetInstance().eventDictionary.TryGetValue(key, out var handlers))
            {
                handlers.Invoke(data);
            }
        }
        /// <summary>
        /// Removing a key that is not present does nothing, because Dictionary.Remove just returns
        /// false.
        /// </summary>
        public static void RemoveListener(string key)
        {
            GameCtrl.GetInstance().eventDictionary.Remove(key);
        }
        /// <summary>
        /// The first registration for a key wins. A later call with the same key leaves the
        /// existing entry untouched and drops the new callbacks and data, so call RemoveListener
        /// first to replace a listener.
        /// </summary>
        public static void AddStaticListener(string tempKey, Action<string> successCb, Action<string> failCb = null, JSONObject data = null)
        {
            //如果已经存在事件，则不再增加
            if (GameCtrl.GetInstance().eventDictionary.TryGetValue(tempKey, out var h))
            {
                return;
            }
            Handlers handlers = new Handlers();
            if (data != null)
            {
                handlers.data = data;
                // Only data that has a "type" field sets type; otherwise type stays null while
                // data is still stored.
                if (data.HasField("type"))
                {
                    handlers.type = data["type"].str;
                }
            }
            handlers.key = tempKey;
            handlers.successCallback = successCb;
            handlers.failCallback = failCb;
            GameCtrl.GetInstance().eventDictionary.Add(tempKey, handlers);
        }
    }
    public static GameCtrl GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Must run before any other member is used, because it sets instance and looks up every panel.
    /// transform.Find returns null for a missing child, so each name must exist directly under
    /// uI2Canvas; otherwise the .gameObject access throws and the panels after it stay unassigned.
    /// </summary>
    public void Init()
    {
        instance = this;
        settingUI = GameMain.GetInstance().uI2Canvas.transform.Find("SettingUI").gameObject;
        someUIList.Add(settingUI);
        loadingUI = GameMain.GetInstance().uI2Canvas.transform.Find("LoadingUI").gameObject;
        someUIList.Add(loadingUI);
        wXLoadingUI = GameMain.GetInstance().uI2Canvas.transform.Find("WXLoadingUI").gameObject;
        someUIList.Add(wXLoadingUI);
        successUI = GameMain.GetInstance().uI2Canvas.transform.Find("SuccessUI").gameObject;
        someUIList.Add(successUI);
        simpleSuccessUI = GameMain.GetInstance().uI2Canvas.transform.Find("SimpleSuccessUI").gameObject;
        someUIList.Add(simpleSuccessUI);
        failUI = GameMain.GetInstance().uI2Canvas.transform.Find("FailUI").gameObject;
        someUIList.Add(failUI);
        simpleFailUI = GameMain.GetInstance().uI2Canvas.transform.Find("SimpleFailUI").gameObject;
        someUIList.Add(simpleFailUI);
        luckyTurntableUI = GameMain.GetInstance().uI2Canvas.transform.Find("TurntableUI").gameObject;
        someUIList.Add(luckyTurntableUI);
        inviteUI = GameMain.GetInstance().uI2Canvas.transform.Find("InviteUI").gameObject;
        someUIList.Add(inviteUI);
        inviteRecordUI = GameMain.GetInstance().uI2Canvas.transform.Find("InviteRecordUI").gameObject;
        someUIList.Add(inviteRecordUI);
        inviteHelpUI = GameMain.GetInstance().uI2Canvas.transform.Find("InviteHelpUI").gameObject;
        someUIList.Add(inviteHelpUI);
        shareUI = GameMain.GetInstance().uI2Canvas.transform.Find("ShareUI").gameObject;
        someUIList.Add(shareUI);
        receiveCompleteUI = GameMain.GetInstance().uI2Canvas.transform.Find("ReceiveCompleteUI").gameObject;
        someUIList.Add(receiveCompleteUI);
        buyPropUI = GameMain.GetInstance().uI2Canvas.transform.Find("BuyPropUI").gameObject;
        someUIList.Add(buyPropUI);
        errorInfoUI = GameMain.GetInstance().uI2Canvas.transform.Find("ErrorInfoUI").gameObject;
        someUIList.Add(errorInfoUI);
        restartUI = GameMain.GetInstance().uI2Canvas.transform.Find("RestartUI").gameObject;
        someUIList.Add(restartUI);
        howToPlayUI = GameMain.GetInstance().uI2Canvas.transform.Find("HowToPlayUI").gameObject;
        someUIList.Add(howToPlayUI);
        howToPlay2UI = GameMain.GetInstance().uI2Canvas.transform.Find("HowToPlay2UI").gameObject;
        someUIList.Add(howToPlay2UI);
        receiveUI = GameMain.GetInstance().uI2Canvas.transform.Find("ReceiveUI").gameObject;
        someUIList.Add(receiveUI);
        privacyPolicyUI = GameMain.GetInstance().uI2Canvas.transform.Find("PrivacyPolicyUI").gameObject;
        someUIList.Add(privacyPolicyUI);
        protectionGuidelinesUI = GameMain.GetInstance().uI2Canvas.transform.Find("ProtectionGuidelinesUI").gameObject;
        someUIList.Add(protectionGuidelinesUI);
        userAgreementUI = GameMain.GetInstance().uI2Canvas.transform.Find("UserAgreementUI").gameObject;
        someUIList.Add(userAgreementUI);

        poolGoldUI = GameMain.GetInstance().uI2Canvas.transform.Find("PoolGoldUI").gameObject;
        someUIList.Add(poolGoldUI);
        // This finds the same "WithdrawUI" child that withdrawUI looks up further down. OpenCaskUI
        // and OpenWithdrawUI therefore show one object, and that object sits in someUIList twice.
        caskUI = GameMain.GetInstance().uI2Canvas.transform.Find("WithdrawUI").gameObject;
        someUIList.Add(caskUI);
        goldRecordUI = GameMain.GetInstance().uI2Canvas.transform.Find("GoldRecordUI").gameObject;
        someUIList.Add(goldRecordUI);
        withdrawalsRecordUI = GameMain.GetInstance().uI2Canvas.transform.Find("WithdrawalsRecordUI").gameObject;
        someUIList.Add(withdrawalsRecordUI);

        

        taskUI = GameMain.GetInstance().uI2Canvas.transform.Find("TaskUI").gameObject;
        someUIList.Add(taskUI);
        rankingListUI = GameMain.GetInstance().uI2Canvas.transform.Find("RankingListUI").gameObject;
        someUIList.Add(rankingListUI);
        readyUI = GameMain.GetInstance().uI2Canvas.transform.Find("ReadyUI").gameObject;
        someUIList.Add(readyUI);
        gameOverUI = GameMain.GetInstance().uI2Canvas.transform.Find("ScoreStatisticsUI").gameObject;
        someUIList.Add(gameOverUI);
        quitUI = GameMain.GetInstance().uI2Canvas.transform.Find("QuitUI").gameObject;
        someUIList.Add(quitUI);
        withdrawUI = GameMain.GetInstance().uI2Canvas.transform.Find("WithdrawUI").gameObject;
        someUIList.Add(withdrawUI);
        rankingGoldRecordUI = GameMain.GetInstance().uI2Canvas.transform.Find("RankingGoldRecordUI").gameObject;
        someUIList.Add(rankingGoldRecordUI);
        flyBoxUI = GameMain.GetInstance().uI2Canvas.transform.Find("FlyBoxUI").gameObject;
        someUIList.Add(flyBoxUI);
        redEnvelopeUI = GameMain.GetInstance().uI2Canvas.transform.Find("RedEnvelopeUI").gameObject;
        someUIList.Add(redEnvelopeUI);
        signoutUI = GameMain.GetInstance().uI2Canvas.transform.Find("SignoutUI").gameObject;
        someUIList.Add(signoutUI);
        accountCancellationUI = GameMain.GetInstance().uI2Canvas.transform.Find("AccountCancellationUI").gameObject;
        someUIList.Add(accountCancellationUI);
        // guideMask is not added to someUIList, so HasOpenSomeUI ignores it and CloseAllSomeUI
        // leaves it as it is.
        guideMask = GameMain.GetInstance().uI2Canvas.transform.Find("GuideMask").gameObject;
    }
    /// <summary>
    /// 获取勋章
    /// </summary>
    public Sprite GetMedalSprite(string medalKey, int level, bool isBig = false)
    {
        // The level counts back from the end of the chosen array. With 4 sprites, level 1 reads
        // index 3 and level 4 reads index 0. The level must be between 1 and the array length or
        // the indexing throws, and an unknown medalKey returns null.
        switch (medalKey)
        {
            case "merge2":
                return isBig ? merge2MedalLSA[merge2MedalLSA.Length - level] : merge2MedalSSA[merge2MedalSSA.Length - level];
            case "merge3":
                return isBig ? merge3MedalLSA[merge3MedalLSA.Length - level] : merge3MedalSSA[merge3MedalSSA.Length - level];
            case "merge4":
                return isBig ? merge4MedalLSA[merge4MedalLSA.Length - level] : merge4MedalSSA[merge4MedalSSA.Length - level];
            case "time_race":
                return isBig ? timerMedalLSA[timerMedalLSA.Length - level] : timerMedalSSA[timerMedalSSA.Length - level];
            case "improvement":
                return isBig ? riseMedalLSA[riseMedalLSA.Length - level] : riseMedalSSA[riseMedalSSA.Length - level];
            default:
                return null;
        }

    }
    public Sprite GetRateLSprite(int rate)
    {//大星
        //是0则是没有通关，用默认图片
        if (rate == 0)
            return rateImageLSA[0];
        // Rate n reads element n-1, so rate 3 reads index 2. A negative rate, or a rate above the
        // array length, throws IndexOutOfRangeException.
        return rateImageLSA[rate - 1];
    }
    public Sprite GetRateHSprite(int rate)
    {//小星
     //是0则是没有通关，用默认图片
        if (rate == 0)
            return rateImageHSA[0];
        // Same mapping as GetRateLSprite, applied to rateImageHSA.
        return rateImageHSA[rate - 1];
    }
    /// <summary>
    /// UI显示
    /// </summary>
    void UISibling(GameObject openUI, Transform clickUI)
    {
        // Moves openUI only when clickUI comes later among the siblings. For example, with openUI
        // at 2 and clickUI at 5, moving openUI to 5 shifts clickUI down to 4, so openUI is drawn
        // after, and therefore over, the clicked UI. With a null clickUI, or one that already
        // comes earlier, the order stays as it is.
        if (clickUI != null)
        {
            Debug.Log("--------------clickUI name " + clickUI.gameObject.name + "  " + clickUI.GetSiblingIndex());
            Debug.Log("--------------openUI name " + openUI.gameObject.name + "  " + openUI.transform.GetSiblingIndex());
            if (clickUI.GetSiblingIndex() > openUI.transform.GetSiblingIndex())
            {
                Debug.Log("--------------Siblin    ");
                openUI.transform.SetSiblingIndex(clickUI.GetSiblingIndex());
            }
            Debug.Log("--------------clickUI   name " + clickUI.gameObject.name + "   " + clickUI.GetSiblingIndex());
            Debug.Log("--------------openUI   name " + openUI.gameObject.name + "   " + openUI.transform.GetSiblingIndex());
        }
    }
    #region 一些约定关闭-开启UI
    public bool HasOpenSomeUI()
    {
        // Checks activeSelf, so a panel switched on counts as open even when a parent is inactive.
        foreach (var v in someUIList)
        {
            if (v.activeSelf == true)
            {
                return true;
            }
        }
        return false;
    }
    public void CloseAllSomeUI()
    {
        // Turns panels off directly without calling PlayAllBallMove, unlike the separate Close
        // methods.
        foreach (var v in someUIList)
        {
            if (v.activeSelf == true)
            {
                v.SetActive(false);
            }
        }
    }
    public void OpenSettingUI()
    {
        // The settings are read from GameMain on every open, before activation, so the panel shows
        // the current IsAudio, IsVidrator and Version values.
        SettingUI.UIParams uiP = new SettingUI.UIParams();
        uiP.isAudio = GameMain.GetInstance().IsAudio;
        uiP.isVidrator = GameMain.GetInstance().IsVidrator;
        uiP.version = GameMain.GetInstance().Version;
        settingUI.GetComponent<SettingUI>().Init(uiP);

        settingUI.gameObject.SetActive(true);
        // PauseAllBallMove here and PlayAllBallMove in CloseSettingUI wrap the panel's lifetime.
        // This class keeps no count, so closing any one panel resumes ball movement even while
        // another panel opened here is still showing.
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseSettingUI()
    {
        settingUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenWithdrawUI(Transform clickUI = null) {
        // Passing the tapped transform lets UISibling lift the panel above it before it appears.
        // The other Open methods that take clickUI work the same way.
        UISibling(withdrawUI, clickUI);
        withdrawUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseWithdrawUI() {
        withdrawUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenLoadingUI()
    {
        loadingUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseLoadingUI()
    {
        loadingUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenSuccessUI(SuccessUI.UIParams p)
    {
        // The interstitial ad check, using the success delay and rate from
        // DataManager.InsterAdConfig, runs before the panel is set up and shown.
        SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.success_ad_delay,
        DataManager.InsterAdConfig.success_ad_rate,
        "success_ad");

        successUI.GetComponent<SuccessUI>().Init(p);

        successUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseSuccessUI()
    {
        successUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenSimpleSuccessUI(SuccessUI.UIParams p)
    {
        // Reuses the SuccessUI component on a separate object and skips the ad check made in
        // OpenSuccessUI.
        simpleSuccessUI.GetComponent<SuccessUI>().Init(p);

        simpleSuccessUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseSimpleSuccessUI()
    {
        simpleSuccessUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }

    public void OpenFailUI(JSONObject data)
    {
        // Same ad check as OpenSuccessUI, with the fail delay and rate; OpenSimpleFailUI does not
        // make it.
        SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.fail_ad_delay,
        DataManager.InsterAdConfig.fail_ad_rate,
        "fail_ad");
        failUI.GetComponent<FailUI>().Init(data);

        failUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseFailUI()
    {
        failUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenSimpleFailUI(JSONObject data)
    {
        simpleFailUI.GetComponent<FailUI>().Init(data);

        simpleFailUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseSimpleFailUI()
    {
        simpleFailUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void SetLoadingProgress(float p)
    {
        // GetComponentInChildren without includeInactive finds components only on active objects,
        // so loadingUI must be active (after OpenLoadingUI) for this to find the Slider. The first
        // Slider found depth-first is used, and Slider clamps the value to its own min and max.
        loadingUI.transform.GetComponentInChildren<Slider>().value = p;
    }
    public void OpenLuckyTurntableUI()
    {
        luckyTurntableUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseLuckyTurntableUI()
    {
        luckyTurntableUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenInviteUI()
    {
        inviteUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseInviteUI()
    {
        inviteUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenInviteRecordUI()
    {
        inviteRecordUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseInviteRecordUI()
    {
        inviteRecordUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenInviteHelpUI(string avatarUrl, string inviteUrl)
    {
        inviteHelpUI.GetComponent<InviteHelpUI>().Init(avatarUrl, inviteUrl);
        inviteHelpUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseInviteHelpUI()
    {
        inviteHelpUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenShareUI(string avatarUrl, string inviteUrl)
    {
        shareUI.GetComponent<ShareUI>().Init(avatarUrl, inviteUrl);
        shareUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseShareUI()
    {
        shareUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public GameObject OpenToastUI(string msg, string title = "")
    {
        // DestroyImmediate removes the previous toast in the same frame, so two toasts from this
        // method never overlap. If that toast was already closed through CloseToastUI, Unity's
        // null check is true and this step is skipped.
        if (laseToastUI != null)
            GameObject.DestroyImmediate(laseToastUI);
        // Instantiating with the canvas as parent adds the toast as the last child, so it is drawn
        // above the panels.
        laseToastUI = GameObject.Instantiate(toastUIPrf, GameMain.GetInstance().uI2Canvas.transform);
        laseToastUI.GetComponent<ToastUI>().Init(msg,title);
        // The caller can pass this object to CloseToastUI. laseToastUI keeps pointing at it until
        // the next toast.
        return laseToastUI;
    }
    public GameObject OpenToastBannerUI(string msg)
    {
        // Banners are not tracked, so several can be on screen at once, each ending by itself.
        var banner = GameObject.Instantiate(toastBannerUIPrf, GameMain.GetInstance().uI2Canvas.transform);
        Constant.FadeIn(banner,0.5f);
        banner.GetComponentInChildren<Text>().text = msg;
        // The 1 second delay starts when the fade-in starts, so the fade-out begins one second
        // after the banner is created, and the banner is destroyed when the fade-out ends.
        LeanTween.delayedCall(1f, ()=> {
            Constant.FadeOut(banner,0.5f,()=> {
                // Unity's == treats a destroyed object as null, so a banner already removed
                // through CloseToastUI is not destroyed a second time.
                if(banner != null)
                    Destroy(banner);
            });
        });
        return banner;
    }
    public void CloseToastUI(GameObject obj)
    {
        // Works for both toasts and banners. Destroy takes effect at the end of the current frame.
        GameObject.Destroy(obj);
    }
    public void OpenReceiveCompleteUI(JSONObject jo,System.Action onComplete = null)
    {
        // Unlike most opens, this one activates the panel before Init. The component's OnEnable
        // therefore runs before it receives jo, and onComplete is only passed on to
        // ReceiveCompleteUI.Init.
        receiveCompleteUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
        receiveCompleteUI.GetComponent<ReceiveCompleteUI>().Init(jo,onComplete);
    }
    public void CloseReceiveCompleteUI()
    {
        receiveCompleteUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenBuyPropUI(BuyPropUI.UIParams[] p)
    {
        buyPropUI.GetComponent<BuyPropUI>().Init(p);

        buyPropUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseBuyPropUI()
    {
        buyPropUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenErrorInfoUI(string msg)
    {
        Debug.Log("-----------------OpenErrorInfoUI   msg " + msg);
        errorInfoUI.GetComponent<ErrorInfoUI>().Init(msg);

        errorInfoUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseErrorInfoUI()
    {
        errorInfoUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenUserAgreementUI()
    {
        userAgreementUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseUserAgreementUI()
    {
        userAgreementUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenPrivacyPolicyUI()
    {
        privacyPolicyUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void ClosePrivacyPolicyUI()
    {
        privacyPolicyUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenProtectionGuidelinesUI()
    {
        protectionGuidelinesUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseProtectionGuidelinesUI()
    {
        protectionGuidelinesUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    
    public void OpenWXLoadingUI(Transform clickUI = null)
    {
        UISibling(wXLoadingUI, clickUI);
        wXLoadingUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseWXLoadingUI()
    {
        wXLoadingUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }


    /// <summary>
    /// ReceiveUI and ReceiveUIFlyBox live on the same object. The plain ReceiveUI script is
    /// disabled so only the fly-box variant drives the panel; OpenReceiveUI switches them back.
    /// </summary>
    public void OpenReceiveUIFlyBox(ReceiveUIFlyBox.UIParams uiParams,bool showFlowAd = true)
    {
        Debug.Log("---------------------OpenReceiveUIFlyBox  ");
        receiveUI.GetComponent<ReceiveUI>().enabled = false;
        receiveUI.GetComponent<ReceiveUIFlyBox>().enabled = true;
        receiveUI.GetComponent<ReceiveUIFlyBox>().Init(uiParams);
        receiveUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
        // showFlowAd lets callers skip the flow ad here, whereas OpenReceiveUI always shows it and
        // CloseReceiveUI always hides it.
        if(showFlowAd)
            SentManager.GetInstance().ShowFlowAd("");
    }
    public void OpenReceiveUI(JSONObject jo, string uiType)
    {
        receiveUI.GetComponent<ReceiveUI>().enabled = true;
        receiveUI.GetComponent<ReceiveUIFlyBox>().enabled = false;
        // Init is called only on the plain ReceiveUI component, after it is enabled again, so the
        // fly-box parameters from an earlier open are not used.
        receiveUI.GetComponent<ReceiveUI>().Init(jo, uiType);
        receiveUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
        SentManager.GetInstance().ShowFlowAd("");

    }
    public void CloseReceiveUI()
    {
        receiveUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
        SentManager.GetInstance().HideFlowAd("");
    }
    public void OpenHowToPlayUI(RankingListUI.MenuStatus ms)
    {
        howToPlayUI.GetComponent<HowToPlayUI>().Init(ms);
        howToPlayUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseHowToPlayUI()
    {
        howToPlayUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenHowToPlay2UI(HowToPlay2UI.UIState uIState)
    {
        howToPlay2UI.GetComponent<HowToPlay2UI>().Init(uIState);
        howToPlay2UI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseHowToPlay2UI()
    {
        howToPlay2UI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenRestartUI()
    {
        restartUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseRestartUI()
    {
        restartUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenRedEnvelopeUI(OnlienREBtn oBtn)
    {
        // An empty JSONObject is passed, so only the button carries input. The ad check runs after
        // the panel is already active.
        redEnvelopeUI.GetComponent<RedEnvelopeUI>().Init(new JSONObject(),oBtn);
        redEnvelopeUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
        SentManager.GetInstance().CheckShowInsterAd(DataManager.InsterAdConfig.open_onlienred_ad_delay,
        DataManager.InsterAdConfig.open_onlienred_ad_rate,
        "open_onlienred_ad");
    }
    public void CloseRedEnvelopeUI()
    {
        redEnvelopeUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }



    public GameObject OpenTaskUI()
    {
        // The panel opens and the balls pause only inside the SendHeart callback. The returned
        // taskUI may therefore still be inactive when this method returns.
        SentManager.SendHeart(() => {
            taskUI.GetComponent<TaskUI>().Init();
            taskUI.gameObject.SetActive(true);
            GameMain.GetInstance().PauseAllBallMove();
        }, false);
        return taskUI;
    }
    public void CloseTaskUI()
    {
        taskUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
        // Closing also refreshes red dots through GameMain, passing null.
        GameMain.GetInstance().CheckShowRedDot(null);
    }
    public void OpenPoolGoldUI(bool isSendHeart = false, Action<JSONObject> onComplete = null)
    {
        // While isApprove is set nothing happens: no pause, no load, and onComplete is never
        // called.
        if (GameMain.GetInstance().isApprove)
            return;
        // The balls pause at once, but the panel activates only when LoadUIData calls back.
        // isSendHeart just adds a SendHeart round trip before the same load, and the loaded result
        // is passed to onComplete.
        GameMain.GetInstance().PauseAllBallMove();
        if (isSendHeart)
        {
            SentManager.SendHeart(() => {
                poolGoldUI.GetComponent<PoolGoldUI>().LoadUIData((res) => {
                    poolGoldUI.gameObject.SetActive(true);
                    if (onComplete != null)
                        onComplete(res);
                });
            }, false);
        }
        else
        {
            poolGoldUI.GetComponent<PoolGoldUI>().LoadUIData((res) => {
                poolGoldUI.gameObject.SetActive(true);
                if (onComplete != null)
                    onComplete(res);
            });
        }
    }
    public void ClosePoolGoldUI()
    {
        poolGoldUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenMyInfoUI()
    {
        // myInfoUI is never looked up in Init, so it must be set in the inspector.
        myInfoUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseMyInfoUI()
    {
        myInfoUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenWithdrawalsRecordUI(Transform clickUI = null)
    {
        UISibling(withdrawalsRecordUI, clickUI);
        withdrawalsRecordUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseWithdrawalsRecordUI()
    {
        withdrawalsRecordUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenGoldRecordUI(Transform clickUI = null)
    {
        UISibling(goldRecordUI, clickUI);
        goldRecordUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseGoldRecordUI()
    {
        goldRecordUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenCaskUI()
    {
        caskUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseCaskUI()
    {
        caskUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenTaskSpecialUI(JSONObject jo)
    {
        // taskSpecialUI, like taskSpecialInCompleteUI below, comes only from the inspector.
        taskSpecialUI.GetComponent<TaskSpecialUI>().Init(jo);
        taskSpecialUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseTaskSpecialUI()
    {
        taskSpecialUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenRankingListUI(bool isOpenHowToPlay = true)
    {

        Debug.Log("-----------------------OpenRankingListUI  ");
        //排行榜打开，就显示处理了，不会有红点了
        GameMain.GetInstance().desktop.SetIsShowRankBtnRedDot(false);

        rankingListUI.GetComponent<RankingListUI>().Init();
        // The panel starts one SCREEN_WIDTH to the right, and RankUIMoveX then slides it to x 0
        // over uiMoveAnimaTime.
        rankingListUI.GetComponent<RankingListUI>().uIPanel.transform.localPosition = new Vector3(Constant.SCREEN_WIDTH, 0, 0);
        rankingListUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
        RankingListUI.RankUIMoveX(rankingListUI.GetComponent<RankingListUI>().uIPanel, 0, RankingListUI.uiMoveAnimaTime, () => {
            // The timed-game help opens only when its do-not-remind flag is clear, the caller
            // allows it and the counter is below 2. Counters 0 and 1 open it and increase the
            // count; at 2 it is skipped.
            if (!HowToPlayUI.GetIsNotRemindHowToPlay(RankingListUI.MenuStatus.TIME_GAME_LIST) && isOpenHowToPlay &&
                RankingListUI.GetInstance().AutomaticOpenTimeHowToPlayNum < 2)
            {
                GameCtrl.GetInstance().OpenHowToPlayUI(RankingListUI.MenuStatus.TIME_GAME_LIST);
                RankingListUI.GetInstance().AutomaticOpenTimeHowToPlayNum++;
            }
        });
    }
    public void CloseRankingListUI()
    {
        Debug.Log("-----------------CloseRankingListUI Screen.width " + Screen.width);

        // Slides the panel back out to SCREEN_WIDTH. Deactivation and resuming the balls wait
        // until the slide ends, so the panel stays active and the balls stay paused while it
        // moves.
        RankingListUI.RankUIMoveX(rankingListUI.GetComponent<RankingListUI>().uIPanel, Constant.SCREEN_WIDTH, RankingListUI.uiMoveAnimaTime, () => {
            // This resets the root's position, not uIPanel's. uIPanel stays at SCREEN_WIDTH, which
            // OpenRankingListUI sets again on the next open anyway.
            rankingListUI.transform.localPosition = Vector3.zero;
            rankingListUI.gameObject.SetActive(false);
            GameMain.GetInstance().PlayAllBallMove();
        });
    }
    public void OpenTaskSpecialInCompleteUI(int coinNum, Action cCallback)
    {
        taskSpecialInCompleteUI.GetComponent<TaskSpecialInCompleteUI>().Init(coinNum, cCallback);
        taskSpecialInCompleteUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }

    public void CloseTaskSpecialInCompleteUI()
    {
        taskSpecialInCompleteUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }

    public void OpenReadyUI(ReadyUI.UIParams uiP)
    {
        readyUI.GetComponent<ReadyUI>().Init(uiP);
        readyUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }

    public void CloseReadyUI()
    {
        // The "dlg" child shrinks to zero with an ease-in-back over 0.5 seconds before the root
        // deactivates and the balls resume. This method leaves dlg at zero scale.
        readyUI.transform.Find("dlg").LeanScale(Vector3.zero, 0.5f).setOnComplete(() => {
            readyUI.gameObject.SetActive(false);
            GameMain.GetInstance().PlayAllBallMove();
        }).setEaseInBack();
        
    }
    public void OpenScoreStatisticsUI(ScoreStatisticsUI.UIParams _p)
    {
        // gameOverUI is the "ScoreStatisticsUI" child found in Init, and its ScoreStatisticsUI
        // component receives the parameters.
        gameOverUI.GetComponent<ScoreStatisticsUI>().Init(_p);
        gameOverUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }

    public void CloseScoreStatisticsUI()
    {
        Debug.Log("--------------------------------------CloseScoreStatisticsUI ");
        gameOverUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenQuitUI()
    {
        quitUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }

    public void CloseQuitUI()
    {
        quitUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }

    public void OpenRankingGoldRecordUI()
    {
        rankingGoldRecordUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseRankingGoldRecordUI()
    {
        rankingGoldRecordUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenFlyBoxUI()
    {
        flyBoxUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseFlyBoxUI()
    {
        flyBoxUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenSignoutUI()
    {
        // Sign-out and account cancellation follow the plain pattern: no parameters, activate,
        // then pause.
        signoutUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseSignoutUI()
    {
        signoutUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    public void OpenAccountCancellationUI()
    {
        accountCancellationUI.gameObject.SetActive(true);
        GameMain.GetInstance().PauseAllBallMove();
    }
    public void CloseAccountCancellationUI()
    {
        accountCancellationUI.gameObject.SetActive(false);
        GameMain.GetInstance().PlayAllBallMove();
    }
    #endregion
}
