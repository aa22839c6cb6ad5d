// Stand-in for EZ GUI's UISlider (not its code): keeps its value (0..1) and default value.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
    public float defaultValue;

    float m_Value;
    bool m_Set;

    /// <summary>The slider's position, 0..1; defaultValue until first set.</summary>
    public float Value
    {
        get { return m_Set ? m_Value : defaultValue; }
        set
        {
            m_Value = Mathf.Clamp01(value);
            m_Set = true;
        }
    }
}
