using UnityEngine;

namespace Minerel
{
    /// <summary>
    /// A manager that lives across scenes. The first access to I finds the instance in the loaded
    /// scenes, or creates a GameObject named after the type to carry it.
    /// </summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
    {
        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // AddComponent runs Awake, which registers the new component as the instance.
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A second copy destroys itself, so only the first instance survives a scene load.
        /// </summary>
        public virtual void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
