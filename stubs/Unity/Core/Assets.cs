// Stand-in of the Unity engine: art assets, all blank.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 1; } }
        public virtual int height { get { return 1; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, 1, 1); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// SetFloat and SetColor store nothing in this stub, and GetFloat always gives 0, unlike
        /// Unity, which keeps and returns the material's property values.
        /// </summary>
        public void SetFloat(string property, float value) { }
        public void SetColor(string property, Color value) { }
        public float GetFloat(string property) { return 0f; }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }
}
