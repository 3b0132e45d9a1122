/*
 * Runs the settings panel, the account actions and the quit key against the fake bridge and
 * server. Audio and vibration switches are persisted in PlayerPrefs and must survive the reload
 * that signing out causes; the agreement, privacy and about buttons each open their own panel.
 * Sign-out, account cancellation and WeChat login go through native bridge methods, and only
 * success reloads the game, which the tests detect by GameMain.GetInstance returning a new object;
 * failures must leave the same instance and show a toast. The review build, switched on through
 * the server's client config, opens the guidelines at start and hides account and about buttons.
 */
using System.Linq;
using com.evvotro.brigde;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The settings panel, the account (sign-out, cancellation, WeChat login), the review build's guidelines, and quitting.
public class SettingsTests
{
    /// <summary>
    /// Setting is a complete tap command while S is a path prefix for the panel's children.
    /// </summary>
    const string Setting = "tap UICanvas/menu/topGroup/topGameInfo/settingBtn", S = "UI2Canvas/SettingUI/";

    /// <summary>
    /// The null-conditional yields null when no toast object is found, so a missing toast fails the
    /// comparison instead of throwing.
    /// </summary>
    static string Toast() => Program.Find("UI2Canvas/toastUIPrf(Clone)/textContent")?.GetComponent<Text>().text;

    /// <summary>
    /// Counts native calls by method, failed ones included.
    /// </summary>
    static int Native(string method) => UnityBridge.Calls.Count(c => c.Method == method);

    static SettingUI Panel() => GameCtrl.GetInstance().settingUI.GetComponent<SettingUI>();

