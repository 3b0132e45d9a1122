// Stand-in for Unity (UnityEngine): assets (TextAsset, Sprite, Texture2D with pixels, Material, PhysicsMaterial2D), AssetBundle and Resources read from data/, JsonUtility, LoadImage and EncodeToJPG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using SkiaSharp;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class Material : Object { }

    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
    }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    // Pixels row by row from the bottom, as in Unity; allocated on first use.
    public class Texture2D : Texture
    {
        int w, h;
        readonly Color32 fill;
        Color32[] px;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipChain arguments are ignored; every pixel is kept as a Color32.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; }
        internal Texture2D() : this(720, 1280, new Color32(255, 255, 255, 255)) { }
        internal Texture2D(int width, int height, Color32 fill) : this(width, height) { this.fill = fill; }

        public override int width => w;
        public override int height => h;
        internal Color32[] Pixels { get { if (px == null) { px = new Color32[w * h]; if (fill.a != 0) Array.Fill(px, fill); } return px; } }

        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = color; }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void SetPixels32(Color32[] colors) => SetPixels32(0, 0, w, h, colors);
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels32: the block does not fit the texture or the array is too small.");
            for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, Pixels, (y + j) * w + x, blockWidth);
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx), b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        /// <summary>
        /// Does nothing, unlike Unity, which uploads the changed pixels to the GPU; here reads see
        /// SetPixel changes without it.
        /// </summary>
        public void Apply() { }

        internal void Load(int width, int height, SKColor[] p)
        {
            w = width; h = height; px = new Color32[w * h];
            for (int i = 0; i < px.Length; i++) { SKColor c = p[(h - 1 - i / w) * w + i % w]; px[i] = new Color32(c.Red, c.Green, c.Blue, c.Alpha); }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            using var bmp = SKBitmap.Decode(data);
            if (bmp == null) return false;
            tex.Load(bmp.Width, bmp.Height, bmp.Pixels);
            return true;
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            int w = tex.width, h = tex.height;
            var bytes = new byte[w * h * 4];
            var p = tex.Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = p[y * w + x];
                    int o = ((h - 1 - y) * w + x) * 4;
                    bytes[o] = c.r; bytes[o + 1] = c.g; bytes[o + 2] = c.b; bytes[o + 3] = c.a;
                }
            using var bmp = new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul));
            Marshal.Copy(bytes, 0, bmp.GetPixels(), bytes.Length);
            using var data = bmp.Encode(SKEncodedImageFormat.Jpeg, quality);
            return data.ToArray();
        }
    }

    // A blank sprite (or texture) is a white 720x1280 picture.
    public class Sprite : Object
    {
        internal Sprite() : this(new Texture2D(), new Rect(0, 0, 720, 1280), new Vector2(360, 640)) { }
        Sprite(Texture2D t, Rect r, Vector2 p) { texture = t; rect = r; pivot = p; }
        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector2 pivot { get; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture, rect, Vector2.Scale(rect.size, pivot));
    }

    // A folder: LoadAsset reads a TextAsset from the file whose name without extension matches; other assets are blank.
    public class AssetBundle : Object
    {
        readonly string folder;
        public AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }
        public T LoadAsset<T>(string name) where T : Object => (T)Resources.Read(folder, name, typeof(T));
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        // DataPath/Resources/<path>.* for text; a GameObject is a blank prefab.
        public static T Load<T>(string path) where T : Object
        {
            if (!cache.TryGetValue((path, typeof(T)), out var o) || o == null)
                cache[(path, typeof(T))] = o = Read(Path.Combine(UnityHost.DataPath, "Resources", Path.GetDirectoryName(path) ?? ""), Path.GetFileName(path), typeof(T));
            return (T)o;
        }

        internal static Object Read(string folder, string name, Type t)
        {
            if (t == typeof(TextAsset) || t == typeof(Object))
            {
                if (Directory.Exists(folder))
                    foreach (var f in Directory.GetFiles(folder))
                        if (Path.GetFileNameWithoutExtension(f) == name) return new TextAsset(File.ReadAllText(f)) { name = name };
                return null;
            }
            return UnityHost.Blank(t, name, null, true);
        }
    }

    // Public fields from a JSON object; numbers are taken from strings too.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.String && e.GetString() == "true";
            if (t.IsPrimitive || t.IsEnum)
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                if (t.IsEnum) return Enum.ToObject(t, (long)d);
                return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (e.ValueKind == JsonValueKind.Object && !typeof(IEnumerable).IsAssignableFrom(t))
            {
                object o = Activator.CreateInstance(t);
                // Only public fields are filled; Unity's JsonUtility also fills private fields
                // marked [SerializeField].
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (e.TryGetProperty(f.Name, out var v)) f.SetValue(o, Read(v, f.FieldType));
                return o;
            }
            return JsonSerializer.Deserialize(e.GetRawText(), t, opts);
        }
    }
}
