using System;
using UnityEngine;

namespace Minerel.Scene
{
    /// <summary>
    /// A state machine behaviour of an animator that passes the entering and leaving of its states
    /// on to whoever listens.
    /// </summary>
    public class AnimatorEventHandler : StateMachineBehaviour
    {
        public event Action<Animator, AnimatorStateInfo, int> onStateEnter;

        public event Action<Animator, AnimatorStateInfo, int> onStateExit;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (onStateEnter != null)
            {
                onStateEnter(animator, stateInfo, layerIndex);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (onStateExit != null)
            {
                onStateExit(animator, stateInfo, layerIndex);
            }
        }
    }
}
