/*
 * Represents one shareable picture with avatar and QR code overlays. SaveToFile copies the base
 * sprite's pixels into a new texture and pastes the avatar and QR code, each scaled to 100x100, at
 * fixed pixel positions. It then encodes the result as JPG, writes it to the given path and
 * destroys each temporary texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareImage : MonoBehaviour
{
    public Image imgShareImage;
    public Image imgAvatar;
    public Image imgQrcode;
    [HideInInspector]
    public int index; // 序号
    
    public void SetQrcode(Sprite sprite)
    {
        imgQrcode.sprite = sprite;
    }

    public void SetAvatar(Sprite sprite)
    {
        imgAvatar.sprite = sprite;
    }

    // 将分享图片保存到文件
    public void SaveToFile(string path)
    {
        Debug.Log("save to: " + path);

        // 深拷贝一张新图，合成带头像、二维码的图片
        Texture2D tex = imgShareImage.sprite.texture;
        Texture2D newTex = new Texture2D(tex.width, tex.height);
        // GetPixels32 needs a readable source texture; writing into a separate texture leaves the
        // displayed sprite untouched.
        newTex.SetPixels32(0, 0, tex.width, tex.height, tex.GetPixels32());
        // 插入头像
        if (imgAvatar.sprite != null && imgAvatar.sprite.texture != null)
        {
            Texture2D avatar = TextureUtils.ScaleTexture(imgAvatar.sprite.texture, 100, 100);
            // Pixel coordinates start at the bottom-left, so the avatar covers x 61 to 160 and y
            // 67 to 166.
            newTex.SetPixels32(61, 67, 100, 100, avatar.GetPixels32());
            Destroy(avatar);
        }
        // 插入二维码
        if (imgQrcode.sprite != null && imgQrcode.sprite.texture != null)
        {
            Texture2D qrcode = TextureUtils.ScaleTexture(imgQrcode.sprite.texture, 100, 100);
            // Same row as the avatar, spanning x 560 to 659.
            newTex.SetPixels32(560, 67, 100, 100, qrcode.GetPixels32());
            Destroy(qrcode);
        }
        newTex.Apply();

        byte[] bytes = newTex.EncodeToJPG();
        // The JPG bytes are already in memory, so the texture can be destroyed before the write.
        Destroy(newTex);
        System.IO.File.WriteAllBytes(path, bytes);
    }
}
