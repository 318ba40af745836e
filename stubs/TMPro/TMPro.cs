// Stand-in for TextMesh Pro (TMPro): text components that hold their text for the screen print-out.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft, Center
    }

    public class TextMeshPro : MonoBehaviour, IScreenText
    {
        string content = "";
        public Color color = Color.white;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public float fontSize = 36f;

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public string ScreenText
        {
            get { return content; }
        }
    }

    public class TMP_InputField : MonoBehaviour, IScreenText
    {
        string content = "";

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public string ScreenText
        {
            get { return content; }
        }
    }
}
