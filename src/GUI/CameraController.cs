/*
 * Forces the attached camera into a fixed orthographic setup, reapplying it on Start and whenever
 * inspector values change. It also locks the Camera component against inspector edits while this
 * component exists.
 */
using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// カメラコントローラ
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class CameraController : MonoBehaviour
    {
        bool isAwaken;

        Camera camera;

        [SerializeField] bool isMainCamera = true;

        [SerializeField] CameraClearFlags clearFlag = CameraClearFlags.Color;
        /// <summary>
        /// -1 sets every bit, so every layer is rendered.
        /// </summary>
        [SerializeField] int cullingMask = -1;
        [SerializeField] float depth = -1;

        void Awake()
        {
            isAwaken = true;

            camera = gameObject.GetComponent<Camera>();
            camera.hideFlags |= HideFlags.NotEditable;
        }

        // Awakeは、testのプロパティが変更されてもよばれない。
        void Start()
        {
            OnValidate();
        }

        void OnValidate()
        {
            // OnValidate can run before Awake has stored the camera; this flag skips those calls.
            if (false == isAwaken)
            {
                return;
            }

            camera.clearFlags = clearFlag;
            // Main cameras take their layers from GUIDefine and depth -1, ignoring cullingMask and
            // depth; other cameras use the serialized values.
            camera.cullingMask = isMainCamera ? LayerMask.GetMask(GUIDefine.mainCameraCullingMasks) : cullingMask;
            camera.orthographic = true;
            camera.orthographicSize = 3.6f;
            camera.nearClipPlane = -500f;
            camera.farClipPlane = 500f;
            camera.depth = isMainCamera ? -1f : depth;
            camera.renderingPath = RenderingPath.Forward;
            camera.useOcclusionCulling = false;
            camera.hdr = false;
        }

        void OnDestroy()
        {
            if (camera != null)
            {
                // Makes the Camera editable again once this component is removed.
                camera.hideFlags &= ~HideFlags.NotEditable;
            }
        }
    }
}
