// Stand-in of the Unity engine: scenes built from the start program's table, and Resources with blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An object of a scene or prefab that no field of its scripts names: a path under the root, its components, and whether it is active.</summary>
    public class ObjectSpec
    {
        public string Path;
        public Type[] Components = new Type[0];
        public bool Active = true;
        /// <summary>Values the editor would have set on the object's components.</summary>
        public Action<GameObject> Setup;
        public ObjectSpec(string path, params Type[] components) { Path = path; Components = components; }
    }

    public class SceneSpec
    {
        public Type Root;
        public List<ObjectSpec> Objects = new List<ObjectSpec>();
        /// <summary>Wiring done after the objects are built and filled, before they come alive.</summary>
        public Action<GameObject> Setup;
    }

    internal static class Builder
    {
        /// <summary>Builds a root with its main component (if any), extra objects, filled fields and setup.</summary>
        public static GameObject Build(string name, Type rootType, List<ObjectSpec> objects, Action<GameObject> setup, bool blankRoot)
        {
            bool wasBuilding = Engine.building;
            Engine.building = true;
            try
            {
                var root = new GameObject(name);
                root.blank = blankRoot;
                if (rootType != null) root.AddComponent(rootType);
                var made = new List<GameObject> { root };
                foreach (ObjectSpec spec in objects ?? new List<ObjectSpec>())
                {
                    GameObject go = PathObject(root, spec.Path);
                    foreach (Type t in spec.Components) if (go.Existing(t) == null) go.AddComponent(t);
                    go.selfActive = spec.Active;
                    made.Add(go);
                }
                foreach (GameObject go in made)
                    foreach (Component c in go.components.ToList()) Filler.Fill(c, 1);
                foreach (ObjectSpec spec in objects ?? new List<ObjectSpec>())
                    spec.Setup?.Invoke(PathObject(root, spec.Path));
                setup?.Invoke(root);
                return root;
            }
            finally { Engine.building = wasBuilding; }
        }

        static GameObject PathObject(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.Roots.ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (!EngineHost.Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            EngineHost.pendingLoads++;
            Engine.endOfFrame.Add(() =>
            {
                EngineHost.pendingLoads--;
                Load(sceneName, mode);
                op.Finish();
            });
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            SceneSpec spec = EngineHost.Scenes[sceneName];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in Engine.scenes.ToList())
                {
                    foreach (GameObject root in old.Roots.ToList()) Engine.DestroyNow(root);
                    old.loaded = false;
                    Engine.scenes.Remove(old);
                }
                Engine.active = null;
            }
            SceneData scene = Engine.NewScene(sceneName);
            if (Engine.active == null) Engine.active = scene;
            GameObject rootObject = Builder.Build(sceneName, spec.Root, spec.Objects, spec.Setup, false);
            Engine.Place(rootObject, scene);
            Engine.UpdateLife(rootObject, new HashSet<MonoBehaviour>());
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Unloading the only loaded scene goes ahead in this stub, unlike Unity, which refuses
            // to unload the last loaded scene and returns null.
            SceneData scene = Engine.scenes.LastOrDefault(s => s.name == sceneName);
            if (scene == null) return null;
            EngineHost.pendingLoads++;
            Engine.endOfFrame.Add(() =>
            {
                EngineHost.pendingLoads--;
                foreach (GameObject root in scene.Roots.ToList()) Engine.DestroyNow(root);
                scene.loaded = false;
                Engine.scenes.Remove(scene);
                if (Engine.active == scene) Engine.active = Engine.scenes.FirstOrDefault();
                op.Finish();
            });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        public static Scene GetActiveScene() { return new Scene(Engine.active); }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.LastOrDefault(s => s.name == name)); }
    }
}

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string name = path.Split('/').Last();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                EngineHost.Prefabs.TryGetValue(path, out SceneSpec spec);
                // A GameObject or plain Object request with no prefab registered for the path
                // still gives a new blank object named after the last path part, unlike Unity,
                // which returns null for a missing asset.
                return Builder.Build(name, spec?.Root, spec?.Objects, spec?.Setup, true);
            }
            if (type == typeof(TextAsset))
            {
                string folder = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
                if (!Directory.Exists(folder)) return null;
                string file = Directory.GetFiles(folder, name + ".*").FirstOrDefault();
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
            {
                // Sprites, textures, audio clips and materials are never read from disk: any path
                // gives a new blank instance, unlike Unity, which returns null when no such asset
                // exists.
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
                return blank;
            }
            // Every other asset type gives null here, even where Unity would find the asset.
            return null;
        }
        /// <summary>
        /// Always empty, unlike Unity, which returns the matching assets found under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            EngineHost.pendingLoads++;
            Engine.endOfFrame.Add(() =>
            {
                EngineHost.pendingLoads--;
                request.loaded = Load(path, type);
                request.Finish();
            });
            return request;
        }

        /// <summary>
        /// Frees nothing and is finished at once, whereas Unity's operation really unloads assets
        /// and is not done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
