/*
 * Keeps a single EventSystem alive across scenes. After the first scene loads, it removes every
 * existing EventSystem and creates its own persistent one with a standalone input module and a 20
 * pixel drag threshold. From then on it removes any other EventSystem each time a scene loads.
 * Removal first destroys the components that declare RequireComponent on the EventSystem's type.
 */
using UnityEngine;
using System;
using System.Reflection;
using Minerel;
using UnityEngine.EventSystems;

namespace Minerel.Manager
{
    public static class InputManager
    {
        private const int PixelDragThreshold = 20;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void SceneManagerInitialize()
        {
            // Cleared first so the OnSceneLoaded call below skips nothing and removes every
            // EventSystem already in the scene.
            EventSystem.current = null;
            OnSceneLoaded();
            
            var eventSystemObject = new GameObject("EventSystem");
            GameObject.DontDestroyOnLoad(eventSystemObject);
            var eventSystem = eventSystemObject.AddComponent<EventSystem>();            
            eventSystemObject.AddComponent<StandaloneInputModule>();
            // A pointer must move 20 pixels before the event system treats it as a drag.
            eventSystem.pixelDragThreshold = PixelDragThreshold;
            EventSystem.current = eventSystem;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += 
                (UnityEngine.SceneManagement.Scene _, UnityEngine.SceneManagement.LoadSceneMode __) 
                    => OnSceneLoaded();
        }
        
        private static void OnSceneLoaded()
        {
            var eventSystems = GameObject.FindObjectsOfType<EventSystem>();
            foreach (var eventSystem in eventSystems) {
                if (eventSystem == EventSystem.current) {
                    continue;
                }
                DestroyEventSystem(eventSystem);
            }
        }

        private static void DestroyEventSystem(EventSystem eventSystem)
        {
            if (eventSystem == null) {
                return;
            }
            // Unity refuses to remove a component that another component on the same object
            // requires, so the dependents go first.
            DestroyDependencyComponents(eventSystem);
            GameObject.Destroy(eventSystem);
        }

        private static void DestroyDependencyComponents(Component component)
        {
            var components = component.GetComponents(typeof(Component));
            foreach (var c in components) {
                if (CheckDependency(component.GetType(), c.GetType())) {
                    GameObject.Destroy(c);
                }
            }
        }

        private static bool CheckDependency(Type superType, Type subType)
        {
            // Inherited attributes are included, so a component whose base class requires the type
            // also counts; all three required-type slots are compared by exact type.
            object[] attributes = subType.GetCustomAttributes(
                                      typeof(RequireComponent),
                                      true);
            foreach (var attr in attributes) {
                RequireComponent refAttr = attr as RequireComponent;
                if (refAttr.m_Type0 == superType ||
                    refAttr.m_Type1 == superType ||
                    refAttr.m_Type2 == superType) {
                    return true;
                }
            }
            return false;
        }
    }
}
