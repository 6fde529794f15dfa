// Stand-in of the Unity engine: Camera (no rendering; screen and world points are the same).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera among live objects.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllLiveObjects())
                {
                    Camera c = go.components.OfType<Camera>().FirstOrDefault(k => k.enabled);
                    if (c != null) return c;
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
