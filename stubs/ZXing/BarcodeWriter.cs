// Stand-in for ZXing.Net's Unity writer (ZXing.BarcodeWriter): renders to Color32[]; the ZXing.Net package does the encoding.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter() { Renderer = new Color32Renderer(); }

        class Color32Renderer : IBarcodeRenderer<Color32[]>
        {
            public Color32[] Render(BitMatrix m, BarcodeFormat format, string content) => Render(m, format, content, null);

            // Row 0 of the result is the bottom row, as Texture2D.SetPixels32 expects.
            public Color32[] Render(BitMatrix m, BarcodeFormat format, string content, EncodingOptions options)
            {
                var black = new Color32(0, 0, 0, 255);
                var white = new Color32(255, 255, 255, 255);
                var r = new Color32[m.Width * m.Height];
                int k = 0;
                for (int y = m.Height - 1; y >= 0; y--)
                    for (int x = 0; x < m.Width; x++)
                        r[k++] = m[x, y] ? black : white;
                return r;
            }
        }
    }
}
