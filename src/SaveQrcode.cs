/*
 * Acts as a share listener: it first has TabShareQrcode write the QR image to qrcode.jpg under
 * persistentDataPath, then asks SentManager to add that file to the album.
 */
using UnityEngine;

public class SaveQrcode : MonoBehaviour, IShareListener
{
    public void OnShare()
    {
        Debug.Log("save qrcode to album...");
        string savePath = Application.persistentDataPath + "/qrcode.jpg";
        // 先将二维码保存到本地，再存入相册
        transform.GetComponent<TabShareQrcode>().SaveImage(savePath);
        SentManager.GetInstance().SaveImageToAlbum(savePath);
    }
}
