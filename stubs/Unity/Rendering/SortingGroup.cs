// Stand-in of the Unity engine: UnityEngine.Rendering.SortingGroup (a plain data holder).
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
