// Stand-in for Unity's GUITexture (not its code): keeps its texture, colour and pixel inset; draws nothing.
namespace UnityEngine
{
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        internal override Rect Inset { get { return pixelInset; } }
    }
}
