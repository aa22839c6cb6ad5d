// Stand-in for Unity's Font (not its code): a blank font asset.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
