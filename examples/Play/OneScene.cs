using UnityEngine;

// The host's part of the scene "OneScene": the objects the game's code implies, laid out as the scene would
// have them. Everything else is supplied blank by the Unity stand-in when the code first looks it up.
public static class OneScene
{
    static readonly string[] Panels = { "SettingUI", "LoadingUI", "WXLoadingUI", "SuccessUI", "SimpleSuccessUI", "FailUI",
        "SimpleFailUI", "TurntableUI", "InviteUI", "InviteRecordUI", "InviteHelpUI", "ShareUI", "ReceiveCompleteUI", "BuyPropUI",
        "ErrorInfoUI", "RestartUI", "HowToPlayUI", "HowToPlay2UI", "ReceiveUI", "PrivacyPolicyUI", "ProtectionGuidelinesUI",
        "UserAgreementUI", "PoolGoldUI", "WithdrawUI", "GoldRecordUI", "WithdrawalsRecordUI", "TaskUI", "RankingListUI", "ReadyUI",
        "ScoreStatisticsUI", "QuitUI", "RankingGoldRecordUI", "FlyBoxUI", "RedEnvelopeUI", "SignoutUI", "AccountCancellationUI", "GuideMask" };

    public static void Register()
    {
        UnityHost.RegisterScene("OneScene", Build);
    }

    static void Build()
    {
        Transform desktopGroup = GameObject.Find("DesktopCanvas").transform.Find("desktopGroup");
        desktopGroup.parent.position = new Vector3(540, 960, 0);
        desktopGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Transform ui2 = GameObject.Find("UI2Canvas").transform;
        foreach (string panel in Panels)
        {
            ui2.Find(panel).gameObject.SetActive(false);
        }
        ui2.Find("WithdrawUI").gameObject.AddComponent<CashUI>();
        GameObject.Find("UICanvas").transform.Find("timeModeMenu").gameObject.SetActive(false);
        GameObject.Find("UICanvas").transform.Find("rainbowBallBtn").gameObject.AddComponent<PropBallBtn>().propMode = BuyPropUI.Prop.rainbow;

        GameObject root = new GameObject("GameMain");
        root.AddComponent<GameCtrl>();
        GameMain main = root.AddComponent<GameMain>();
        root.AddComponent<EffectsManager>();
        root.AddComponent<TimeModeGame>();
        LayOut(desktopGroup.Find("desktop").GetComponent<Desktop>());
        LayOut(main.desktopPrf);
        LayOut(main.timeModeDesktopPrf);
        main.ballPrf.tag = "ball";
        main.ballPrf.gameObject.layer = LayerMask.NameToLayer("BallAndWall");
    }

    // The table: centred on the desktop, 1000 x 1400, walls around it, the launcher at the bottom above the
    // strip that pushes balls back up.
    static void LayOut(Desktop d)
    {
        d.desktopBg.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1400);
        d.desktopBg.AddComponent<BoxCollider2D>().isTrigger = true;
        d.desktopBg.tag = "desktopBg";
        d.launcher.transform.localPosition = new Vector3(0, -600, 0);
        d.readyBallP.transform.localPosition = new Vector3(0, -610, 0);
        Wall(d.wallGroup.wallTop, 0, 725, 1100, 50);
        Wall(d.wallGroup.wallBottom, 0, -725, 1100, 50);
        Wall(d.wallGroup.wallLeft, -525, 0, 50, 1500);
        Wall(d.wallGroup.wallRight, 525, 0, 50, 1500);
        d.innerBoundary.transform.localPosition = new Vector3(0, -700, 0);
        d.innerBoundary.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 250);
        d.innerBoundary.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    static void Wall(GameObject wall, float x, float y, float w, float h)
    {
        wall.transform.localPosition = new Vector3(x, y, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        wall.tag = "wall";
        wall.layer = LayerMask.NameToLayer("BallAndWall");
    }
}
