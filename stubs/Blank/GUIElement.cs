// Stand-in for Unity's GUIElement (not its code): a screen element placed by its transform; HitTest does the rect math.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        // The pixel offset and size added to the transform's placement (GUITexture has one).
        internal virtual Rect Inset { get { return new Rect(0f, 0f, 0f, 0f); } }

        /// <summary>
        /// The element's rect in screen pixels: transform.position x,y (0..1 of the screen) is its centre,
        /// localScale x,y (0..1 of the screen) its size, then the pixel inset is added.
        /// </summary>
        public Rect GetScreenRect()
        {
            float w = Screen.width, h = Screen.height;
            Vector3 pos = transform.position;
            Vector3 scale = transform.localScale;
            Rect inset = Inset;
            return new Rect(pos.x * w - scale.x * w / 2f + inset.x, pos.y * h - scale.y * h / 2f + inset.y,
                scale.x * w + inset.width, scale.y * h + inset.height);
        }

        public bool HitTest(Vector3 screenPosition)
        {
            Rect r = GetScreenRect();
            return screenPosition.x >= r.xMin && screenPosition.x <= r.xMax
                && screenPosition.y >= r.yMin && screenPosition.y <= r.yMax;
        }
    }
}
