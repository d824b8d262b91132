using UnityEngine;

namespace Minerel
{
    public static class SceneExtension
    {
        /// <summary>
        /// The first T found on the scene's root objects or their children, inactive ones included;
        /// null when the scene is not loaded.
        /// </summary>
        public static T GetComponent<T>(this UnityEngine.SceneManagement.Scene scene) where T : Component
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            foreach (var rootGameObject in scene.GetRootGameObjects())
            {
                var component = rootGameObject.GetComponentInChildren<T>(true);
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }
}
