// Stand-in for the image-cache utility CacheImage: loads an image from a local path, a file:// URL or its copy in
// persistentDataPath/ImageCache (named by the URL's MD5) as a Sprite, a frame later.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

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
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(File.ReadAllBytes(path)))
        {
            return null;
        }
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
