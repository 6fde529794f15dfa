// Stand-in of the Unity engine: what the editor would have wired - serialized fields filled with blank views - and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Filler
    {
        const int Depth = 3;

        public static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.IsLiteral) return false;
            // Unity still serializes public or [SerializeField] fields marked [HideInInspector];
            // here they count as unserialized, so Fill leaves them unset.
            if (f.IsDefined(typeof(HideInInspector), true)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>The instance fields of a component's own types, most derived first, without the engine's base classes.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>A serialized UnityEvent is never null in the engine, [HideInInspector] or not.</summary>
        public static void FillEvents(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()).Where(f => IsSerialized(f) || f.IsPublic && f.IsDefined(typeof(HideInInspector), true)))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && !f.FieldType.ContainsGenericParameters && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
        }

        public static void Fill(Component c, int depth)
        {
            if (depth > Depth || c is Transform) return;
            FillEvents(c);
            foreach (FieldInfo f in Fields(c.GetType()).Where(IsSerialized))
            {
                Type ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || f.GetValue(c) is Object current && current) continue;
                if (EngineHost.SceneType != null && EngineHost.SceneType.IsAssignableFrom(ft))
                {
                    f.SetValue(c, c.transform.root.gameObject.Existing(ft) ?? SceneRoot(ft));
                    continue;
                }
                if (ft != typeof(GameObject) && !CanAdd(ft) && ft != typeof(Transform) || EngineHost.Unset.Contains(f)) continue;
                var child = new GameObject(f.Name) { blank = true };
                child.transform.SetParent(c.transform, false);
                if (ft == typeof(GameObject)) f.SetValue(c, child);
                else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(c, child.transform);
                else
                {
                    child.blank = false;
                    Component added = child.AddComponent(ft);
                    child.blank = true;
                    f.SetValue(c, added);
                    Fill(added, depth + 1);
                }
            }
        }

        /// <summary>The root component of the newest loaded scene that fits the type.</summary>
        static Object SceneRoot(Type type)
        {
            for (int i = Engine.scenes.Count - 1; i >= 0; i--)
                foreach (GameObject root in Engine.scenes[i].Roots)
                {
                    Component c = root.Existing(type);
                    if (c != null) return c;
                }
            return null;
        }
    }

    internal static class Copier
    {
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var clone = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, clone, new Dictionary<Object, Object>());
                // Unity appends "(Clone)" to the name of any instantiated object, this kind
                // included; this branch keeps the original name.
                clone.name = original.name;
                return clone;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Object)pair.Value, map);
                        Filler.FillEvents((Component)pair.Value);
                    }
            }
            finally { Engine.building = wasBuilding; }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            else
            {
                Engine.Place(copy, Engine.ActiveSceneData);
                Engine.UpdateLife(copy, new HashSet<MonoBehaviour>());
            }
            if (position.HasValue) copy.transform.position = position.Value;
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { blank = source.blank, tag = source.tag, layer = source.layer };
            go.selfActive = source.selfActive;
            map[source] = go;
            map[source.transform] = go.transform;
            CopyTransform(source.transform, go.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                if (c is Behaviour b) SetEnabledSilently((Behaviour)nc, b.enabled);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void SetEnabledSilently(Behaviour b, bool value)
        {
            typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(b, value);
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.sizeDelta = rf.sizeDelta; rt.pivot = rf.pivot; rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax;
                rt.offsetMin = rf.offsetMin; rt.offsetMax = rf.offsetMax;
            }
        }

        /// <summary>Copies the serialized fields (every field of the stand-in's own components), pointing references into the copy.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Filler.Fields(from.GetType()))
            {
                bool allFields = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (f.IsStatic || f.IsInitOnly && !allFields) continue;
                if (!allFields && (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                // Unity copies a UnityEvent's persistent listeners into the clone; here events are
                // skipped, and FillEvents then gives the copy a new empty event, so listeners on
                // the original do not carry over.
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(to, Map(f.GetValue(from), map));
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Map(array.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Map(item, map));
                    return copy;
                // Unity gives the clone its own instance of each plain [Serializable] class; here
                // any such reference is shared by the original and the copy, and only arrays and
                // generic lists get new containers.
                default: return value;
            }
        }
    }
}
