// Stand-in for Unity's immediate-mode GUI (not its code): draws nothing, but counts the textures it was asked to draw.
// A host may "press" a button by its text.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public class GUIStyle
    {
        public Font font;
    }

    public class GUI
    {
        public static Color color = Color.white;

        /// <summary>
        /// Host hook: the next GUI.Button drawn with exactly this text returns true (once), as if clicked.
        /// Null (the default) means no button is pressed.
        /// </summary>
        public static string pressedButton;

        /// <summary>Host hook: when set, the next GUI.TextField returns this text (once), as if typed.</summary>
        public static string typedText;

        public static bool Button(Rect position, string text)
        {
            if (pressedButton == null || pressedButton != text) return false;
            pressedButton = null;
            return true;
        }

        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            if (typedText == null) return text;
            string t = typedText;
            typedText = null;
            return t;
        }

        public static void Box(Rect position, string text) { }

        public static void Label(Rect position, string text, GUIStyle style) { }

        /// <summary>How many textures DrawTexture was asked to draw, and the last (for hosts and tests).</summary>
        public static int drawnTextureCount;
        public static Texture lastDrawnTexture;

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            drawnTextureCount++;
            lastDrawnTexture = image;
        }
    }
}
