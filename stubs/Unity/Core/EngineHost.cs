// Stand-in of the Unity engine: what the start program gives the engine (the scene table, prefab extras) and how it drives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Scene name -> root component type and extra objects.</summary>
        public static readonly Dictionary<string, SceneSpec> Scenes = new Dictionary<string, SceneSpec>();
        /// <summary>Resources path -> extra objects of that blank prefab.</summary>
        public static readonly Dictionary<string, SceneSpec> Prefabs = new Dictionary<string, SceneSpec>();
        /// <summary>Serialized fields that the editor leaves unset: they stay null instead of getting a blank view.</summary>
        public static readonly HashSet<System.Reflection.FieldInfo> Unset = new HashSet<System.Reflection.FieldInfo>();
        /// <summary>The game's scene base type: a field of that type gets the loaded scene's root component.</summary>
        public static Type SceneType;
        /// <summary>The folder of the game's data files that Resources.Load reads as TextAssets.</summary>
        public static string ResourcesFolder = "Resources";
        /// <summary>The data folder (PlayerPrefs, the device id, the bundle cache); null: GAME_DATA_DIR.</summary>
        public static string DataFolder;
        internal static int pendingLoads;

        static readonly List<string> log = new List<string>();

        internal static void Log(string line)
        {
            lock (log) log.Add(line);
        }

        /// <summary>The lines logged since the last call.</summary>
        public static List<string> TakeLog()
        {
            lock (log) { var lines = log.ToList(); log.Clear(); return lines; }
        }

        /// <summary>True while a web request, scene load or resource load is under way.</summary>
        public static bool Busy { get { return Engine.Busy || pendingLoads > 0; } }

        /// <summary>Runs one frame of 1/30 s of game time.</summary>
        public static void Frame() { Engine.Frame(); }

        /// <summary>Root objects of the loaded scenes, oldest scene first, then those kept with DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> Roots()
        {
            foreach (SceneData scene in Engine.scenes.ToList())
                foreach (GameObject root in scene.Roots) yield return root;
            foreach (GameObject root in Engine.Persistent.Roots) yield return root;
        }

        /// <summary>Sends an engine message (OnMouseDown, ...) to the scripts of an object, as the engine's input would.</summary>
        public static bool SendMessage(GameObject target, string message)
        {
            bool any = false;
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled && Messages.Has(b, message)) { any = true; Messages.Send(b, message); }
            return any;
        }

        public static bool HasMessage(GameObject target, string message)
        {
            return target.components.OfType<MonoBehaviour>().Any(b => b.isActiveAndEnabled && Messages.Has(b, message));
        }

        /// <summary>Runs an action as the engine runs a script's callback: an exception is logged and the frame goes on.</summary>
        public static void Run(Action action) { Engine.Safe(action); }
    }
}
