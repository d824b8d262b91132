// Stand-in for the Unity engine (UnityEngine): scene and prefab content. No scene or prefab files
// exist, so an object is built from its component class, and each serialized field that the class
// leaves empty gets a blank placeholder (a child named after the field), or the outer object of its
// type when there is one. Instantiate clones a hierarchy the way the engine's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Prefabs
    {
        /// <summary>How far placeholders nest; each type once per chain, so cycles end.</summary>
        const int MaxDepth = 6;

        /// <summary>The objects being filled, outermost first.</summary>
        static readonly List<object> chain = new List<object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The component class of that name in the loaded assemblies, the project's first.</summary>
        internal static Type ComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out var found))
            {
                return found;
            }
            var engine = typeof(Object).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == engine))
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
                if (found != null)
                {
                    componentTypes[name] = found;
                    return found;
                }
            }
            return null;
        }

        /// <summary>A placeholder root carrying the component (or blank), not yet in any scene.</summary>
        internal static GameObject Build(Type componentType, string name)
        {
            var root = new GameObject(name, true, typeof(RectTransform)) { placeholder = true };
            if (componentType != null)
            {
                root.AddComponent(componentType, true);
            }
            return root;
        }

        /// <summary>Gives each empty serialized field of a new component its blank value.</summary>
        internal static void Fill(Component component)
        {
            if (chain.Count >= MaxDepth)
            {
                return;
            }
            chain.Add(component);
            try
            {
                FillFields(component, component.gameObject);
                SceneData.Apply(component, (type, name) => Blank(type, name, component.gameObject, component, true));
            }
            finally
            {
                chain.RemoveAt(chain.Count - 1);
            }
            if (chain.Count == 0)
            {
                SceneData.ResolveReferences();
            }
        }

        /// <summary>An asset read from data: empty fields get what the serializer gives, no placeholder objects.</summary>
        internal static void Fill(ScriptableObject asset)
        {
            FillFields(asset, null);
        }

        static void FillFields(object target, GameObject host)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var value = field.GetValue(target);
                if (value == null)
                {
                    var blank = Blank(field.FieldType, field.Name, host, target);
                    if (blank != null)
                    {
                        field.SetValue(target, blank);
                    }
                }
                else if (value is IList items && !(value is string))
                {
                    foreach (var item in items)
                    {
                        if (item != null && IsPlainSerializable(item.GetType()) && !InChain(item.GetType()))
                        {
                            FillFields(item, host);
                        }
                    }
                }
                else if (field.FieldType.IsValueType && !field.FieldType.IsPrimitive && !field.FieldType.IsEnum
                    && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && field.FieldType.Assembly != typeof(object).Assembly)
                {
                    FillFields(value, host);
                    field.SetValue(target, value);
                }
            }
        }

        static bool InChain(Type type)
        {
            return chain.Any(type.IsInstanceOfType);
        }

        /// <summary>
        /// What the engine's serializer would give an empty field of that type; a field of a type
        /// that an outer object in the chain has points at that object, as scene wiring does.
        /// </summary>
        static object Blank(Type type, string name, GameObject host, object owner, bool element = false)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (host == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                return null;
            }
            // For an empty GameObject field, this stub builds a new placeholder child under the
            // host, named after the field. In Unity, an unassigned reference field of a loaded
            // object stays null and no object is created.
            if (type == typeof(GameObject))
            {
                return Child(host, name, null).gameObject;
            }
            // For an empty component field, this stub gives one of three things: an outer object
            // of that type from the chain, a script above the host (or the result of that search
            // when the type is a scene script), or a new placeholder child. In Unity, such a field
            // stays null.
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (InChain(type) && !element)
                {
                    return chain.LastOrDefault(o => type.IsInstanceOfType(o) && o != owner);
                }
                if (type.Assembly != typeof(Object).Assembly && !element)
                {
                    // Scene wiring: a script above this one, or the scene's own script; never a nested scene.
                    var above = host.GetComponentInParent(type, true);
                    if (above != null || IsSceneScript(type))
                    {
                        return above;
                    }
                }
                // For an abstract component type that UI.Image can stand for, this stub makes an
                // Image child, so the field gets a real object. Unity creates nothing for an
                // unassigned field of any type.
                if (type.IsAbstract && type.IsAssignableFrom(typeof(UI.Image)))
                {
                    type = typeof(UI.Image);
                }
                return type.IsAbstract ? null : Child(host, name, type);
            }
            if ((IsPlainSerializable(type) || IsSerializableStruct(type)) && !InChain(type) && chain.Count < MaxDepth)
            {
                var instance = Create(type);
                chain.Add(instance);
                try
                {
                    FillFields(instance, host);
                }
                finally
                {
                    chain.RemoveAt(chain.Count - 1);
                }
                return instance;
            }
            return null;
        }

        internal static Component Child(GameObject host, string name, Type type)
        {
            var child = new GameObject(name, true, typeof(RectTransform)) { placeholder = true };
            child.transform.SetParent(host.transform, false);
            // Unity places a child added with SetParent(parent, false) at the parent's origin.
            // This stub instead moves each placeholder child to its own spread-out world position.
            child.transform.position = NextPlace();
            var component = type == null ? child.transform : child.AddComponent(type, true);
            child.inert = false;
            EngineLoop.Refresh(child);
            return component;
        }

        /// <summary>A script that a scene is built from.</summary>
        internal static bool IsSceneScript(Type type)
        {
            return EngineLoop.SceneTypes.Values.Any(type.IsAssignableFrom);
        }

        static int places;

        /// <summary>
        /// Each blank has its own place (its rect keeps its 100 x 100 size), spread over a wide field, so
        /// that a tap over one lies in no other.
        /// </summary>
        static Vector3 NextPlace()
        {
            places++;
            return new Vector3(places * 7919 % 9973 * 104f, places * 104729 % 9967 * 104f, 0f);
        }

        static void Replace(Transform transform)
        {
            if (transform.gameObject.placeholder)
            {
                transform.position = NextPlace();
            }
            foreach (var child in transform.children)
            {
                Replace(child);
            }
        }

        static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>A class the serializer writes field by field: the project's [Serializable] ones, the engine's own.</summary>
        static bool IsPlainSerializable(Type type)
        {
            if (!type.IsClass || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                || type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            if (type.Assembly == typeof(Object).Assembly)
            {
                return (type.Namespace ?? "").StartsWith("UnityEngine");
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializableStruct(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
        }

        static object Create(Type type)
        {
            return type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>The fields the engine serializes (public or [SerializeField], not static, readonly or [NonSerialized]), base class first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    list.InsertRange(0, t.GetFields(Declared).Where(IsSerialized));
                }
                fields = list.ToArray();
                serializedFields[type] = fields;
            }
            return fields;
        }

        static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false));
        }

        /// <summary>
        /// A copy of the object's whole hierarchy (or a copy of an asset), the copy's references
        /// into the copied hierarchy pointing at the copies, its persistent listeners calling the copies; it
        /// wakes where it lands.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, map);
                }
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            else
            {
                SceneManagement.SceneManager.MoveRoot(root, SceneManagement.SceneManager.ActiveSceneData);
            }
            foreach (var copy in map.Values.OfType<Component>())
            {
                SceneData.Apply(copy, null);
            }
            // Unity's Instantiate keeps each copied object at its source's local position. This
            // stub moves every placeholder in the copy to a fresh position, so a copy's
            // placeholders never overlap the original's.
            Replace(root.transform);
            root.inert = false;
            EngineLoop.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy gets a new GameObject here; unlike Unity, no Awake or OnEnable runs while
            // the tree is built. The copy wakes only after the final refresh, once all fields and
            // the parent are set.
            var copy = new GameObject(source.name, true, source.transform.GetType())
            {
                placeholder = source.placeholder,
                layer = source.layer,
                tag = source.tag,
                active = source.activeSelf,
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var component2 = (Component)Activator.CreateInstance(component.GetType(), true);
                component2.gameObject = copy;
                copy.components.Add(component2);
                map[component] = component2;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.inert = false;
            }
            return copy;
        }

        /// <summary>
        /// Serialized fields are copied (the engine's own classes: all their fields); arrays, lists and
        /// serializable classes are copied in depth; other values keep the new object's own.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<Object, Object> map, int depth = 0)
        {
            if (source is Behaviour behaviour)
            {
                ((Behaviour)copy).SetEnabledQuietly(behaviour.enabled);
            }
            for (var t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool engineClass = t.Assembly == typeof(Object).Assembly;
                foreach (var field in t.GetFields(Declared))
                {
                    if (field.IsLiteral || typeof(Delegate).IsAssignableFrom(field.FieldType) || (!engineClass && !IsSerialized(field)))
                    {
                        continue;
                    }
                    var value = CopyValue(field.GetValue(source), map, depth);
                    if (value != Skip)
                    {
                        field.SetValue(copy, value);
                    }
                }
            }
        }

        static bool IsEngineBase(Type type)
        {
            return type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(ScriptableObject);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out var copy) ? copy : reference;
                case string _:
                    return value;
                case Delegate _:
                    return Skip;
                case Array array:
                    var elementType = array.GetType().GetElementType();
                    if (typeof(Delegate).IsAssignableFrom(elementType))
                    {
                        return Array.CreateInstance(elementType, 0);
                    }
                    var arrayCopy = Array.CreateInstance(elementType, array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        var element = CopyValue(array.GetValue(i), map, depth + 1);
                        arrayCopy.SetValue(element == Skip ? null : element, i);
                    }
                    return arrayCopy;
            }
            var type = value.GetType();
            if (type.IsValueType)
            {
                if (IsSerializableStruct(type))
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return value;
            }
            if (IsList(type))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                if (!typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
                {
                    foreach (var element in (IList)value)
                    {
                        var elementCopy = CopyValue(element, map, depth + 1);
                        listCopy.Add(elementCopy == Skip ? null : elementCopy);
                    }
                }
                return listCopy;
            }
            if (IsPlainSerializable(type) && depth < 10)
            {
                var instance = Create(type);
                CopyFields(value, instance, map, depth + 1);
                return instance;
            }
            return Skip;
        }
    }
}
