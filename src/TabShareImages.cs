/*
 * Image-carousel share tab. Start hooks PageView page changes to track the selected index and
 * collects the ShareImage children of the ScrollRect content. SetInfo builds one QR code sprite
 * from the share URL and applies it to every image. It then loads the avatar asynchronously and
 * applies it to every image when it arrives. SaveImage writes the selected page's image to a file.
 */
using UnityEngine;
using UnityEngine.UI;

// 分享图片
public class TabShareImages : MonoBehaviour, IShareContent
{
    ShareImage[] _shareImages = null;
    int _crtImageIdx = -1; // 当前选中分享图片序号(默认-1)

    void Start()
    {
        // PageView组件与头像图片组件都不可缺少
        PageView pageView = transform.GetComponent<PageView>();
        pageView.OnPageChanged = OnPageChanged;  // 设置页面改变响应方法
        pageView.PageTo(0);
        // image数组实例化
        ScrollRect scrollRect = transform.GetComponent<ScrollRect>();
        // SetInfo returns early until this array exists, so it depends on Start having run.
        _shareImages = scrollRect.content.GetComponentsInChildren<ShareImage>();
    }

    // 页面改变响应方法
    private void OnPageChanged(int idx)
    {
        _crtImageIdx = idx;
    }

    // 保存当前显示的图片到本地
    public void SaveImage(string path)
    {
        if (_crtImageIdx == -1) return;  // 未初始化序号
        // The page index is used directly as a position in _shareImages, so pages must follow the
        // ShareImage child order.
        _shareImages[_crtImageIdx].SaveToFile(path);
    }

    // 设置分享相关信息
    public void SetInfo(string avatarUrl, string shareUrl)
    {
        if (_shareImages == null) return;

        // 生成二维码图片
        if (shareUrl != null && shareUrl != "")
        {
            // One sprite is shared by all images rather than built for each.
            Sprite qrcodeSprite = QrcodeUtils.MakeQrcodeSprite(shareUrl, 256, 256, 0);
            foreach(ShareImage image in _shareImages)
            {
                image.SetQrcode(qrcodeSprite);
            }
        }

        // 下载头像图片
        SentManager.GetInstance().LoadImageByURL(avatarUrl, sp => {
            // A failed download leaves the existing avatars unchanged.
            if (sp == null) return;
            foreach(ShareImage image in _shareImages)
            {
                image.SetAvatar(sp);
            }
        });
    }
}
