// Stand-in for the Unity engine (UnityEngine): what the scene and prefab files would hold. Those files are
// not written, so the values that a blank can't stand for are read from one data file, SceneData.json,
// keyed by script (component class) and member; the builder applies them to every instance it builds.
//   "Class.array": 5                  a serialized array or list gets 5 elements (blanks named after it)
//   "Class.field": value              an inspector value (bool, number, string, enum name)
//   "Class.field.member": value       a member of the object in the field; "active": false starts it inactive
//   "Class.field": "@path"            a reference: a path from the script's object ("..", "/" for the root,
//                                     "name#1" for the second of one name), resolved when the build ends
//                                     (the blank made for the field goes);
//                                     "@+path" makes the missing steps as blanks (a text in a row of its own)
//   "Class.field": null               an empty reference: the field stays empty (the blank made for it goes)
//   "Class.field": "name"             (an asset field) a blank asset of that name; ["a", "b"] for an array;
//                                     (a prefab field) the prefab of that name, outside the hierarchy
//   "Class.array.member": value       the member of each element; "Class.array.2.member" of the third
//   "Class.field.Component.member"    a step may name a component of the object in hand (added when missing)
//   "Class.array": [v, ...]           the elements' values (numbers, strings, objects of a struct's fields,
//                                     "@path" references)
//   "Class.event.onEndEdit": "Method" (a UnityEvent member) a persistent listener calling the script's method
//                                     (its own or inherited; "Class.button.onClick": "Back"); a copy of the
//                                     object gets it again, calling the copy's script
//   "Class+": ["Component", ...]      components that the object holds beside the script
//   "Class.field/child+": [...]       a child of the object in the field, named child, holding those components
//   "Class!State": "Method"           an animation event: the script gets Method a frame after an Animator on
//                                     its object (or below it) enters State ("*": its default state, on enable);
//                                     "Method(text)" sends it with that argument
//   "Class~State": "Next"             an animator transition: that Animator goes on from State ("*": its default
//                                     state) to Next a frame later; "Next?Trigger" once Trigger is set (used up)
// "Outer>Class..." limits an entry to instances that lie in an object carrying the script Outer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class SceneData
    {
        sealed class Entry
        {
            public string outer, script, member, state, from;
            public bool components;
            public JToken value;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static List<Entry> entries;
        static readonly List<Action> pendingReferences = new List<Action>();
        static readonly List<(Component target, string method)> dueEvents = new List<(Component, string)>();
        static readonly List<(Animator animator, int state, string next)> transitions = new List<(Animator, int, string)>();

        static List<Entry> Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = new List<Entry>();
                    using (var stream = typeof(SceneData).Assembly.GetManifestResourceStream("SceneData.json"))
                    using (var reader = new StreamReader(stream))
                    {
                        foreach (var property in JObject.Parse(reader.ReadToEnd()).Properties())
                        {
                            entries.Add(Parse(property.Name, property.Value));
                        }
                    }
                }
                return entries;
            }
        }

        static Entry Parse(string key, JToken value)
        {
            var entry = new Entry { value = value };
            int outer = key.IndexOf('>');
            if (outer >= 0)
            {
                entry.outer = key.Substring(0, outer);
                key = key.Substring(outer + 1);
            }
            int mark = key.IndexOfAny(new[] { '.', '+', '!', '~' });
            entry.script = mark < 0 ? key : key.Substring(0, mark);
            if (key.EndsWith("+") && key[mark] == '.')
            {
                entry.member = key.Substring(mark + 1, key.Length - mark - 2);
                entry.components = true;
            }
            else if (mark >= 0 && key[mark] == '.')
            {
                entry.member = key.Substring(mark + 1);
            }
            else if (mark >= 0 && key[mark] == '!')
            {
                entry.state = key.Substring(mark + 1);
            }
            else if (mark >= 0 && key[mark] == '~')
            {
                entry.from = key.Substring(mark + 1);
            }
            else
            {
                entry.components = mark >= 0;
            }
            return entry;
        }

        static bool IsA(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.Name == name || (t.IsGenericType && t.Name.Substring(0, t.Name.IndexOf('`')) == name))
                {
                    return true;
                }
            }
            return false;
        }

        static bool Applies(Entry entry, Component component)
        {
            if (!IsA(component.GetType(), entry.script))
            {
                return false;
            }
            if (entry.outer == null)
            {
                return true;
            }
            for (var t = component.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => IsA(c.GetType(), entry.outer)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the entries of a component that the builder fills (its fields are filled already); without
        /// blank, of a copy (its values copied already): only its persistent listeners.
        /// </summary>
        internal static void Apply(Component component, Func<Type, string, object> blank)
        {
            foreach (var entry in Entries.Where(e => e.state == null && e.from == null && Applies(e, component)))
            {
                try
                {
                    if (entry.components && blank != null)
                    {
                        var holder = entry.member == null ? component.gameObject : Child(component, entry.member);
                        foreach (var name in entry.value.Values<string>())
                        {
                            var type = Prefabs.ComponentType(name);
                            if (type != null && holder.FindComponent(type) == null)
                            {
                                holder.AddComponent(type, true);
                            }
                        }
                    }
                    else if (!entry.components)
                    {
                        Set(component, component, entry.member.Split('.'), 0, entry.value, blank);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Scene data " + entry.script + "." + entry.member + ": " + e.Message);
                }
            }
        }

        /// <summary>The child (a blank, made when missing) at "field/child" from the script.</summary>
        static GameObject Child(Component script, string member)
        {
            int slash = member.IndexOf('/');
            var field = FindField(script.GetType(), member.Substring(0, slash));
            var value = field.GetValue(script);
            var parent = value as GameObject ?? ((Component)value).gameObject;
            string name = member.Substring(slash + 1);
            var found = parent.transform.children.FirstOrDefault(c => c.name == name);
            return found != null ? found.gameObject : Prefabs.Child(parent, name, null).gameObject;
        }

        /// <summary>The references wait until the whole scene or prefab is built.</summary>
        internal static void ResolveReferences()
        {
            var due = pendingReferences.ToArray();
            pendingReferences.Clear();
            foreach (var resolve in due)
            {
                resolve();
            }
        }

        static void Set(Component script, object target, string[] path, int index, JToken value, Func<Type, string, object> blank)
        {
            string name = path[index];
            if (target is IList items && !(target is string))
            {
                if (int.TryParse(name, out int at))
                {
                    var element = items[at];
                    Set(script, element, path, index + 1, value, blank);
                    items[at] = element;
                    return;
                }
                for (int i = 0; i < items.Count; i++)
                {
                    var element = items[i];
                    Set(script, element, path, index, value, blank);
                    items[i] = element;
                }
                return;
            }
            if (index == path.Length - 1 && name == "active" && (target is GameObject || target is Component))
            {
                if (blank != null)
                {
                    (target as GameObject ?? ((Component)target).gameObject).SetActive(value.Value<bool>());
                }
                return;
            }
            var field = FindField(target.GetType(), name);
            var property = field == null ? target.GetType().GetProperty(name, Members) : null;
            var holder = target as GameObject ?? (target as Component)?.gameObject;
            if (field == null && property == null && holder != null && Prefabs.ComponentType(name) is Type componentType)
            {
                Set(script, holder.FindComponent(componentType) ?? holder.AddComponent(componentType, true), path, index + 1, value, blank);
                return;
            }
            if (field == null && property == null)
            {
                throw new MissingMemberException(target.GetType().Name, name);
            }
            Type type = field?.FieldType ?? property.PropertyType;
            Func<object> get = () => field != null ? field.GetValue(target) : property.GetValue(target);
            Action<object> set = v =>
            {
                if (field != null)
                {
                    field.SetValue(target, v);
                }
                else
                {
                    property.SetValue(target, v);
                }
            };
            if (index < path.Length - 1)
            {
                var inner = get();
                Set(script, inner, path, index + 1, value, blank);
                if (type.IsValueType)
                {
                    set(inner);
                }
                return;
            }
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
            {
                Listen(get(), script, value.Value<string>());
            }
            else if (blank == null)
            {
                // A copy has the other values from its original already.
            }
            else if (value.Type == JTokenType.Null)
            {
                var made = BlankOf(get(), name, holder);
                set(null);
                if (made != null)
                {
                    Object.DestroyImmediate(made);
                }
            }
            else if (value.Type == JTokenType.String && value.Value<string>().StartsWith("@"))
            {
                // The blank that the builder made for the member goes when the reference takes its place.
                var before = get();
                Refer(script, path, value.Value<string>(), type, v =>
                {
                    set(v);
                    var made = BlankOf(before, name, holder);
                    var found = v as GameObject ?? (v as Component)?.gameObject;
                    if (made != null && found != null && !found.transform.IsChildOf(made.transform))
                    {
                        Object.DestroyImmediate(made);
                    }
                });
            }
            else if ((type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) && value.Type == JTokenType.Integer)
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var elements = Enumerable.Range(0, value.Value<int>()).Select(_ => blank(elementType, name) ?? (elementType.IsValueType ? Activator.CreateInstance(elementType) : null)).ToArray();
                set(Collection(type, elementType, elements));
            }
            else if (value.Type == JTokenType.Array)
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var elements = value.Select(v => typeof(Object).IsAssignableFrom(elementType) ? (v.Value<string>().StartsWith("@") ? null : Asset(elementType, v.Value<string>())) : v.ToObject(elementType)).ToArray();
                var collection = Collection(type, elementType, elements);
                set(collection);
                foreach (var (reference, at) in value.Select((v, i) => (v.Type == JTokenType.String ? v.Value<string>() : "", i)).Where(r => r.Item1.StartsWith("@")))
                {
                    Refer(script, path, reference, elementType, v => ((IList)collection)[at] = v);
                }
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                set(Asset(type, value.Value<string>()));
            }
            else
            {
                set(type.IsEnum ? Enum.Parse(type, value.Value<string>()) : value.ToObject(type));
            }
        }

        /// <summary>The object of a member's value when it is the blank that the builder made for the member (named after
        /// it, below the member's holder); else null.</summary>
        static GameObject BlankOf(object value, string name, GameObject holder)
        {
            var made = value as GameObject ?? (value as Component)?.gameObject;
            return made != null && made.placeholder && made.name == name && made.transform.parent == holder?.transform ? made : null;
        }

        /// <summary>A reference ("@path") that the member gets once the build ends.</summary>
        static void Refer(Component script, string[] path, string reference, Type type, Action<object> set)
        {
            var owner = script.gameObject;
            pendingReferences.Add(() =>
            {
                var found = Find(owner, reference.Substring(1).TrimStart('+'), reference.StartsWith("@+"));
                if (found == null)
                {
                    Debug.LogError("Scene data " + script.GetType().Name + "." + string.Join(".", path) + ": no object at " + reference);
                    return;
                }
                set(type == typeof(GameObject) ? found : (object)found.GetComponent(type));
            });
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        static object Collection(Type type, Type elementType, object[] elements)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(elementType, elements.Length);
                Array.Copy(elements, array, elements.Length);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var element in elements)
            {
                list.Add(element);
            }
            return list;
        }

        /// <summary>Missing art: a blank asset of that name; a prefab of that name.</summary>
        static object Asset(Type type, string name)
        {
            var asset = Resources.Load(name, type);
            if (asset is Texture texture && texture.width == 0)
            {
                texture.width = Screen.width;
                texture.height = Screen.height;
            }
            return asset;
        }

        static void Listen(object unityEvent, Component script, string methodName)
        {
            var method = Messages.FindMethod(script.GetType(), methodName);
            var add = unityEvent.GetType().GetMethod("AddListener");
            var delegateType = add.GetParameters()[0].ParameterType;
            var parameters = delegateType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var arguments = method.GetParameters().Select((p, i) => (Expression)parameters[i]);
            var call = Expression.Call(Expression.Constant(script), method, arguments);
            add.Invoke(unityEvent, new object[] { Expression.Lambda(delegateType, call, parameters).Compile() });
        }

        /// <summary>The object at the path; with make, missing steps are made as blanks.</summary>
        static GameObject Find(GameObject from, string path, bool make)
        {
            var at = from.transform;
            if (path.StartsWith("/"))
            {
                at = at.root;
                path = path.Substring(1);
            }
            foreach (var name in path.Split('/'))
            {
                if (at == null || name == "" || name == ".")
                {
                    continue;
                }
                if (name == "..")
                {
                    at = at.parent;
                    continue;
                }
                int mark = name.LastIndexOf('#');
                int nth = mark > 0 ? int.Parse(name.Substring(mark + 1)) : 0;
                string plain = mark > 0 ? name.Substring(0, mark) : name;
                var next = at.children.Where(c => c.name == plain).Skip(nth).FirstOrDefault();
                at = next == null && make ? Prefabs.Child(at.gameObject, plain, null).transform : next;
            }
            return at?.gameObject;
        }

        /// <summary>An Animator entered a state: the animation events and transitions of the scripts on its object or above it.</summary>
        internal static void AnimatorEntered(Animator animator, int stateHash, bool byDefault)
        {
            foreach (var entry in Entries)
            {
                string state = entry.from ?? entry.state;
                if (state == null || !(state == "*" ? byDefault : Animator.StringToHash(state) == stateHash))
                {
                    continue;
                }
                for (var t = animator.transform; t != null; t = t.parent)
                {
                    var script = t.gameObject.components.FirstOrDefault(c => Applies(entry, c));
                    if (script == null)
                    {
                        continue;
                    }
                    if (entry.from != null)
                    {
                        transitions.Add((animator, byDefault ? animator.GetCurrentAnimatorStateInfo(0).shortNameHash : stateHash, entry.value.Value<string>()));
                    }
                    else
                    {
                        dueEvents.Add((script, entry.value.Value<string>()));
                    }
                    break;
                }
            }
        }

        /// <summary>Sends the animation events that came due (once a frame, the clips being already at their end).</summary>
        internal static void SendEvents()
        {
            foreach (var transition in transitions.ToArray())
            {
                var (animator, state, next) = transition;
                int ask = next.IndexOf('?');
                if (!animator || animator.GetCurrentAnimatorStateInfo(0).shortNameHash != state)
                {
                    transitions.Remove(transition);
                }
                else if (ask < 0 || animator.UseTrigger(next.Substring(ask + 1)))
                {
                    transitions.Remove(transition);
                    animator.Play(ask < 0 ? next : next.Substring(0, ask));
                }
            }
            var due = dueEvents.ToArray();
            dueEvents.Clear();
            foreach (var (script, message) in due)
            {
                int open = message.IndexOf('(');
                var method = Messages.FindMethod(script.GetType(), open < 0 ? message : message.Substring(0, open));
                if (!script || method == null || !script.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    var arguments = open < 0 ? null : new object[] { Convert.ChangeType(message.Substring(open + 1, message.Length - open - 2), method.GetParameters()[0].ParameterType) };
                    if (method.Invoke(script, arguments) is IEnumerator routine && script is MonoBehaviour behaviour)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException, script);
                }
            }
        }

        internal static void Reset()
        {
            pendingReferences.Clear();
            dueEvents.Clear();
            transitions.Clear();
        }
    }
}
