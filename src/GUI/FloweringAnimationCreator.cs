/*
 * Plays a flowering effect after a delay. PlayAnimationWith stores the given Argument in a field
 * and starts a coroutine. That coroutine waits delayTime seconds, instantiates the prefab under
 * this object, passes the character profile ID to its PlayCharacterProfileVoice component and
 * activates it. It then waits timeToDestroy seconds and destroys the instance. Only after that
 * does it invoke onFinishEvent, if one was supplied.
 */
using System.Collections;
using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// スキル開花演出の生成用クラス
    /// </summary>
    public class FloweringAnimationCreator : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recent argument. A second PlayAnimationWith call before an earlier
        /// coroutine finishes replaces it, so the earlier coroutine reads the new delay, lifetime
        /// and callback at its later steps.
        /// </summary>
        Argument argument;

        // 演出するプレハブ
        [SerializeField]
        GameObject animationPrefab;

        // 演出終了までの時間
        [SerializeField]
        float timeToDestroy;

        /// <summary>
        /// アニメーション作成時に与える引数用クラス
        /// </summary>
        public class Argument
        {
            /// <summary>
            /// 演出開始の遅延時間
            /// </summary>
            public float delayTime;

            /// <summary>
            /// 演出終了までの時間
            /// </summary>
            public float timeToDestroy;

            /// <summary>
            /// 演出終了時に呼ばれるイベント
            /// </summary>
            public System.Action onFinishEvent;

            /// <summary>
            /// IDで指定したキャラの演出を再生する
            /// </summary>
            public int characterProfileId;
        }

        /// <summary>
        /// 指定時間待ってから演出用オブジェクトを破棄する
        /// </summary>
        /// <param name="waitTime">演出終了までの時間</param>
        /// <param name="animObject">演出用オブジェクト</param>
        IEnumerator WaitAndDestroy(float waitTime, GameObject animObject)
        {
            yield return new WaitForSeconds(waitTime);
            Destroy(animObject);
        }

        /// <summary>
        /// 演出を作成して再生する
        /// </summary>
        public void PlayAnimationWith(Argument arg)
        {
            argument = arg;
            StartCoroutine(PlayAnimationWithDelay());
        }

        /// <summary>
        /// 演出を作成して、遅延後に再生する
        /// </summary>
        IEnumerator PlayAnimationWithDelay()
        {
            yield return new WaitForSeconds(argument.delayTime);

            GameObject animObject = GameObjectUtil.Instantiate(animationPrefab, transform);
            var voice = animObject.GetComponent<PlayCharacterProfileVoice>();
            // The prefab must carry a PlayCharacterProfileVoice component, because the result of
            // GetComponent is used here without a null check.
            voice.SetCharacterProfileId(argument.characterProfileId);
            animObject.SetActive(true);

            // Yielding the nested iterator runs it inside this coroutine, so the finish event
            // below fires only after the effect object has been destroyed.
            yield return WaitAndDestroy(argument.timeToDestroy, animObject);

            if (argument.onFinishEvent != null)
            {
                argument.onFinishEvent();
            }
        }
    }
}
