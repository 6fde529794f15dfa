// Stand-in of Unity's UI: ScrollRect (a plain component; nothing scrolls).
namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour
    {
    }
}
