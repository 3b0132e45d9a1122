using System;
using System.Collections;
using System.IO;
using SkiaSharp;
using UnityEngine;

/// <summary>
/// Loads an image by URL as a Sprite, keeping the file in persistentDataPath/ImageCache under the
/// MD5 of the URL. A cached file, a local path or a file:// URL can be read; there is no network
/// download, so any other URL, like an unreadable image, gives null. The callback runs a frame
/// later, as after a download.
/// </summary>
public class CacheImage
{
    private MonoBehaviour _host;
    private Action<Sprite> _onComplete;

    public static string GetMD5WithString(string str)
    {
        return Constant.UserMd5(str);
    }

    public static CacheImage Cache(MonoBehaviour host, Action<Sprite> onComplete)
    {
        CacheImage ci = new CacheImage();
        ci._host = host;
        ci._onComplete = onComplete;
        return ci;
    }

    public void DownLoad(string url, string fileName, Action<Sprite> onComplete)
    {
        _host.StartCoroutine(Load(url, fileName, onComplete ?? _onComplete));
    }

    private IEnumerator Load(string url, string fileName, Action<Sprite> onComplete)
    {
        yield return null;
        onComplete?.Invoke(LoadSprite(url, fileName));
    }

    private static Sprite LoadSprite(string url, string fileName)
    {
        string dir = Path.Combine(Application.persistentDataPath, "ImageCache");
        string path = Path.Combine(dir, fileName);
        if (!File.Exists(path))
        {
            string src = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (!File.Exists(src))
            {
                return null;
            }
            Directory.CreateDirectory(dir);
            File.Copy(src, path, true);
        }
        using (SKBitmap bmp = SKBitmap.Decode(path))
        {
            if (bmp == null)
            {
                return null;
            }
            int w = bmp.Width;
            int h = bmp.Height;
            SKColor[] px = bmp.Pixels;
            // 纹理的第一行在底部
            Color32[] colors = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    SKColor c = px[(h - 1 - y) * w + x];
                    colors[y * w + x] = new Color32(c.Red, c.Green, c.Blue, c.Alpha);
                }
            }
            Texture2D tex = new Texture2D(w, h);
            tex.SetPixels32(colors);
            tex.Apply();
            return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }
    }
}
