// Stand-in of FullSerializer: fsSerializer, which turns objects into fsData and back by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>
    /// Writes and reads the public fields, the public properties with a public getter and setter,
    /// and the [SerializeField] private fields of a type and its base types ([NonSerialized] and
    /// static members are skipped, so are delegates and engine objects). Enums go by name,
    /// dictionaries as JSON objects. Reading fills an existing object in place where there is one,
    /// leaves members that the JSON lacks as they are and ignores JSON members it does not know.
    /// No "$type"/"$id" metadata is written or read.
    /// </summary>
    public class fsSerializer
    {
        const int MaxDepth = 64;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static readonly ConcurrentDictionary<Type, Member[]> membersOf = new();

        public fsResult TrySerialize<T>(T instance, out fsData data) => TrySerialize(typeof(T), instance, out data);

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                data = new fsData(Write(instance, instance?.GetType().Name ?? storageType.Name, 0));
                return fsResult.Success;
            }
            catch (Failure e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object boxed = instance;
            fsResult result = TryDeserialize(data, typeof(T), ref boxed);
            instance = boxed == null ? default : (T)boxed;
            return result;
        }

        /// <summary>Reads data as storageType; a non-null result is filled in place when it is an object.</summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            if (data == null)
                return fsResult.Fail("no data to read as " + storageType.Name);
            try
            {
                result = Read(data.token, storageType, result, storageType.Name, 0);
                return fsResult.Success;
            }
            catch (Failure e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        // ---- writing ----

        static JToken Write(object value, string path, int depth)
        {
            // A reference cycle fails here once 64 levels are passed, whereas FullSerializer
            // itself follows repeated objects with "$id" and "$ref" entries.
            if (depth > MaxDepth)
                throw new Failure(path + ": nested too deeply (a reference cycle?)");
            // Values go only through the fixed cases below: converters registered with
            // FullSerializer's AddConverter play no part in this stub.
            switch (value)
            {
                case null: return JValue.CreateNull();
                case string s: return new JValue(s);
                case char c: return new JValue(c.ToString());
                case bool b: return new JValue(b);
                case Enum e: return new JValue(e.ToString());
                case float f: return new JValue(double.Parse(f.ToString("R", Invariant), Invariant)); // 0.1f -> 0.1
                case IDictionary dictionary: return WriteDictionary(dictionary, path, depth);
                case IEnumerable items: return WriteList(items, path, depth);
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type == typeof(decimal))
                return new JValue(value);
            if (IsSkipped(type))
                throw new Failure(path + ": cannot serialize a " + type.Name);

            var obj = new JObject();
            // Members are copied straight off the object: FullSerializer's serialization callbacks
            // (fsISerializationCallbacks) are not run before or after writing or reading here.
            foreach (Member member in MembersOf(type))
                obj[member.Name] = Write(member.Get(value, path), path + "." + member.Name, depth + 1);
            return obj;
        }

        static JObject WriteDictionary(IDictionary dictionary, string path, int depth)
        {
            var obj = new JObject();
            foreach (DictionaryEntry entry in dictionary)
            {
                string key = entry.Key switch
                {
                    string s => s,
                    Enum e => e.ToString(),
                    IConvertible c => c.ToString(Invariant),
                    _ => throw new Failure(path + ": dictionary key of type " + entry.Key.GetType().Name + " cannot be a JSON member name"),
                };
                obj[key] = Write(entry.Value, path + "[" + key + "]", depth + 1);
            }
            return obj;
        }

        static JArray WriteList(IEnumerable items, string path, int depth)
        {
            var array = new JArray();
            int i = 0;
            foreach (object item in items)
                array.Add(Write(item, path + "[" + i++ + "]", depth + 1));
            return array;
        }

        // ---- reading ----

        static object Read(JToken token, Type type, object existing, string path, int depth)
        {
            if (depth > MaxDepth)
                throw new Failure(path + ": nested too deeply");
            if (token.Type is JTokenType.Null or JTokenType.Undefined)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type == typeof(string))
                return token.Type switch
                {
                    JTokenType.String => (string)token,
                    JTokenType.Integer or JTokenType.Float or JTokenType.Boolean => token.ToString(Newtonsoft.Json.Formatting.None), // lenient
                    _ => throw Mismatch(token, type, path),
                };
            if (type == typeof(bool))
                return ReadBool(token, path);
            if (type == typeof(char))
                return token.Type == JTokenType.String && ((string)token).Length == 1 ? ((string)token)[0] : throw Mismatch(token, type, path);
            if (type.IsEnum)
                return ReadEnum(token, type, path);
            if (type.IsPrimitive || type == typeof(decimal))
                return ReadNumber(token, type, path);
            if (type.IsArray)
            {
                List<object> items = ReadItems(token, type.GetElementType(), path, depth);
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (GenericArguments(type, typeof(IDictionary<,>)) is Type[] kv)
                return ReadDictionary(token, type, kv[0], kv[1], path, depth);
            Type[] itemArgs = GenericArguments(type, typeof(ICollection<>)) ?? (type.IsInterface ? GenericArguments(type, typeof(IEnumerable<>)) : null);
            if (itemArgs != null)
            {
                Type itemType = itemArgs[0];
                object list = type.IsInterface ? Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType)) : Create(type, path);
                MethodInfo add = typeof(ICollection<>).MakeGenericType(itemType).GetMethod("Add");
                foreach (object item in ReadItems(token, itemType, path, depth))
                    add.Invoke(list, new[] { item });
                return list;
            }
            return ReadObject(token, type, existing, path, depth);
        }

        static object ReadObject(JToken token, Type type, object existing, string path, int depth)
        {
            if (token is not JObject obj)
                throw Mismatch(token, type, path);
            object instance = existing != null && type.IsInstanceOfType(existing) ? existing : null;
            if (instance == null)
            {
                if (type.IsAbstract || type.IsInterface || type == typeof(object) || IsSkipped(type))
                    throw new Failure(path + ": cannot create a " + type.Name);
                instance = Create(type, path);
            }
            foreach (Member member in MembersOf(instance.GetType()))
            {
                if (!obj.TryGetValue(member.Name, out JToken value))
                    continue;
                string memberPath = path + "." + member.Name;
                object current = member.Type.IsValueType ? null : member.Get(instance, memberPath);
                member.Set(instance, Read(value, member.Type, current, memberPath, depth + 1), memberPath);
            }
            return instance;
        }

        /// <summary>With a parameterless constructor when the type has one (so field initialisers run), else without any.</summary>
        static object Create(Type type, string path)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor == null)
                return RuntimeHelpers.GetUninitializedObject(type);
            try
            {
                return constructor.Invoke(null);
            }
            catch (TargetInvocationException e)
            {
                throw new Failure(path + ": the constructor of " + type.Name + " threw " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static object ReadDictionary(JToken token, Type type, Type keyType, Type valueType, string path, int depth)
        {
            if (token is not JObject obj)
                throw Mismatch(token, type, path);
            Type concrete = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(keyType, valueType) : type;
            if (Create(concrete, path) is not IDictionary dictionary)
                throw new Failure(path + ": cannot fill a " + type.Name);
            foreach (JProperty property in obj.Properties())
            {
                object key = ReadKey(property.Name, keyType, path);
                dictionary[key] = Read(property.Value, valueType, null, path + "[" + property.Name + "]", depth + 1);
            }
            return dictionary;
        }

        static object ReadKey(string name, Type keyType, string path)
        {
            try
            {
                if (keyType == typeof(string))
                    return name;
                if (keyType.IsEnum)
                    return Enum.Parse(keyType, name, ignoreCase: true);
                if (typeof(IConvertible).IsAssignableFrom(keyType))
                    return Convert.ChangeType(name, keyType, Invariant);
            }
            catch (Exception e) when (e is FormatException or ArgumentException or OverflowException or InvalidCastException)
            {
            }
            throw new Failure(path + ": cannot read the key \"" + name + "\" as " + keyType.Name);
        }

        static List<object> ReadItems(JToken token, Type itemType, string path, int depth)
        {
            if (token is not JArray array)
                throw Mismatch(token, itemType.MakeArrayType(), path);
            var items = new List<object>();
            for (int i = 0; i < array.Count; i++)
                items.Add(Read(array[i], itemType, null, path + "[" + i + "]", depth + 1));
            return items;
        }

        static object ReadBool(JToken token, string path)
        {
            switch (token.Type)
            {
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Integer: return (long)token != 0; // lenient: 0 / 1
                case JTokenType.String when bool.TryParse((string)token, out bool b): return b; // lenient: "true" / "false"
                default: throw Mismatch(token, typeof(bool), path);
            }
        }

        static object ReadEnum(JToken token, Type type, string path)
        {
            try
            {
                if (token.Type == JTokenType.Integer)
                    return Enum.ToObject(type, (long)token);
                if (token.Type == JTokenType.String)
                    return Enum.Parse(type, (string)token, ignoreCase: true); // a name, or a number as text
            }
            catch (Exception e) when (e is ArgumentException or OverflowException)
            {
            }
            throw Mismatch(token, type, path);
        }

        static object ReadNumber(JToken token, Type type, string path)
        {
            object source = token.Type switch
            {
                JTokenType.Integer or JTokenType.Float => ((JValue)token).Value,
                JTokenType.String => ((string)token).Trim(), // lenient: a number held in a string
                _ => throw Mismatch(token, type, path),
            };
            bool integral = type != typeof(float) && type != typeof(double) && type != typeof(decimal);
            if (integral && source is double d)
                source = Math.Truncate(d); // lenient: 2.0 (or 2.5) into an int gives 2
            try
            {
                return Convert.ChangeType(source, type, Invariant);
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
            {
                throw Mismatch(token, type, path);
            }
        }

        static Failure Mismatch(JToken token, Type type, string path)
        {
            string text = token.ToString(Newtonsoft.Json.Formatting.None);
            if (text.Length > 60)
                text = text.Substring(0, 60) + "...";
            return new Failure(path + ": cannot read " + token.Type + " " + text + " as " + type.Name);
        }

        // ---- members ----

        /// <summary>The type arguments of the generic interface that type is or implements, else null.</summary>
        static Type[] GenericArguments(Type type, Type genericInterface)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
                return type.GetGenericArguments();
            Type found = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface);
            return found?.GetGenericArguments();
        }

        /// <summary>Delegates and engine objects (and collections of them) are not data.</summary>
        static bool IsSkipped(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(UnityEngine.Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return IsSkipped(type.GetElementType());
            return type.IsGenericType && type.GetGenericArguments().Any(IsSkipped);
        }

        static Member[] MembersOf(Type type) => membersOf.GetOrAdd(type, FindMembers);

        static Member[] FindMembers(Type type)
        {
            var levels = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                levels.Push(t);

            var members = new List<Member>();
            void Add(Member member)
            {
                members.Add(member); // as in FullSerializer, a derived member does not hide a base one of the same name: both are read
            }

            const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type level in levels)
            {
                foreach (FieldInfo field in level.GetFields(declared))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || IsSkipped(field.FieldType))
                        continue;
                    // Only [SerializeField] brings a private member in here: FullSerializer's own
                    // [fsProperty] and [fsIgnore] attributes, and fsProperty's renaming of the
                    // JSON member, are not read by this stub.
                    if (field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true))
                        Add(new Member(field.Name, field.FieldType, field.GetValue, field.SetValue));
                }
                foreach (PropertyInfo property in level.GetProperties(declared))
                {
                    if (property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null || property.GetSetMethod() == null || IsSkipped(property.PropertyType))
                        continue;
                    Add(new Member(property.Name, property.PropertyType, property.GetValue, property.SetValue));
                }
            }
            return members.ToArray();
        }

        sealed class Member
        {
            public readonly string Name;
            public readonly Type Type;
            readonly Func<object, object> get;
            readonly Action<object, object> set;

            public Member(string name, Type type, Func<object, object> get, Action<object, object> set)
            {
                Name = name;
                Type = type;
                this.get = get;
                this.set = set;
            }

            public object Get(object instance, string path)
            {
                try { return get(instance); }
                catch (TargetInvocationException e) { throw Threw(path, "getter", e); }
            }

            public void Set(object instance, object value, string path)
            {
                try { set(instance, value); }
                catch (TargetInvocationException e) { throw Threw(path, "setter", e); }
            }

            static Failure Threw(string path, string what, TargetInvocationException e) =>
                new Failure(path + ": the " + what + " threw " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }

        sealed class Failure : Exception
        {
            public Failure(string message) : base(message) { }
        }
    }
}
