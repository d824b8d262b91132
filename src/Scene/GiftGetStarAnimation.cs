/*
 * Plays a one-shot star animation. Start launches a coroutine that waits until the Animator's
 * first layer reaches finishNormalizedTime, then invokes the stored callback and destroys the
 * object. Init sets the scale, the background visibility and the callback, so it must run before
 * the threshold is reached.
 */
using Rect = UnityEngine.Rect;
using System.Collections;
using System;
using UnityEngine;


namespace Minerel.Scene
{
    public class GiftGetStarAnimation : MonoBehaviour
    {
        [SerializeField]
        float finishNormalizedTime;

        public GameObject background;
        private IEnumerator coroutine;
        private Animator anim;

        public Action AnimationCallBack;


        void Start()
        {
            StartCoroutine(AnimationCoroutine());
        }

        private IEnumerator AnimationCoroutine()
        {
            anim = GetComponent<Animator>();
            // normalizedTime counts passes through the current state, e.g. 1.0 means one full
            // pass.
            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < finishNormalizedTime)
                yield return null;

            if (AnimationCallBack != null)
                AnimationCallBack();

            Destroy(gameObject);
        }

        public void Init(Action callbackAction, bool bgFlag)
        {
            transform.localScale = Vector3.one;

            background.SetActive(bgFlag);

            // A null argument keeps any callback already in the public field.
            if (callbackAction != null)
                AnimationCallBack = callbackAction;
        }
    }
}
