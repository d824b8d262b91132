/*
 * Shakes a 2D offset with DOTween and passes every value through the CurrentOffset setter into the
 * OffsetEffect on the same object. Starting a shake first completes any shake already running, and
 * each shake ends by setting the offset back to zero. Skip and OnDestroy finish the current shake
 * at once.
 */
using DG.Tweening;
using UnityEngine;

namespace Minerel.GUI
{
    [RequireComponent(typeof(OffsetEffect))]
    [DisallowMultipleComponent]
    public class CameraShaker : MonoBehaviour
    {
        // Methods (public).
        public void ShakeWithParam(ShakeParameter param)
        {
            this.parameter = param;
            this.Shake();
        }

        public void ShakeWithParam(float duration, int strength, int vibrato, float randomness)
        {
            this.parameter = new ShakeParameter();
            this.parameter.duration = duration;
            this.parameter.strength = strength;
            this.parameter.vibrato = vibrato;
            this.parameter.randomness = randomness;
            this.Shake();
        }

        public void Shake()
        {
            this.Reset();
            // The duration is raised to at least float.Epsilon, so a zero duration ends almost at
            // once instead of being passed as zero.
            this.shakeTweener = DOTween.Shake(() => this.CurrentOffset, value => this.CurrentOffset = value, Mathf.Max(this.parameter.duration, float.Epsilon), this.parameter.strength, this.parameter.vibrato, this.parameter.randomness, true, true).OnComplete(() => this.CurrentOffset = Vector2.zero);
        }

        public void Skip()
        {
            this.Reset();
        }

        // Methods
        private void Awake()
        {
            // RequireComponent ensures an OffsetEffect exists to be cached here.
            this.offsetImageEffect = base.GetComponent<OffsetEffect>();
        }

        private void OnDestroy()
        {
            this.Reset();
        }

        private void Reset()
        {
            if (this.shakeTweener != null)
            {
                // Completing the tween fires its OnComplete, which returns the offset to zero
                // before the tweener is dropped.
                this.shakeTweener.Complete();
                this.shakeTweener = null;
            }
        }

        // Nested types.
        [System.Serializable]
        public struct ShakeParameter
        {
            public float duration;
            public int strength;
            public int vibrato;
            public float randomness;
        }

        // Variables.
        private ShakeParameter parameter;

        private OffsetEffect offsetImageEffect;

        private Tweener shakeTweener;

        private Vector2 currentOffset;

        // Properties.
        public Vector3 CurrentOffset
        {
            get
            {
                return this.currentOffset;
            }

            private set
            {
                this.currentOffset = value;

                // The value is stored in a Vector2, so any z component is dropped before it
                // reaches the effect.
                this.offsetImageEffect.Offset = this.currentOffset;
            }
        }
    }
}
