// Stand-in for Unity's Texture (not its code): a blank texture with a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width = 64;
        protected int m_Height = 64;

        // Settable here so a host can give a placeholder its real size.
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }
}
