/*
 * Makes a particle effect follow the first touch that reports pressure. It plays a tap burst when
 * contact begins and a looping drag trail while contact lasts. Update moves this object to the
 * touch's world position each frame. beforeTouched makes OnBeginTouch and OnEndTouch fire once per
 * press. While no touch is active, Update also removes the TouchEffect layer from every camera
 * except mainCamera.
 */
using UnityEngine;

namespace Minerel.Manager {

    public class TouchEffect : MonoBehaviour {

        const string LayerMaskName = "TouchEffect";

        [SerializeField]
        Camera mainCamera = null;

        [SerializeField]
        ParticleSystem touchParticle = null;

        [SerializeField]
        ParticleSystem dragParticle = null;

        /// <summary>
        /// Bit mask of the TouchEffect layer, resolved once in Start.
        /// </summary>
        int layerMask;
        /// <summary>
        /// True if a touch with pressure was followed on the previous frame; used to detect when a
        /// press begins and ends.
        /// </summary>
        bool beforeTouched;


        /// <summary>
        /// Both systems start stopped and the drag children start non-looping, so nothing shows
        /// before the first touch.
        /// </summary>
        void Start() {
            layerMask = LayerMask.GetMask(LayerMaskName);
            touchParticle.Stop();
            dragParticle.Stop();
            SetDragParticleEnabled(false);
        }

        void Update() {

            // 描画位置更新
            foreach (var touch in Input.touches) {

                // 圧力がないタッチは処理対象から除外する
                // （Unity Remote のエミュレートタッチは圧力がないため）
                if (touch.pressure <= 0f) {
                    continue;
                }

                SetPosition(touch.position);

                if (!beforeTouched) {
                    OnBeginTouch();
                    beforeTouched = true;
                }

                // Only the first touch with pressure is followed. Returning here also skips the
                // camera mask pass for this frame.
                return;
            }

            if (beforeTouched) {
                OnEndTouch();
                beforeTouched = false;
            }

            // 他のカメラで非表示の場合にもレイヤを表示するために、他のカメラかどうかを判断
            foreach (var c in Camera.allCameras) {
                if (c != mainCamera) {
                    // Cameras that already exclude the layer are left untouched.
                    if ((c.cullingMask & layerMask) > 0) {
                        c.cullingMask = c.cullingMask & (~layerMask);
                    }
                }
            }
        }

        void OnBeginTouch() {
            touchParticle.Play();
            dragParticle.Play();
            SetDragParticleEnabled(true);
        }

        /// <summary>
        /// The drag system is not stopped; with loop off and time reset, it stops emitting after
        /// one duration.
        /// </summary>
        void OnEndTouch() {
            SetDragParticleEnabled(false);
        }

        void SetDragParticleEnabled(bool enabled) {
            // ドラッグエフェクトをすぐ表示すると映像が乱れるため時間をリセットし、ループによって徐々に見えるようにする
            foreach (var ps in dragParticle.GetComponentsInChildren<ParticleSystem>()) {
                ps.time = 0f;
                ps.loop = enabled;
            }
            if (enabled) {
                dragParticle.Play();
            }
        }

        /// <summary>
        /// Falls back to Camera.main when no camera is assigned. The Vector2 becomes a Vector3 with
        /// z = 0, which ScreenToWorldPoint treats as the distance from the camera.
        /// </summary>
        void SetPosition(Vector2 screenPosition) {
            var camera = (mainCamera != null) ? mainCamera : Camera.main;
            transform.position = camera.ScreenToWorldPoint(screenPosition);
        }
    }
}
