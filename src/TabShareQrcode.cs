/*
 * QR code share tab: SetInfo sets this object's Image to a 256x256 QR code of a non-empty URL, and
 * SaveImage writes that texture as JPG.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabShareQrcode : MonoBehaviour, IShareContent
{
    public void SetInfo(string avatarUrl, string shareUrl)
    {
        // A null or empty URL keeps the previous sprite.
        if (shareUrl != null && shareUrl != "")
        {
            Image image = transform.GetComponent<Image>();
            image.sprite = QrcodeUtils.MakeQrcodeSprite(shareUrl, 256, 256, 1);
        }
    }

    public void SaveImage(string path)
    {
        Image image = transform.GetComponent<Image>();
        byte[] bytes = image.sprite.texture.EncodeToJPG();
        System.IO.File.WriteAllBytes(path, bytes);
    }
}
