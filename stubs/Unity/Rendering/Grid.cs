// Stand-in of the Unity engine: Grid (a plain component).
namespace UnityEngine
{
    public sealed class Grid : Behaviour
    {
    }
}
