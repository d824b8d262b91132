// Stand-in for the Unity engine (UnityEngine): the object model that the project's scripts and the
// other stand-ins build on. Written from what the callers use; plain where nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and tests false.
    /// </summary>
    public partial class Object
    {
        static int lastInstanceId;

        /// <summary>
        /// Ids here count up from 1 for every object. In Unity, objects made at runtime get
        /// negative ids.
        /// </summary>
        int instanceId = ++lastInstanceId;
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component component ? component.gameObject?.objectName : objectName; }
            set
            {
                if (this is Component component)
                {
                    component.gameObject.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.objectName = objectName + "(Clone)";
            return copy;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive)
            {
                return xAlive == yAlive;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        /// <summary>Destroys the object at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsAlive(obj))
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject == null)
            {
                return;
            }
            // For a child object this moves its whole root into the kept scene; Unity keeps only
            // root objects this way and logs a warning for a child.
            var root = gameObject.transform.root.gameObject;
            SceneManagement.SceneManager.MoveRoot(root, SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Prefabs.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Prefabs.Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Prefabs.Clone(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)Prefabs.Clone(original, parent, false);
            var transform = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (transform != null)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
            return clone;
        }

        public static Object Instantiate(Object original)
        {
            return Prefabs.Clone(original, null, false);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>Components (or GameObjects) of active objects in the loaded scenes.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var root in SceneManagement.SceneManager.AllRoots())
            {
                foreach (var gameObject in root.Descendants())
                {
                    if (!gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (type.IsInstanceOfType(gameObject))
                    {
                        found.Add(gameObject);
                    }
                    foreach (var component in gameObject.components)
                    {
                        if (type.IsInstanceOfType(component))
                        {
                            found.Add(component);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Only None and NotEditable exist here; Unity's HideFlags also has HideInHierarchy,
    /// HideInInspector, DontSave and others, with NotEditable at the same value, 8.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        NotEditable = 8,
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }

    public partial class YieldInstruction
    {
    }

    /// <summary>The transform of UI objects; its members are in UI/.</summary>
    public partial class RectTransform : Transform
    {
    }
}
