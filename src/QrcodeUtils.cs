using UnityEngine;
using System.Collections.Generic;
using ZXing;
using ZXing.QrCode;

public class QrcodeUtils : MonoBehaviour
{
    /// <summary>
    /// Maps the int level 0–3 to ZXing's enum; any other value throws KeyNotFoundException on
    /// lookup.
    /// </summary>
    private static readonly Dictionary<int, ZXing.QrCode.Internal.ErrorCorrectionLevel> _mapErrorCorrection = new Dictionary<int, ZXing.QrCode.Internal.ErrorCorrectionLevel>
    {
        { 0, ZXing.QrCode.Internal.ErrorCorrectionLevel.L },
        { 1, ZXing.QrCode.Internal.ErrorCorrectionLevel.M },
        { 2, ZXing.QrCode.Internal.ErrorCorrectionLevel.Q },
        { 3, ZXing.QrCode.Internal.ErrorCorrectionLevel.H }
    };

    /// <summary>
    /// Make Qrcode Pixels 根据文本生成二维码Pixels
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="margin">边距</param>
    /// <param name="errorCorrectionLevel">纠错级别(用int值代表枚举，方便外部jslib调用)：
    /// 0-ErrorCorrectionLevel.L(7% correction)
    /// 1-ErrorCorrectionLevel.M(15% correction)
    /// 2-ErrorCorrectionLevel.Q(25% correction)
    /// 3-ErrorCorrectionLevel.H(30% correction)</param>
    /// <returns>二维码 Pixels</returns>
    public static Color32[] MakeQrcodePixels(string str, int width, int height, int margin = 1, int errorCorrectionLevel = 0)
    {
        var options = new QrCodeEncodingOptions();
        // Throws for levels outside 0–3; there is no fallback.
        options.ErrorCorrection = _mapErrorCorrection[errorCorrectionLevel];
        options.CharacterSet = "UTF-8";
        options.Width = width;
        options.Height = height;
        options.Margin = margin;

        var writer = new BarcodeWriter();
        writer.Format = BarcodeFormat.QR_CODE;
        writer.Options = options;

        return writer.Write(str);
    }

