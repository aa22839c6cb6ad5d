// Stand-in for Unity's Gizmos (not its code): editor drawing, which draws nothing here.
namespace UnityEngine
{
    public class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawIcon(Vector3 center, string name) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
