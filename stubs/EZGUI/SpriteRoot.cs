// Stand-in for EZ GUI's SpriteRoot (not its code): a sprite's colour and size, kept; draws nothing.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
    public Color Color = Color.white;
    public float width = 1f;
    public float height = 1f;

    public virtual void SetColor(Color c) { Color = c; }

    public virtual void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }
}
