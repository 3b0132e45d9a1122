// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI with the text settings the game writes; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;
        public Vector4 margin { get; set; }
        public float lineSpacing { get; set; }
        public float lineSpacingAdjustment { get; set; }
        public Material fontMaterial { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
