using System.IO;
using System.Linq;
using com.evvotro.brigde;
using SkiaSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.QrCode.Internal;

// J17: the share panel, opened by its public call GameCtrl.OpenShareUI (nothing in the tree joins the invite panel to it).
public class ShareTests
{
    const string Url = "https://example.com/invite?code=42";
    const string C = "UI2Canvas/ShareUI/shareContent/";
    static readonly string Dir = Application.persistentDataPath;

    static Result Read(byte[] rgb, int w, int h) =>
        new BarcodeReaderGeneric { Options = { TryHarder = true } }.Decode(new RGBLuminanceSource(rgb, w, h, RGBLuminanceSource.BitmapFormat.RGB24));

    static Result Read(Texture2D t) => Read(t.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b }).ToArray(), t.width, t.height);

    static SKBitmap Jpg(string name) => SKBitmap.Decode(Path.Combine(Dir, name));

    static Result Read(SKBitmap b) => Read(b.Pixels.SelectMany(c => new[] { c.Red, c.Green, c.Blue }).ToArray(), b.Width, b.Height);

    static void Open(string avatar, string url)
    {
        foreach (string f in new[] { "share.jpg", "qrcode.jpg" }) File.Delete(Path.Combine(Dir, f));
        GameCtrl.GetInstance().OpenShareUI(avatar, url);
        UnityHost.Run(1);
    }

    static Texture2D Solid(int w, int h, Color32 c)
    {
        Texture2D t = new Texture2D(w, h);
        t.SetPixels32(Enumerable.Repeat(c, w * h).ToArray());
        return t;
    }

    [Fact]
    public void EachTabSharesTheInviteFromTheStart()
    {
        Game.Start();
        Game.Do("tap UICanvas/menu/topGroup/topButtonGroup/inviteBtn");
        Assert.True(Program.Find("UI2Canvas/InviteUI").activeSelf);
        string avatar = Path.Combine(Path.GetTempPath(), "share-test-avatar.png");
        using (SKBitmap red = new SKBitmap(40, 40)) { red.Erase(SKColors.Red); File.WriteAllBytes(avatar, red.Encode(SKEncodedImageFormat.Png, 100).ToArray()); }
        Open(avatar, Url);
        Assert.Contains(C + "objShareUrl/textShareUrl: " + Url, Game.Do("screen"));

        // Friends, then timeline: the shown picture with the avatar and the invite QR code goes to the shell as share.jpg.
        Game.Do("tap " + C + "objRadioGroup/tabFriends", "tap " + C + "btnShare");
        string shared = Path.Combine(Dir, "share.jpg");
        Assert.Equal("{\"icon\":\"" + shared + "\",\"type\":1,\"content_type\":2}", UnityBridge.Shares.Single());
        using (SKBitmap b = Jpg("share.jpg"))
        {
            Assert.Equal((720, 1280), (b.Width, b.Height));
            SKColor a = b.GetPixel(111, 1279 - 117);
            Assert.True(a.Red > 200 && a.Green < 60, "avatar at (61,67) " + a);
            Assert.Equal(Url, Read(b)?.Text);
        }
        Game.Do("tap " + C + "objRadioGroup/tabTimeline", "tap " + C + "btnShare");
        Assert.Equal("{\"icon\":\"" + shared + "\",\"type\":2,\"content_type\":2}", UnityBridge.Shares[1]);

        // QR code tab: only its panel shows; the code is saved as qrcode.jpg, handed to the album, and reads back as the link.
        Game.Do("tap " + C + "objRadioGroup/tabQrcode");
        Assert.False(Program.Find(C + "objShareImages").activeSelf);
        Assert.True(Program.Find(C + "objShareQrcode").activeSelf);
        Game.Do("tap " + C + "btnShare");
        Assert.Equal(Path.Combine(Dir, "qrcode.jpg"), UnityBridge.SavedImages.Single());
        using (SKBitmap q = Jpg("qrcode.jpg")) Assert.Equal(Url, Read(q).Text);

        // Link tab: the share button and the copy button both copy the link.
        Game.Do("tap " + C + "objRadioGroup/tabUrl", "tap " + C + "btnShare");
        Assert.Equal(Url, UnityBridge.CopiedText);
        Game.Do("tap " + C + "objShareUrl/btnCopyUrl", "wait 1");
        Assert.Equal(2, UnityBridge.Calls.Count(c => c.Method == "copyText"));

        Game.Do("tap UI2Canvas/ShareUI/btnCancel");
        Assert.False(GameCtrl.GetInstance().shareUI.activeSelf);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void QrcodeLevelsAndSizes()
    {
        Game.Start(seconds: 0);
        ErrorCorrectionLevel[] levels = { ErrorCorrectionLevel.L, ErrorCorrectionLevel.M, ErrorCorrectionLevel.Q, ErrorCorrectionLevel.H };
        for (int i = 0; i < 4; i++)
        {
            Texture2D t = QrcodeUtils.MakeQrcodeTexture(Url, 300, 200, 1, i);
            Assert.Equal((300, 200), (t.width, t.height));
            Result r = Read(t);
            Assert.Equal(Url, r.Text);
            Assert.Equal(levels[i].ToString(), r.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL]);
        }

        // The logo variant is always H and still reads with a solid logo in its centre.
        Texture2D logo = QrcodeUtils.MakeQrcodeWithLogoTexture(Url, 256, 256, Solid(100, 100, new Color32(255, 0, 0, 255)));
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
        pages.transform.Find("image1").GetComponent<ShareImage>().imgShareImage.sprite =
            Sprite.Create(Solid(720, 1280, new Color32(0, 0, 255, 255)), new Rect(0, 0, 720, 1280), new Vector2(0.5f, 0.5f));
        RectTransform content = (RectTransform)pages.transform;

        // A swipe short of half a page snaps back to the first picture; past half, to the second.
        content.anchoredPosition = new Vector2(-300, 0);
        Game.Do("drag " + C + "objShareImages", "tap " + C + "objRadioGroup/tabTimeline", "tap " + C + "btnShare");
        Assert.Equal(0, content.anchoredPosition.x);
        using (SKBitmap b = Jpg("share.jpg")) Assert.True(b.GetPixel(360, 200).Blue > 200 && b.GetPixel(360, 200).Red > 200);
        content.anchoredPosition = new Vector2(-400, 0);
        Game.Do("drag " + C + "objShareImages", "tap " + C + "btnShare");
        Assert.Equal(-720, content.anchoredPosition.x);
        using (SKBitmap b = Jpg("share.jpg")) Assert.True(b.GetPixel(360, 200).Blue > 200 && b.GetPixel(360, 200).Red < 60);
        Assert.Equal(2, UnityBridge.Shares.Count);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void NothingGoesOutBeforeATabAndReopeningUsesTheNewLink()
    {
        Game.Start();
        Open("", Url);
        Game.Do("tap " + C + "btnShare", "wait 1");
        Assert.DoesNotContain(UnityBridge.Calls, c => c.Method == "shareApp" || c.Method == "copyText" || c.Method == "saveImageToAlbum");

        Game.Do("tap UI2Canvas/ShareUI/btnCancel");
        const string Other = "https://example.com/invite?code=77";
        Open("", Other);
        Game.Do("tap " + C + "objRadioGroup/tabQrcode", "tap " + C + "btnShare", "tap " + C + "objRadioGroup/tabUrl", "tap " + C + "btnShare");
        using (SKBitmap q = Jpg("qrcode.jpg")) Assert.Equal(Other, Read(q).Text);
        Assert.Equal(Other, UnityBridge.CopiedText);
        Assert.Empty(UnityHost.Errors);
    }
}
