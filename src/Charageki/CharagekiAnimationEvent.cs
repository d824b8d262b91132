/*
 * Provides two helpers for a scene object. One finds the first base object and tells its
 * CharagekiManager to cancel its wait state. The other sets a stored int Animator parameter on an
 * object found by name. SetTarget and SetIntParameterName must both be given non-empty values
 * before SetIntParameter has any effect.
 */
using UnityEngine;

namespace Minerel.Charageki
{
    public class CharagekiAnimationEvent : MonoBehaviour
    {
        private string target = string.Empty;
        private string intParameterName = string.Empty;

        public void ResumeCharagekiScript()
        {
            CoreDebug.Log("[CharagekiAnimationEvent] ResumeCharagekiScript called.", "cyan");

            // If the base object or its CharagekiManager is absent, the call does nothing beyond
            // the log line.
            GameObject baseObject = CommonDef.GameObjectFind(CommonDef.GetBaseObjectName(CommonDef.eBASEID.FIRST));
            if (baseObject != null)
            {
                CharagekiManager charaManager = baseObject.GetComponent<CharagekiManager>();
                if (charaManager != null)
                {
                    charaManager.CancelWaitState();
                }
            }
        }

        public void SetTarget(string value)
        {
            target = value;
        }

        public void SetIntParameterName(string value)
        {
            intParameterName = value;
        }


        /// <summary>
        /// Animatorのパラメータを再セットする.
        /// 演出途中で同じModelに対し複数のパラメータをセットする場合に使用する.
        ///
        /// CharageLaborと同期を取る必要性があり,不安定なため未使用
        /// </summary>
        public void SetIntParameter(int value)
        {
            if (!string.IsNullOrEmpty(intParameterName) && !string.IsNullOrEmpty(target))
            {
                GameObject animTarget = CommonDef.GameObjectFind(target);
                if (animTarget != null)
                {
                    Animator animator = animTarget.GetComponent<Animator>();
                    if (animator != null)
                    {
                        // The parameter name is cleared right after this, so each name is applied
                        // once and must be set again before the next call; the target name is
                        // kept.
                        animator.SetInteger(intParameterName, value);

                        // ここでリセット.
                        intParameterName = string.Empty;
                    }
                }
            }
        }
    }
}
