// Stand-in for TextMesh Pro (TMPro): text components that hold their text for the screen print-out.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft, Center
    }

    public class TextMeshPro : ScreenTextComponent
    {
        public Color color = Color.white;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public float fontSize = 36f;
    }

    public class TMP_InputField : ScreenTextComponent
    {
    }
}
