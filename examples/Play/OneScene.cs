/*
 * Builds the scene named OneScene by handing Build to UnityHost under that name. Build finds the
 * canvases and panels by name and hides the overlay panels. It then attaches the game's components
 * to the objects it found, reparents list and panel objects, and sets sizes, colours, tags and
 * layers. After the UI is ready, it creates the GameMain root with GameCtrl, GameMain,
 * EffectsManager and TimeModeGame. Last, LayOut gives the scene's desktop and both desktop prefabs
 * the same table geometry, using Wall for the four colliders.
 */
using UnityEngine;
using UnityEngine.UI;

// The host's part of the scene "OneScene": the objects the game's code implies, laid out as the scene would
// have them. Everything else is supplied blank by the Unity stand-in when the code first looks it up.
public static class OneScene
{
    /// <summary>
    /// Each of these 37 names must be a direct child of UI2Canvas, because Build dereferences the
    /// Find result at once. HelpManager is not in the list, so it stays active.
    /// </summary>
    static readonly string[] Panels = { "SettingUI", "LoadingUI", "WXLoadingUI", "SuccessUI", "SimpleSuccessUI", "FailUI",
        "SimpleFailUI", "TurntableUI", "InviteUI", "InviteRecordUI", "InviteHelpUI", "ShareUI", "ReceiveCompleteUI", "BuyPropUI",
        "ErrorInfoUI", "RestartUI", "HowToPlayUI", "HowToPlay2UI", "ReceiveUI", "PrivacyPolicyUI", "ProtectionGuidelinesUI",
        "UserAgreementUI", "PoolGoldUI", "WithdrawUI", "GoldRecordUI", "WithdrawalsRecordUI", "TaskUI", "RankingListUI", "ReadyUI",
        "ScoreStatisticsUI", "QuitUI", "RankingGoldRecordUI", "FlyBoxUI", "RedEnvelopeUI", "SignoutUI", "AccountCancellationUI", "GuideMask" };

    public static void Register()
    {
        // Build does not run here; UnityHost calls it when the scene named OneScene is loaded.
        UnityHost.RegisterScene("OneScene", Build);
    }

