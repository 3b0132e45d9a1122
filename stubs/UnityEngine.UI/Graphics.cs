// Stand-in for Unity (UnityEngine.UI): Graphic, Text, Image, RawImage and the vertex types; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;

        // Widest line, about 0.6 of the font size per character, rich-text tags left out.
        public float preferredWidth
        {
            get
            {
                int n = 0;
                foreach (string line in Regex.Replace(text ?? "", "<[^>]*>", "").Split('\n')) if (line.Length > n) n = line.Length;
                return n * fontSize * 0.6f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        public void AddUIVertexQuad(UIVertex[] verts) { vertices.AddRange(verts); }
    }
}
