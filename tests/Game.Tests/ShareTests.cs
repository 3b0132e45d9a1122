/*
 * Drives the invite and share panels through the game's scripted input (Game.Do taps, drags and
 * waits) and checks what reaches the platform bridge: share requests, saved album images and
 * copied text. It also checks the JPEGs written to the persistent data folder by decoding them
 * with SkiaSharp and reading their QR codes with ZXing. The Read overloads flatten a Unity texture
 * or an SKBitmap into one RGB24 buffer so that both go through the same decoder. QrcodeUtils is
 * also tested directly for its levels, sizes and logo variant.
 */
using System.IO;
using System.Linq;
using com.evvotro.brigde;
using SkiaSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.QrCode.Internal;

// The invite panel and the panels it opens; the share panel also by its public call GameCtrl.OpenShareUI.
public class ShareTests
{
    /// <summary>
    /// Invite is the link the invite panel shows for the test server's player; Url and later links
    /// are passed straight to OpenShareUI.
    /// </summary>
    const string Url = "https://example.com/invite?code=42", Invite = "https://example.com/invite?uid=10001";
    const string C = "UI2Canvas/ShareUI/shareContent/";
    /// <summary>
    /// share.jpg and qrcode.jpg are read back from this folder.
    /// </summary>
    static readonly string Dir = Application.persistentDataPath;

    /// <summary>
    /// TryHarder lets the decoder search the whole picture, not just a code filling the frame;
    /// Decode returns null when nothing is found.
    /// </summary>
    static Result Read(byte[] rgb, int w, int h) =>
        new BarcodeReaderGeneric { Options = { TryHarder = true } }.Decode(new RGBLuminanceSource(rgb, w, h, RGBLuminanceSource.BitmapFormat.RGB24));

