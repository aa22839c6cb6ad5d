// Stand-in for Unity's Material (not its code): keeps colour, shader, texture and named float values; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Lists (not a dictionary) so that Instantiate's copy of a material gets its own.
        List<string> floatNames = new List<string>();
        List<float> floatValues = new List<float>();

        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = Vector2.one;
        public int renderQueue = 2000;

        public void SetFloat(string propertyName, float value)
        {
            int i = floatNames.IndexOf(propertyName);
            if (i >= 0) floatValues[i] = value;
            else { floatNames.Add(propertyName); floatValues.Add(value); }
        }

        /// <summary>The value SetFloat gave that name, else 0.</summary>
        public float GetFloat(string propertyName)
        {
            int i = floatNames.IndexOf(propertyName);
            return i >= 0 ? floatValues[i] : 0f;
        }
    }
}
