// Stand-in for Unity's GUIText (not its code): keeps its text, font and material; draws nothing.
namespace UnityEngine
{
    public class GUIText : GUIElement
    {
        public string text = "";
        public Font font;
        public Material material;
    }
}
