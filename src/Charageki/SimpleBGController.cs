/*
 * Shows a background sprite chosen by time slot and fades it between black and white with DOTween.
 * SetTimeSlot finds the matching TextureSet, builds a sprite from its texture scaled to the set's
 * size, and applies its material. FadeIn and FadeOut only tint the renderer's color. Every entry
 * point first kills the tween held in currentTween, so at most one fade runs at a time.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Minerel.Charageki
{
    public class SimpleBGController : MonoBehaviour, IBGController
    {
        [Serializable]
        public struct TextureSet
        {
            public CommonDef.BackgroundTimeSlot timeSlot;
            public Texture2D texture;
            public Material material;
            public Vector2 size;
        }

        /// <summary>一フレームの時間</summary>
        private const float FrameStep = 1f / 30f;

        /// <summary>
        /// Looked up by time slot with Array.FindIndex, so if two entries share a slot only the
        /// first is ever used.
        /// </summary>
        [SerializeField]
        private TextureSet[] textureSets;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        private CommonDef.BackgroundTimeSlot currentTimeSlot;
        private Tween currentTween;

        // ----------------------------
        #region MonoBehaviour methods

        private void Awake()
        {
            // 設定を初期状態に更新
            SetTimeSlot(CommonDef.BackgroundTimeSlot.Daylight);
        }

        #endregion
        // ----------------------------

        public void SetTimeSlot(CommonDef.BackgroundTimeSlot timeSlot)
        {
            // A repeated slot is ignored. The slot is recorded before the renderer and lookup
            // checks, so a call that finds no renderer or no matching set still counts as current,
            // and a later call with the same slot returns here.
            if (currentTimeSlot == timeSlot) return;
            currentTimeSlot = timeSlot;

            if (!spriteRenderer) return;

            // tweenを中止して設定を更新する
            StopTween();

            int index = Array.FindIndex(textureSets, ts => ts.timeSlot == timeSlot);
            if (index < 0) return;

            TextureSet textureSet = textureSets[index];

            // テクスチャから画像を生成
            if (textureSet.texture)
            {
                Vector2 spriteSize = new Vector2(textureSet.texture.width, textureSet.texture.height);
                // Scales the sprite so its drawn size follows the set's size relative to the
                // texture's pixels. For example, a 1920×1080 texture with size (1920, 1080) gives
                // scale 1, and the 100-pixels-per-unit sprite spans 19.2×10.8 units.
                Vector3 spriteScale = new Vector3(textureSet.size.x / spriteSize.x, textureSet.size.y / spriteSize.y, 1.0f);

                spriteRenderer.sprite = Sprite.Create(textureSet.texture, new Rect(Vector2.zero, spriteSize), new Vector2(0.5f, 0.5f), 100);
                spriteRenderer.transform.localScale = spriteScale;
            }
            else
            {
                // With no texture the renderer is cleared and its scale reset, but the set's
                // material is still applied below.
                spriteRenderer.sprite = null;
                spriteRenderer.transform.localScale = Vector3.one;
            }

            spriteRenderer.material = textureSet.material;
        }

        public void FadeIn(float fadeRate)
        {
            if (!spriteRenderer) return;

            // tweenを中止して設定を更新する
            StopTween();

            // 秒数に変換
            float dur = fadeRate > 0.0f ? (FrameStep / fadeRate) : 0.0f;

            // フェードイン開始
            spriteRenderer.color = Color.black;
            // The duration is FrameStep / fadeRate, with fadeRate read as the share of the fade
            // done per 1/30 s frame. A rate of 0.05 gives about 0.667 s (20 frames). A rate of
            // zero or less gives 0 s, which jumps straight to the end color.
            currentTween = spriteRenderer.DOColor(Color.white, dur);
        }

        public void FadeOut(float fadeRate)
        {
            if (!spriteRenderer) return;

            // tweenを中止して設定を更新する
            StopTween();

            // 秒数に変換
            float dur = fadeRate > 0.0f ? (FrameStep / fadeRate) : 0.0f;

            // フェードアウト開始
            spriteRenderer.color = Color.white;
            currentTween = spriteRenderer.DOColor(Color.black, dur);
        }

        public void StopTween()
        {
            if (currentTween != null)
            {
                // Kill(false) stops the fade without jumping to its end, so the color stays
                // wherever the interrupted fade left it.
                currentTween.Kill(false);
                currentTween = null;
            }
        }
    }

}  // namespace Minerel.Charageki