    [Fact]
    public void SettingsAndSignOutFromTheStart()
    {
        // Logged in from the start, so the panel offers sign-out and account cancellation.
        GameMain main = Game.Start(setUp: () => UnityBridge.IsLoggedIn = true);
        Game.Do(Setting, "wait 1");
        Assert.True(GameCtrl.GetInstance().settingUI.activeSelf);
        GameObject audio = AudioCtrl.GetInstance().gameObject;
        Assert.True(audio.activeSelf);
        Game.Do("tap " + S + "audioSettingBtn", "tap " + S + "vibratorSettingBtn");
        // Turning audio off deactivates the audio controller's whole object.
        Assert.False(audio.activeSelf);
        // The default of 1 makes a missing key fail these checks; only a stored 0 passes.
        Assert.Equal(0, PlayerPrefs.GetInt("isAudio", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("isVidrator", 1));
        // Sprite 0 of the audio set is the one shown when switched off.
        Assert.Same(Panel().audioSA[0], Panel().audioSettingBtn.GetComponent<Image>().sprite);

        string screen = Game.Do("tap " + S + "userAgreementBtn", "wait 0.5", "screen");
        Assert.Contains("UI2Canvas/UserAgreementUI/infoText: 《弹球消消消》用户协议", screen);
        screen = Game.Do("tap UI2Canvas/UserAgreementUI/closeBtns", "tap " + S + "privacyPolicyBtn", "wait 0.5", "screen");
        Assert.DoesNotContain("UI2Canvas/UserAgreementUI/infoText", screen);
        Assert.Contains("UI2Canvas/PrivacyPolicyUI/infoText: 《弹球消消消》隐私政策", screen);
        // The game-name placeholder must be filled in.
        Assert.DoesNotContain("{gamename}", screen);
        Game.Do("tap UI2Canvas/PrivacyPolicyUI/closeBtns", "tap " + S + "aboutBtn", "wait 0.5");
        Assert.True(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        Game.Do("tap UI2Canvas/HowToPlay2UI/btnClose", "wait 0.5");
        Assert.False(GameCtrl.GetInstance().howToPlay2UI.activeSelf);
        // None of the panels above reloads the game.
        Assert.Same(main, GameMain.GetInstance());

        // Signing out reloads the game as a guest, with the switches kept.
        Game.Do("tap " + S + "signoutBtn", "tap UI2Canvas/SignoutUI/okBtn", "wait 3");
        Assert.Equal(1, Native("logOut"));
        Assert.False(UnityBridge.IsLoggedIn);
        Assert.NotSame(main, GameMain.GetInstance());
        // The new instance still starts with audio off from PlayerPrefs.
        Assert.False(AudioCtrl.GetInstance().gameObject.activeSelf);
        Game.Do(Setting, "wait 0.5");
        // As a guest the sign-out and cancellation buttons are hidden.
        Assert.False(Panel().signoutBtn.gameObject.activeSelf);
        Assert.False(Panel().accountCancellationBtn.gameObject.activeSelf);
        Assert.Same(Panel().vibratorSA[0], Panel().vibratorSettingBtn.GetComponent<Image>().sprite);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void AccountFailuresToastAndAGuestCannotSignOut()
    {
        // Gold 500 shows later that failed account actions leave the player untouched.
        GameMain main = Game.Start(setUp: () => { UnityBridge.IsLoggedIn = true; GameServer.Player.Gold = 500; });
        Game.Do(Setting, "wait 0.5");
        UnityBridge.FailNext("logOut");
        Game.Do("tap " + S + "signoutBtn", "tap UI2Canvas/SignoutUI/okBtn", "wait 1");
        // A failed logOut shows a toast and keeps the sign-out dialog open, so it is closed with
        // cancel.
        Assert.Equal("退出游戏失败网络错误", Toast());
        Game.Do("tap UI2Canvas/SignoutUI/cancelBtn");
        UnityBridge.FailNext("removeAccount");
        Game.Do("tap " + S + "accountCancellationBtn", "tap UI2Canvas/AccountCancellationUI/okBtn", "wait 1");
        Assert.Equal("注销账户失败网络错误", Toast());
        // A failed cancellation keeps its dialog open and reloads nothing.
        Assert.True(GameCtrl.GetInstance().accountCancellationUI.activeSelf);
        Assert.Same(main, GameMain.GetInstance());
        Assert.True(UnityBridge.IsLoggedIn);
        Assert.Equal(500, GameServer.Player.Gold);

        // Signed out elsewhere while the panel shows the button: the guest text.
        Game.Do("tap UI2Canvas/AccountCancellationUI/closeBtn");
        UnityBridge.IsLoggedIn = false;
        // The panel still shows the button from when the player was logged in; the tap itself must
        // notice the guest and not open the dialog.
        Game.Do("tap " + S + "signoutBtn");
        Assert.Equal("游客，不能退出登录。", Toast());
        Assert.False(GameCtrl.GetInstance().signoutUI.activeSelf);

        UnityBridge.IsLoggedIn = true;
        Game.Do("tap " + S + "accountCancellationBtn", "tap UI2Canvas/AccountCancellationUI/okBtn", "wait 3");
        // Two calls: the failed one above and this successful one.
        Assert.Equal(2, Native("removeAccount"));
        Assert.NotSame(main, GameMain.GetInstance());
        // After cancellation the reloaded player has no gold left.
        Assert.Equal(0, GameServer.Player.Gold);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void VibrationOffStopsTheShellVibrating()
    {
        // A shot to the left wall vibrates while few balls are on the table.
        Game.Start();
        // A drag from the centre towards the lower left sends the ball into the left wall.
        Game.Do("touch 540 960", "move 100 700", "up", "wait 3");
        int on = Native("setVibrator");
        Assert.True(on > 0);
        Game.Do(Setting, "tap " + S + "vibratorSettingBtn", "tap " + S + "closeBtns", "touch 540 960", "move 100 700", "up", "wait 3");
        // With vibration off the same shot adds no setVibrator call.
        Assert.Equal(on, Native("setVibrator"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void WeChatLoginNeedsTheReadToggle()
    {
        GameMain main = Game.Start();
        // The WeChat loading panel is reached through the withdraw panel's cash button.
        Game.Do("tap UICanvas/menu/topGroup/topGameInfo/coinBar/withdrawBtn", "wait 1", "tap UI2Canvas/WithdrawUI/objCashLow/btnCash", "wait 0.5");
        Transform icon = Program.Find("UI2Canvas/WXLoadingUI/redBubble/icon").transform;
        Game.Do("tap UI2Canvas/WXLoadingUI/wxBtn", "wait 0.1");
        // Without the read toggle the bubble icon is shaken off its resting x of 0 and no login is
        // tried.
        Assert.NotEqual(0f, icon.localPosition.x);
        Assert.Equal(0, Native("loginWx"));

        Game.Do("tap UI2Canvas/WXLoadingUI/readToggle");
        // Ticking the toggle hides the reminder bubble.
        Assert.False(Program.Find("UI2Canvas/WXLoadingUI/redBubble").activeSelf);
        UnityBridge.FailNext("loginWx");
        Game.Do("tap UI2Canvas/WXLoadingUI/wxBtn", "wait 0.5");
        Assert.Equal("登录失败", Toast());
        Assert.Same(main, GameMain.GetInstance());
        Game.Do("tap UI2Canvas/WXLoadingUI/wxBtn", "wait 3");
        // Two login calls, the failed one and this one; only the second reloads the game.
        Assert.Equal(2, Native("loginWx"));
        Assert.True(UnityBridge.IsLoggedIn);
        Assert.NotSame(main, GameMain.GetInstance());
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void TheReviewBuildOpensTheGuidelinesAndHidesTheAccount()
    {
        Game.Start();
        Assert.False(GameCtrl.GetInstance().protectionGuidelinesUI.activeSelf);
        Assert.True(Panel().aboutBtn.gameObject.activeSelf);

        // A second start with the review flag in the client config.
        Game.Start(setUp: () => GameServer.ClientConf["is_approve"] = 1);
        Assert.True(GameCtrl.GetInstance().protectionGuidelinesUI.activeSelf);
        Game.Do("tap UI2Canvas/ProtectionGuidelinesUI/exitBtn");
        Assert.False(GameCtrl.GetInstance().protectionGuidelinesUI.activeSelf);
        Assert.Equal(0, Native("appExit"));
        // Exit only closes the guidelines: no native exit and no stored agreement.
        Assert.Equal(0, PlayerPrefs.GetInt("isProtocolOK", 0));
        Game.Do(Setting, "wait 0.5");
        Assert.False(Panel().aboutBtn.gameObject.activeSelf);
        Assert.False(Panel().signoutBtn.gameObject.activeSelf);

        // Reopened directly to reach the okay button after exit closed the panel.
        GameCtrl.GetInstance().OpenProtectionGuidelinesUI();
        Game.Do("tap UI2Canvas/ProtectionGuidelinesUI/okBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("isProtocolOK", 0));
        Assert.False(GameCtrl.GetInstance().protectionGuidelinesUI.activeSelf);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void BackTwiceWithinTwoSecondsQuits()
    {
        Game.Start();
        // The first press only shows the toast; the two-second wait lets the press's window lapse.
        Game.Do("key escape", "wait 2");
        Assert.Equal("再次点击后退键退出游戏!", Toast());
        Assert.False(UnityHost.QuitRequested);
        // Coming after the window lapsed, this press counts as a new first press.
        Game.Do("key escape", "wait 1.9");
        Assert.False(UnityHost.QuitRequested);
        // The third press comes 1.9 seconds after the second, inside the window, so the game
        // quits.
        Assert.Equal("quit", Game.Do("key escape").Trim());
        Assert.True(UnityHost.QuitRequested);
    }
}
