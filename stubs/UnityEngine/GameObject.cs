// Stand-in for the Unity engine (UnityEngine): game objects and their components, with the
// hierarchy, active state and look-ups that the project's scripts rest on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform ownTransform;
        internal bool active = true;

        /// <summary>A prefab template (never active) or an object being built (active once built).</summary>
        internal bool inert;

        /// <summary>Stands for scene or prefab content that was never written (see Prefabs).</summary>
        internal bool placeholder;

        /// <summary>The scene of a root object.</summary>
        internal SceneManagement.SceneData sceneData;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inert, Type transformType)
        {
            this.name = name;
            this.inert = inert;
            ownTransform = (Transform)Activator.CreateInstance(transformType, true);
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            if (!inert)
            {
                SceneManagement.SceneManager.MoveRoot(this, SceneManagement.SceneManager.ActiveSceneData);
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept as the layer in this stub; Unity accepts only 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept as the tag here, while Unity throws for a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || inert || destroyed)
                {
                    return false;
                }
                var parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public SceneManagement.Scene scene
        {
            get
            {
                var data = transform.root.gameObject.sceneData;
                return data == null ? default : data.scene;
            }
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined simply compares unequal in this stub; Unity reports an
            // error for it.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            active = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, false);
        }

        /// <summary>fill: the stand-in builds it, so its empty serialized fields get placeholders.</summary>
        internal Component AddComponent(Type componentType, bool fill)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component that can be added.");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && FindComponent(required) == null)
                    {
                        AddComponent(required, fill);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(ownTransform))
                {
                    ReplaceTransform(componentType);
                }
                return ownTransform;
            }
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            component.gameObject = this;
            components.Add(component);
            if (fill)
            {
                Prefabs.Fill(component);
            }
            EngineLoop.Refresh(component);
            return component;
        }

        void ReplaceTransform(Type transformType)
        {
            var old = ownTransform;
            var replacement = (Transform)Activator.CreateInstance(transformType, true);
            replacement.gameObject = this;
            replacement.TakeOver(old);
            components[0] = replacement;
            ownTransform = replacement;
            old.destroyed = true;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>A placeholder answers for a missing component by adding a blank one.</summary>
        Component FindOrSupply(Type type, Component found)
        {
            // On a placeholder object, a missing component is created blank, or for the scene's
            // own script looked up in the parents. Unity's GetComponent instead gives null for a
            // component that is not there.
            if (found != null || !placeholder || destroyed || type.IsAbstract || type.IsInterface
                || !typeof(Component).IsAssignableFrom(type))
            {
                return found;
            }
            if (Prefabs.IsSceneScript(type))
            {
                // The scene's own script, never a nested scene.
                return GetComponentInParent(type, true);
            }
            return AddComponent(type, true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return FindOrSupply(type, FindComponent(type));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component found = null;
            foreach (var gameObject in Descendants())
            {
                if (includeInactive || gameObject.activeInHierarchy)
                {
                    found = gameObject.FindComponent(type);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            return FindOrSupply(type, found);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Descendants()
                .Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components)
                .Where(type.IsInstanceOfType)
                .ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var found = t.gameObject.FindComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>This object and everything below it, depth first.</summary>
        internal IEnumerable<GameObject> Descendants()
        {
            yield return this;
            var children = transform.children;
            for (int i = 0; i < children.Count; i++)
            {
                foreach (var descendant in children[i].gameObject.Descendants())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>An active object by name, or by path ("a/b/c") from a root.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in SceneManagement.SceneManager.AllRoots())
            {
                if (name.Contains('/'))
                {
                    var path = name.TrimStart('/');
                    var slash = path.IndexOf('/');
                    if (root.name == path.Substring(0, slash))
                    {
                        var found = root.transform.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                    continue;
                }
                foreach (var gameObject in root.Descendants())
                {
                    if (gameObject.name == name && gameObject.activeInHierarchy)
                    {
                        return gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManagement.SceneManager.AllRoots()
                .SelectMany(r => r.Descendants())
                .Where(g => g.activeInHierarchy && g.tag == tag)
                .ToArray();
        }

    }

    public partial class Component : Object
    {
        GameObject owner;

        /// <summary>Awake has run; OnEnable has run without a later OnDisable; Start has run.</summary>
        internal bool awoken, enabledNotified, started;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return owner.GetComponents(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return owner.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            owner.GetComponentsInChildren(includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return owner.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return owner.GetComponentInParent<T>(includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return owner.GetComponentInParent(type, includeInactive);
        }

        /// <summary>Behaviours that are switched off receive no OnEnable/Update.</summary>
        internal virtual bool IsSwitchedOn
        {
            get { return true; }
        }
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (!destroyed && gameObject != null)
                {
                    EngineLoop.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override bool IsSwitchedOn
        {
            get { return isEnabled; }
        }

        internal void SetEnabledQuietly(bool value)
        {
            isEnabled = value;
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Messages.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            var routine = (System.Collections.IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(System.Collections.IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            foreach (var coroutine in coroutines.Where(c => c.routine == routine).ToArray())
            {
                coroutine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var coroutine in coroutines.Where(c => c.methodName == methodName).ToArray())
            {
                coroutine.Stop();
            }
        }

        /// <summary>Calls the method after time seconds (a coroutine of this behaviour).</summary>
        public void Invoke(string methodName, float time)
        {
            // Invoke runs as a coroutine in this stub, so StopAllCoroutines and deactivating the
            // object cancel it. In Unity, an Invoke is cancelled by CancelInvoke and not by
            // StopAllCoroutines.
            StartCoroutine(InvokeLater(methodName, time));
        }

        System.Collections.IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.Send(this, Messages.FindMethod(GetType(), methodName));
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }

    public partial class Transform : Component, System.Collections.IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (var child in children)
            {
                child.parentTransform = this;
            }
            old.children.Clear();
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
            {
                return;
            }
            for (var t = parent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: '" + name + "' can't become a child of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            var formerRoot = root.gameObject;
            var scene = formerRoot.sceneData;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                SceneManagement.SceneManager.MoveRoot(gameObject, null);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (scene != null || !formerRoot.inert)
            {
                SceneManagement.SceneManager.MoveRoot(gameObject, scene ?? SceneManagement.SceneManager.ActiveSceneData);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            EngineLoop.Refresh(gameObject);
        }

        static float Divide(float value, float by)
        {
            return by == 0f ? value : value / by;
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException, so a catch written for one misses the other.
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root always reports 0 here, and SetSiblingIndex leaves a root unmoved, whereas
            // Unity keeps an order among the root objects of a scene.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            var siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A child by name, or a descendant by path ("a/b/c"); inactive ones too. Below a
        /// placeholder, a missing one is there as a blank placeholder child.
        /// </summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                var child = t.children.FirstOrDefault(c => c.name == part);
                if (child == null)
                {
                    if (!t.gameObject.placeholder || t.destroyed)
                    {
                        return null;
                    }
                    child = Prefabs.Child(t.gameObject, part, null).transform;
                }
                t = child;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return InverseTransformVector(point - position);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            var local = Quaternion.Inverse(rotation) * vector;
            var scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

    }
}
