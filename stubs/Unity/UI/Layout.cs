// Stand-in of Unity's UI: layout groups (plain components; no layout is computed).
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : Behaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
