// Stand-in for EZ GUI's SpriteText (not its code): a text label's text and colour, kept; draws nothing.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public Color Color = Color.white;

    string m_Text = "";

    public string Text
    {
        get { return m_Text; }
        set { m_Text = value ?? ""; }
    }
}