    static void Build()
    {
        // The canvas is placed at 540, 960, half of the 1080 x 1920 size that desktopGroup gets
        // below, which centres it on a screen of that size. EffectCanvas gets the same point.
        Transform desktopGroup = GameObject.Find("DesktopCanvas").transform.Find("desktopGroup");
        desktopGroup.parent.position = new Vector3(540, 960, 0);
        GameObject.Find("EffectCanvas").transform.position = new Vector3(540, 960, 0);
        desktopGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Transform ui2 = GameObject.Find("UI2Canvas").transform;
        // Every panel is hidden before components are added to it. AddComponent on an inactive
        // object does not run Awake or OnEnable until the object is activated, so scripts such as
        // InviteRecordUI start loading only when their panel is opened.
        foreach (string panel in Panels)
        {
            ui2.Find(panel).gameObject.SetActive(false);
        }
        // The scroll views and lists are reparented with worldPositionStays false, so their local
        // positions and sizes stay as set. Each scroll view goes under its panel, and each list
        // goes under its scroll view.
        RankingGoldRecordUI gr = ui2.Find("RankingGoldRecordUI").gameObject.AddComponent<RankingGoldRecordUI>();
        gr.objTimeRecordListSV.transform.SetParent(gr.timeGamePanel.transform, false);
        gr.objTimeRecordList.transform.SetParent(gr.objTimeRecordListSV.transform, false);
        gr.objAdvanceRecordListSV.transform.SetParent(gr.advanceListPanel.transform, false);
        gr.objAdvanceRecordList.transform.SetParent(gr.objAdvanceRecordListSV.transform, false);
        // RankingListUI is read with GetComponent, not added, so the object must already carry it,
        // or the next lines throw.
        RankingListUI rl = ui2.Find("RankingListUI").GetComponent<RankingListUI>();
        rl.rankingListItemPrf.AddComponent<RankingListItem>();
        rl.simpleRankingListItemPrf.AddComponent<SimpleRankingListItem>();
        foreach (RankingPanel p in new[] { rl.timeGameMyPanel, rl.timeGameBestPanel, rl.advanceListMyPanel, rl.advanceListBestPanel })
        {
            // The group is chosen by the panel object's name, not by the field holding it. A name
            // beginning with "time" goes to timeGameGroup, and any other name goes to
            // advanceListGroup.
            p.transform.SetParent((p.name.StartsWith("time") ? rl.timeGameGroup : rl.advanceListGroup).transform, false);
            Transform sv = p.transform.Find("scrollView");
            sv.gameObject.AddComponent<RankingPanelScrollView>();
            // The new ScrollRect must already have a content rect, because its VerticalLayoutGroup
            // is added through that reference.
            sv.gameObject.AddComponent<ScrollRect>().content.gameObject.AddComponent<VerticalLayoutGroup>();
        }
        ui2.Find("QuitUI").gameObject.AddComponent<QuitUI>();
        ui2.Find("ReadyUI/dlg").gameObject.AddComponent<DialogEnterAnim>();
        // The withdraw panel holds both contents CashUI names, active, with their pads and tiles; the record panels' lists take drags.
        CashUI cash = ui2.Find("WithdrawUI").gameObject.AddComponent<CashUI>();
        ContentCashLow low = cash.objCashLow.AddComponent<ContentCashLow>();
        low.objUserInfoPad.AddComponent<PadUserInfo>();
        // The low withdraw pad has three fixed normal tiles, named item0 to item2.
        Items<NormalCashItemLow>(low.objCashPad.AddComponent<PadCashLow>().objNormalCashList, 3);
        ContentCashHigh high = cash.objCashHigh.AddComponent<ContentCashHigh>();
        high.objUserInfoPad.AddComponent<PadUserInfo>();
        high.objClockInPad.AddComponent<PadClockIn>();
        PadCashHigh padHigh = high.objCashPad.AddComponent<PadCashHigh>();
        // The high pad has two clock-in tiles and three normal tiles, each list counting its tiles
        // from item0.
        Items<ClockInCashItem>(padHigh.objClockInCashList, 2);
        Items<NormalCashItemHigh>(padHigh.objNormalCashList, 3);
        WithdrawalsRecordUI records = ui2.Find("WithdrawalsRecordUI").gameObject.AddComponent<WithdrawalsRecordUI>();
        records.scrollRect.gameObject.AddComponent<WithdrawalsRecordPanelScrollView>();
        CashRecordItem record = records.prefabRecordItem.GetComponent<CashRecordItem>();
        // Record rows use black for normal text and opaque red (1, 0, 0, 1) for red text.
        record.colorNormalText = Color.black;
        record.colorRedText = new Color(1, 0, 0, 1);
        ui2.Find("InviteRecordUI").gameObject.AddComponent<InviteRecordUI>().scrollRect.gameObject.AddComponent<InviteRecordPanelScrollView>();
        ui2.Find("InviteUI").gameObject.AddComponent<InviteUI>();
        ui2.Find("GoldRecordUI").gameObject.AddComponent<GoldRecordUI>().scrollRect.gameObject.AddComponent<GoldRecordPanelScrollView>();
        // The settings switches each hold the image of their label.
        SettingUI setting = ui2.Find("SettingUI").GetComponent<SettingUI>();
        setting.audioSettingBtn.transform.Find("text");
        setting.vibratorSettingBtn.transform.Find("text");
        ui2.Find("UserAgreementUI").gameObject.AddComponent<UserAgreementUI>();
        ui2.Find("PrivacyPolicyUI").gameObject.AddComponent<PrivacyPolicyUI>();
        ui2.Find("ProtectionGuidelinesUI").gameObject.AddComponent<ProtectionGuidelinesUI>();
        ui2.Find("SignoutUI").gameObject.AddComponent<SignoutUI>();
        ui2.Find("AccountCancellationUI").gameObject.AddComponent<AccountCancellationUI>();
        // The login panel's reminder bubble holds the icon that it animates.
        ui2.Find("WXLoadingUI").gameObject.AddComponent<WXLoadingUI>().redBubble.transform.Find("icon");
        TurntableUI wheel = ui2.Find("TurntableUI").gameObject.AddComponent<TurntableUI>();
        for (int i = 0; i < 12; i++)
        {
            // This creates twelve lights, light0 to light11, each with a TurntableLight. SetParent
            // is called without false here, so each light keeps its world position when it moves
            // under objLightBar.
            new GameObject("light" + i, typeof(TurntableLight)).transform.SetParent(wheel.objLightBar.transform);
        }
        ui2.Find("RestartUI").gameObject.AddComponent<RestartUI>();
        // The share panel: its four radio tabs (the first on), the picture pager with two share pictures (blank white art) paged one view wide, and the share button.
        ShareContent share = ui2.Find("ShareUI").GetComponent<ShareUI>().shareContent;
        // All four tabs get a Toggle before any is switched on, so the line after can find
        // tabFriends' Toggle.
        foreach (string tab in new[] { "tabFriends", "tabTimeline", "tabQrcode", "tabUrl" }) share.objRadioGroup.transform.Find(tab).gameObject.AddComponent<Toggle>();
        share.objRadioGroup.transform.Find("tabFriends").GetComponent<Toggle>().isOn = true;
        // The view is 720 x 1280, the same size as the sprite WhiteSprite makes below.
        share.objShareImages.AddComponent<TabShareImages>().GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
        RectTransform pages = share.objShareImages.GetComponent<ScrollRect>().content;
        Sprite art = WhiteSprite(720, 1280);
        // One sprite object is shared by image0 and image1.
        for (int i = 0; i < 2; i++) pages.Find("image" + i).gameObject.AddComponent<ShareImage>().imgShareImage.sprite = art;
        // The share button calls ShareContent.OnShare directly.
        share.transform.Find("btnShare").gameObject.AddComponent<Button>().onClick.AddListener(share.OnShare);
        GameObject.Find("UICanvas").transform.Find("timeModeMenu").gameObject.SetActive(false);
        GameObject.Find("UICanvas").transform.Find("menu/flyBoxBtn").gameObject.AddComponent<FlyBoxBtn>().gameObject.SetActive(false);
        // NOS is read from the FlyBoxUI object, so that object must already carry a NOS.
        NOS nos = ui2.Find("FlyBoxUI").gameObject.AddComponent<FlyBoxUI>().GetComponent<NOS>();
        foreach (GameObject trees in new[] { nos.objLeftTrees, nos.objRightTrees })
            for (int i = 0; i < 16; i++) ((RectTransform)trees.transform.Find("tree" + i)).anchoredPosition = new Vector2(0, -170 * i);
        // HelpManager was not hidden with the panels. Only its info group and shield are hidden
        // here, and each info panel is moved into the group and hidden as well.
        HelpManager help = ui2.Find("HelpManager").GetComponent<HelpManager>();
        help.helpInfoGroup.SetActive(false);
        help.shieldBg.SetActive(false);
        foreach (HelpInfoPanel panel in help.helpInfoPanelArray)
        {
            panel.transform.SetParent(help.helpInfoGroup.transform, false);
            panel.gameObject.SetActive(false);
        }
        TaskUI task = ui2.Find("TaskUI").GetComponent<TaskUI>();
        task.prefabTaskItem.AddComponent<TaskItem>();
        // SetAsLastSibling makes the title the last child of its parent, so the UI draws it over
        // its siblings.
        task.prefabMedalTaskGroupItem.AddComponent<MedalTaskGroupItem>().titleText.transform.SetAsLastSibling();
        foreach (TaskPanel p in new[] { task.dayTaskPanel, task.levelTaskPanel, task.medalTaskPanel })
        {
            p.transform.Find("content").gameObject.AddComponent<VerticalLayoutGroup>();
        }
        Transform medals = GameObject.Find("UICanvas").transform.Find("menu/topGroup/topGameInfo/medalGroup");
        for (int i = 0; i < 5; i++)
        {
            // All five medals, medal0 to medal4, start hidden.
            medals.Find("medal" + i).gameObject.SetActive(false);
        }
        GameObject.Find("UICanvas").transform.Find("rainbowBallBtn").gameObject.AddComponent<PropBallBtn>().propMode = BuyPropUI.Prop.rainbow;

        GameObject root = new GameObject("GameMain");
        // The root object is created only after every UI object above is prepared. GameCtrl is
        // added first, and its prefab and panel fields are used right away.
        GameCtrl ctrl = root.AddComponent<GameCtrl>();
        // The toast prefab fades and closes itself.
        ctrl.toastUIPrf.GetComponent<ToastUI>().toast = ctrl.toastUIPrf;
        ctrl.taskSpecialUI.SetActive(false);
        ctrl.taskSpecialInCompleteUI.SetActive(false);
        // The incomplete-task panel's close button calls GameCtrl.CloseTaskSpecialInCompleteUI.
        ctrl.taskSpecialInCompleteUI.GetComponent<TaskSpecialInCompleteUI>().closeBtn.onClick.AddListener(ctrl.CloseTaskSpecialInCompleteUI);
        GameMain main = root.AddComponent<GameMain>();
        root.AddComponent<EffectsManager>();
        root.AddComponent<TimeModeGame>();
        // The desktop in the scene and both desktop prefabs get the same layout, so desktops
        // spawned later match the first.
        LayOut(desktopGroup.Find("desktop").GetComponent<Desktop>());
        LayOut(main.desktopPrf);
        LayOut(main.timeModeDesktopPrf);
        // The ball prefab gets the same layer as the walls, BallAndWall, plus the tag "ball".
        main.ballPrf.tag = "ball";
        main.ballPrf.gameObject.layer = LayerMask.NameToLayer("BallAndWall");
    }