    /// <summary>
    /// Make Qrcode Texture 根据文本生成二维码Texture
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="margin">边距</param>
    /// <param name="errorCorrectionLevel">纠错级别(用int值代表枚举，方便外部jslib调用)：
    /// 0-ErrorCorrectionLevel.L(7% correction)
    /// 1-ErrorCorrectionLevel.M(15% correction)
    /// 2-ErrorCorrectionLevel.Q(25% correction)
    /// 3-ErrorCorrectionLevel.H(30% correction)</param>
    /// <returns>二维码 Texture</returns>
    public static Texture2D MakeQrcodeTexture(string str, int width, int height, int margin = 1, int errorCorrectionLevel = 0)
    {
        // SetPixels32 needs exactly width × height pixels, so the same width and height go to both
        // this texture and the encoder.
        Texture2D texture = new Texture2D(width, height);
        texture.SetPixels32(MakeQrcodePixels(str, width, height, margin, errorCorrectionLevel));
        // Apply uploads the new pixels; without it the texture keeps showing its old contents.
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Make Qrcode Sprite 根据文本生成二维码Sprite
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="margin">边距</param>
    /// <param name="errorCorrectionLevel">纠错级别(用int值代表枚举，方便外部jslib调用)：
    /// 0-ErrorCorrectionLevel.L(7% correction)
    /// 1-ErrorCorrectionLevel.M(15% correction)
    /// 2-ErrorCorrectionLevel.Q(25% correction)
    /// 3-ErrorCorrectionLevel.H(30% correction)</param>
    /// <returns>二维码 Sprite</returns>
    public static Sprite MakeQrcodeSprite(string str, int width, int height, int margin = 1, int errorCorrectionLevel = 0)
    {
        Texture2D texture = MakeQrcodeTexture(str, width, height, margin, errorCorrectionLevel);
        // The rect covers the whole texture and the pivot is its centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Make Qrcode With Logo Texture 生成带Logo的二维码Texture
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="logoTexture">Logo Texture</param>
    /// <param name="logoPercentage">Logo 面积占比，请不要超过 0.15</param>
    /// <param name="margin">边距</param>
    /// <returns></returns>
    public static Texture2D MakeQrcodeWithLogoTexture(string str, int width, int height, Texture2D logoTexture, float logoPercentage = 0.06f, int margin = 1)
    {
        // Only warns; a larger percentage is still used as given.
        if (logoPercentage > 0.15)
        {
            Debug.LogWarning("Logo 面积占比过大会导致二维码难以被识别，请降低 logoPercentage 的值");
        }
        // Single mip level (no mipmaps), so the SetPixel writes below are all that Apply has to
        // upload.
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

        var writer = new MultiFormatWriter();
        // Correction is fixed at H (about 30% recovery) whatever the caller wants, because the
        // logo overwrites the centre modules.
        var parames = new Dictionary<EncodeHintType, object>
        {
            { EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H },
            { EncodeHintType.CHARACTER_SET, "UTF-8" },
            { EncodeHintType.MARGIN, margin }
        };
        var result = writer.encode(str, BarcodeFormat.QR_CODE, width, height, parames);

        // 嵌入 Logo
        int[] rectangle = result.getEnclosingRectangle();
        // The enclosing rectangle is [left, top, width, height], so indexes 2 and 3 are the size
        // of the code area without margin.
        int rectangleWidth = rectangle[2];
        int rectangleHeight = rectangle[3];

        int logoRectangleLength = logoTexture.width * logoTexture.height;
        // Scales the logo so its area is logoPercentage of the code area. Example: 200×200 area,
        // 0.06, 100×100 logo gives sqrt(40000 × 0.06 / 10000) ≈ 0.49, so the logo becomes 48×48
        // after truncation, about 5.8%.
        float logoRatio = Mathf.Sqrt((rectangleWidth * rectangleHeight * logoPercentage) / (logoRectangleLength));

        var logoWidth = (int)(logoTexture.width * logoRatio);
        var logoHeight = (int)(logoTexture.height * logoRatio);
        // Centred on the whole image rather than on the enclosing rectangle.
        var logoStartX = (width - logoWidth) / 2;
        var logoStartY = (height - logoHeight) / 2;
        var scaledLogoTexture = TextureUtils.ScaleTexture(logoTexture, logoWidth, logoHeight);

        var writerWithLogo = new BarcodeWriter();
        // The code pixels must be written before the logo loop, or they would overwrite the logo.
        texture.SetPixels32(writerWithLogo.Write(result));

        for (int x = 0; x < logoWidth; x++)
        {
            for (int y = 0; y < logoHeight; y++)
            {
                var logoColor = scaledLogoTexture.GetPixel(x, y);
                // Only fully opaque logo pixels are copied; any alpha below 1 leaves the code
                // pixel unchanged, with no blending.
                if (logoColor.a >= 1)
                {
                    texture.SetPixel(logoStartX + x, logoStartY + y, logoColor);
                }
            }
        }

        // One Apply after all SetPixel calls uploads the code and the logo together.
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Make Qrcode With Logo Texture 生成带Logo的二维码Texture
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="logoSprite">Logo Sprite</param>
    /// <param name="logoPercentage">Logo 面积占比，请不要超过 0.15</param>
    /// <param name="margin">边距</param>
    /// <returns></returns>
    public static Texture2D MakeQrcodeWithLogoTexture(string str, int width, int height, Sprite logoSprite, float logoPercentage = 0.06f, int margin = 1)
    {
        // Uses the sprite's whole underlying texture, not only the sprite's rect.
        return MakeQrcodeWithLogoTexture(str, width, height, logoSprite.texture, logoPercentage, margin);
    }

    /// <summary>
    /// Make Qrcode With Logo Sprite 生成带Logo的二维码Sprite
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="logoTexture">Logo Texture</param>
    /// <param name="logoPercentage">Logo 面积占比，请不要超过 0.15</param>
    /// <param name="margin">边距</param>
    /// <returns></returns>
    public static Sprite MakeQrcodeWithLogoSprite(string str, int width, int height, Texture2D logoTexture, float logoPercentage = 0.06f, int margin = 1)
    {
        Texture2D texture = MakeQrcodeWithLogoTexture(str, width, height, logoTexture, logoPercentage, margin);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Make Qrcode With Logo Sprite 生成带Logo的二维码Sprite
    /// </summary>
    /// <param name="str">文本内容</param>
    /// <param name="width">要生成二维码图片的宽度</param>
    /// <param name="height">要生成二维码图片的高度</param>
    /// <param name="logoSprite">Logo Sprite</param>
    /// <param name="logoPercentage">Logo 面积占比，请不要超过 0.15</param>
    /// <param name="margin">边距</param>
    /// <returns></returns>
    public static Sprite MakeQrcodeWithLogoSprite(string str, int width, int height, Sprite logoSprite, float logoPercentage = 0.06f, int margin = 1)
    {
        Texture2D texture = MakeQrcodeWithLogoTexture(str, width, height, logoSprite.texture, logoPercentage, margin);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
