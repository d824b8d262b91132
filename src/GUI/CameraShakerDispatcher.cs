/*
 * Lets callers start or stop a camera shake by index into a list of serialized presets, each
 * holding an optional camera and shake parameters. A preset without a camera falls back to the
 * current scene's main camera.
 */
using DG.Tweening;
using System.Collections.Generic;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
    public class CameraShakerDispatcher : MonoBehaviour
    {
        // Fields.
        [SerializeField]
        private List<CameraShakerPresets> shakePresets = new List<CameraShakerPresets>();

        // Methods.
        public void DispatchShake(int presetIndex)
        {
            // Shaking may add a CameraShaker to the camera; Unity then adds its required
            // OffsetEffect as well.
            CameraShaker cameraShaker = this.GetCameraShaker(presetIndex, true);
            if (cameraShaker == null)
            {
                return;
            }

            if ((this.shakePresets == null) || (this.shakePresets.Count <= presetIndex))
            {
                return;
            }

            CameraShaker.ShakeParameter shakeParameter = this.shakePresets[presetIndex].parameter;
            cameraShaker.ShakeWithParam(shakeParameter);
        }

        public void DispatchSkip(int presetIndex)
        {
            // Skipping never adds a CameraShaker, since a camera without one has no shake to stop.
            CameraShaker cameraShaker = this.GetCameraShaker(presetIndex);
            if (cameraShaker == null)
            {
                return;
            }

            cameraShaker.Skip();
        }

        private CameraShaker GetCameraShaker(int presetIndex, bool attachIfRequired = false)
        {
            // An index past the end of the list yields null, and both callers then do nothing.
            if ((this.shakePresets == null) || (this.shakePresets.Count <= presetIndex))
            {
                return null;
            }

            CameraShakerPresets shakePreset = this.shakePresets[presetIndex];
            Camera targetCamera = shakePreset.targetCamera;
            if (targetCamera == null)
            {
                // A preset without a camera uses the current scene's main camera; if there is no
                // scene or camera, nothing is shaken.
                var currentScene = PersistentSingleton<SceneManager>.I.CurrentScene;
                if (currentScene == null)
                {
                    return null;
                }

                targetCamera = currentScene.MainCamera;
                if (targetCamera == null)
                {
                    return null;
                }
            }

            CameraShaker cameraShaker = targetCamera.GetComponent<CameraShaker>();
            if (cameraShaker == null)
            {
                // Only when asked is a missing shaker added; otherwise null is returned.
                if (attachIfRequired)
                {
                    cameraShaker = targetCamera.gameObject.AddComponent<CameraShaker>();
                }
            }

            return cameraShaker;
        }

        // Nested classes.
        [System.Serializable]
        public class CameraShakerPresets
        {
            public Camera targetCamera;
            public CameraShaker.ShakeParameter parameter;
        }
    }
}
