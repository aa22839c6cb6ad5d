// Stand-in for Unity's Shader (not its code): a named blank shader; Find gives one per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out Shader s))
            {
                s = new Shader();
                s.name = name;
                found[name] = s;
            }
            return s;
        }
    }
}