    /// <summary>
    /// Alpha is dropped so each pixel becomes three bytes, the layout RGB24 expects.
    /// </summary>
    static Result Read(Texture2D t) => Read(t.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b }).ToArray(), t.width, t.height);

    static SKBitmap Jpg(string name) => SKBitmap.Decode(Path.Combine(Dir, name));

    static Result Read(SKBitmap b) => Read(b.Pixels.SelectMany(c => new[] { c.Red, c.Green, c.Blue }).ToArray(), b.Width, b.Height);

    /// <summary>
    /// Deleting earlier outputs first means a later Jpg read can only see a file written since this
    /// call.
    /// </summary>
    static void Open(string avatar, string url)
    {
        foreach (string f in new[] { "share.jpg", "qrcode.jpg" }) File.Delete(Path.Combine(Dir, f));
        GameCtrl.GetInstance().OpenShareUI(avatar, url);
        UnityHost.Run(1);
    }

    /// <summary>
    /// SetPixels32 is given exactly w*h entries, one for every pixel of the new texture.
    /// </summary>
    static Texture2D Solid(int w, int h, Color32 c)
    {
        Texture2D t = new Texture2D(w, h);
        t.SetPixels32(Enumerable.Repeat(c, w * h).ToArray());
        return t;
    }

    [Fact]
    public void InviteSharesEachTabThenHelpAndRecordsFromTheStart()
    {
        // A 40x40 pure red PNG is used so the avatar is easy to find in the composed share
        // picture.
        string avatar = Path.Combine(Path.GetTempPath(), "share-test-avatar.png");
        using (SKBitmap red = new SKBitmap(40, 40)) { red.Erase(SKColors.Red); File.WriteAllBytes(avatar, red.Encode(SKEncodedImageFormat.Png, 100).ToArray()); }
        // The avatar path is set inside setUp so the server hands it to the game from the first
        // request.
        Game.Start(setUp: () => Server.GameServer.Player.Avatar = avatar);
        foreach (string f in new[] { "share.jpg", "qrcode.jpg" }) File.Delete(Path.Combine(Dir, f));
        Assert.Contains("UI2Canvas/InviteUI/textInviteUrl: " + Invite, Game.Do("tap UICanvas/menu/topGroup/topButtonGroup/inviteBtn", "wait 1", "screen"));
        Game.Do("tap UI2Canvas/InviteUI/btnShare", "wait 1");

        // Friends (on at opening), then timeline: the picture with the avatar and the invite QR code goes to the shell as share.jpg.
        Game.Do("tap " + C + "btnShare");
        string shared = Path.Combine(Dir, "share.jpg");
        // The friends tab is selected when the panel opens, so the first share has type 1; the
        // icon is the absolute path of the written picture.
        Assert.Equal("{\"icon\":\"" + shared + "\",\"type\":1,\"content_type\":2}", UnityBridge.Shares.Single());
        using (SKBitmap b = Jpg("share.jpg"))
        {
            Assert.Equal((720, 1280), (b.Width, b.Height));
            // SKBitmap counts rows from the top, so 1279 - 117 = 1162 is row 117 counted from the
            // bottom; the point is 50 right and 50 up from the (61,67) named in the message.
            SKColor a = b.GetPixel(111, 1279 - 117);
            Assert.True(a.Red > 200 && a.Green < 60, "avatar at (61,67) " + a);
            // The ?. turns a failed decode into an assertion mismatch instead of a null
            // dereference.
            Assert.Equal(Invite, Read(b)?.Text);
        }
        Game.Do("tap " + C + "objRadioGroup/tabTimeline", "tap " + C + "btnShare");
        // Timeline shares the same file with type 2, recorded as the second bridge share.
        Assert.Equal("{\"icon\":\"" + shared + "\",\"type\":2,\"content_type\":2}", UnityBridge.Shares[1]);

        // QR code tab: only its panel shows; the code is saved as qrcode.jpg, handed to the album, and reads back as the link.
        Game.Do("tap " + C + "objRadioGroup/tabQrcode");
        Assert.False(Program.Find(C + "objShareImages").activeSelf);
        Assert.True(Program.Find(C + "objShareQrcode").activeSelf);
        Game.Do("tap " + C + "btnShare");
        // Only the QR tab saves to the album; the image tabs share, so exactly one saved image is
        // expected.
        Assert.Equal(Path.Combine(Dir, "qrcode.jpg"), UnityBridge.SavedImages.Single());
        using (SKBitmap q = Jpg("qrcode.jpg")) Assert.Equal(Invite, Read(q).Text);

        // Link tab: the share button and the copy button both copy the link.
        Game.Do("tap " + C + "objRadioGroup/tabUrl", "tap " + C + "btnShare");
        Assert.Equal(Invite, UnityBridge.CopiedText);
        Game.Do("tap " + C + "objShareUrl/btnCopyUrl", "wait 1");
        // Two copyText calls: one from the share button on the link tab, one from the copy button.
        Assert.Equal(2, UnityBridge.Calls.Count(c => c.Method == "copyText"));

        // Help shows the link; the records are empty, also on the next page; closing frees the table.
        Game.Do("tap UI2Canvas/ShareUI/btnCancel", "tap UI2Canvas/InviteUI/btnHelp");
        Assert.Contains("UI2Canvas/InviteHelpUI/textInviteUrl: " + Invite, Game.Do("screen"));
        // Dragging the record list asks for a further page, so history is requested twice even
        // though it is empty.
        Game.Do("tap UI2Canvas/InviteHelpUI/btnClose", "tap UI2Canvas/InviteUI/btnRecord", "wait 1", "drag UI2Canvas/InviteRecordUI/scrollRect", "wait 1");
        Assert.True(Program.Find("UI2Canvas/InviteRecordUI/textNoRecord").activeSelf);
        Assert.Equal(2, Game.Requests("user/invite/history"));
        // After both panels close, a drag on the table shoots a ball to prove input reaches the
        // game again.
        Game.Do("tap UI2Canvas/InviteRecordUI/btnClose", "tap UI2Canvas/InviteUI/btnClose", "touch 540 900", "move 540 1000", "up");
        // The ball count text reads 19 after that single shot.
        Assert.Contains("剩19球", Game.Do("wait 3", "screen"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void QrcodeLevelsAndSizes()
    {
        Game.Start(seconds: 0);
        // Index i picks the level in the order L, M, Q, H; the same index is the last argument of
        // MakeQrcodeTexture.
        ErrorCorrectionLevel[] levels = { ErrorCorrectionLevel.L, ErrorCorrectionLevel.M, ErrorCorrectionLevel.Q, ErrorCorrectionLevel.H };
        for (int i = 0; i < 4; i++)
        {
            // A non-square 300x200 size checks that the texture keeps the requested width and
            // height.
            Texture2D t = QrcodeUtils.MakeQrcodeTexture(Url, 300, 200, 1, i);
            Assert.Equal((300, 200), (t.width, t.height));
            Result r = Read(t);
            Assert.Equal(Url, r.Text);
            Assert.Equal(levels[i].ToString(), r.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL]);
        }

        // The logo variant is always H and still reads with a solid logo in its centre.
        Texture2D logo = QrcodeUtils.MakeQrcodeWithLogoTexture(Url, 256, 256, Solid(100, 100, new Color32(255, 0, 0, 255)));
        // The logo is drawn over the middle, so the centre pixel (128,128) of a 256x256 code is
        // the logo's red.
        Assert.Equal(new Color32(255, 0, 0, 255), (Color32)logo.GetPixel(128, 128));
        Result lr = Read(logo);
        Assert.Equal(Url, lr.Text);
        Assert.Equal("H", lr.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL]);
    }

    [Fact]
    public void SwipeChoosesTheSharedPicture()
    {
        Game.Start();
        Open("", Url);
        GameObject pages = Program.Find(C + "objShareImages/Viewport/Content");
        // image1 is the second page; giving it a solid blue picture makes it distinguishable from
        // the first page in share.jpg.
        pages.transform.Find("image1").GetComponent<ShareImage>().imgShareImage.sprite =
            Sprite.Create(Solid(720, 1280, new Color32(0, 0, 255, 255)), new Rect(0, 0, 720, 1280), new Vector2(0.5f, 0.5f));
        RectTransform content = (RectTransform)pages.transform;

        // A swipe short of half a page snaps back to the first picture; past half, to the second.
        content.anchoredPosition = new Vector2(-300, 0);
        Game.Do("drag " + C + "objShareImages", "tap " + C + "objRadioGroup/tabTimeline", "tap " + C + "btnShare");
        Assert.Equal(0, content.anchoredPosition.x);
        // The first page's own picture is not pure blue at (360,200): both blue and red are high.
        using (SKBitmap b = Jpg("share.jpg")) Assert.True(b.GetPixel(360, 200).Blue > 200 && b.GetPixel(360, 200).Red > 200);
        content.anchoredPosition = new Vector2(-400, 0);
        Game.Do("drag " + C + "objShareImages", "tap " + C + "btnShare");
        Assert.Equal(-720, content.anchoredPosition.x);
        // Now the pure blue second page was shared: red stays low.
        using (SKBitmap b = Jpg("share.jpg")) Assert.True(b.GetPixel(360, 200).Blue > 200 && b.GetPixel(360, 200).Red < 60);
        Assert.Equal(2, UnityBridge.Shares.Count);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void ReopeningUsesTheNewLink()
    {
        Game.Start();
        Open("", Url);
        Game.Do("tap UI2Canvas/ShareUI/btnCancel");
        const string Other = "https://example.com/invite?code=77";
        Open("", Other);
        Game.Do("tap " + C + "objRadioGroup/tabQrcode", "tap " + C + "btnShare", "tap " + C + "objRadioGroup/tabUrl", "tap " + C + "btnShare");
        // Reopening must rebuild both the QR code and the copied link from the new URL; neither
        // keeps the previous one.
        using (SKBitmap q = Jpg("qrcode.jpg")) Assert.Equal(Other, Read(q).Text);
        Assert.Equal(Other, UnityBridge.CopiedText);
        Assert.Empty(UnityHost.Errors);
    }
}