    // The table: centred on the desktop, 1000 x 1400, walls around it, the launcher at the bottom above the
    // strip that pushes balls back up. Desktop.InitCollider sizes both triggers from their rects (the strip
    // rises from its pivot).
    static void LayOut(Desktop d)
    {
        // The background is a trigger, not a solid body, so balls pass through it.
        d.desktopBg.AddComponent<BoxCollider2D>().isTrigger = true;
        d.desktopBg.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1400);
        d.desktopBg.tag = "desktopBg";
        // The launcher sits at -600 and the ready ball 10 units lower, at -610.
        d.launcher.transform.localPosition = new Vector3(0, -600, 0);
        d.readyBallP.transform.localPosition = new Vector3(0, -610, 0);
        // Top and bottom walls are centred at ±725 with height 50, so their inner edges sit at
        // ±700, the edges of the 1400-high table. Their width of 1100 reaches ±550, covering the
        // side walls' outer edges.
        Wall(d.wallGroup.wallTop, 0, 725, 1100, 50);
        Wall(d.wallGroup.wallBottom, 0, -725, 1100, 50);
        // Side walls are centred at ±525 with width 50, spanning 500 to 550 on each side against
        // the 1000-wide table. Their height of 1500 reaches ±750, the same as the outer edges of
        // the top and bottom walls.
        Wall(d.wallGroup.wallLeft, -525, 0, 50, 1500);
        Wall(d.wallGroup.wallRight, 525, 0, 50, 1500);
        d.innerBoundary.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // The strip's origin is y = -700, the table's bottom edge (half of 1400). The strip is
        // 1000 wide and 250 high.
        d.innerBoundary.transform.localPosition = new Vector3(0, -700, 0);
        d.innerBoundary.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 250);
    }

    // The scene's fixed tiles of a cash list.
    static void Items<T>(GameObject list, int n) where T : Component
    {
        // The tiles must be children named item0 to item(n-1). A missing one makes Find return
        // null, and the chained call then throws.
        for (int i = 0; i < n; i++) list.transform.Find("item" + i).gameObject.AddComponent<T>();
    }

    static Sprite WhiteSprite(int w, int h)
    {
        // For 720 x 1280 this makes 921,600 pixels, all opaque white.
        Color32[] px = new Color32[w * h];
        System.Array.Fill(px, new Color32(255, 255, 255, 255));
        Texture2D tex = new Texture2D(w, h);
        tex.SetPixels32(px);
        // The sprite covers the whole texture, and its pivot is the centre.
        return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }

    static void Wall(GameObject wall, float x, float y, float w, float h)
    {
        wall.transform.localPosition = new Vector3(x, y, 0);
        // Walls get a solid collider of the given size, unlike the two trigger rects in LayOut.
        wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        wall.tag = "wall";
        wall.layer = LayerMask.NameToLayer("BallAndWall");
    }
}
