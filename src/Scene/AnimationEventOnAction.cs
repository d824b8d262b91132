/*
 * Forwards the string from an animation event, via PlayAction, to the callback assigned through
 * OnEvent.
 */
using System;

namespace Minerel.Scene
{
    using UnityEngine;

    /// <summary>イベント発生後、コールバックを呼び出す</summary>
    public class AnimationEventOnAction : MonoBehaviour
    {
        private Action<string> onEvent;

        /// <summary>イベントアクションの設定</summary>
        public Action<string> OnEvent {
            // Assigning replaces any earlier callback instead of adding to it.
            set => this.onEvent = value;
        }

        /// <summary>エディタで設定したイベントの発生</summary>
        public void PlayAction(string state)
        {
            // Events arriving before a callback is assigned are dropped.
            if (this.onEvent != null) this.onEvent(state);
        }
    }
}
