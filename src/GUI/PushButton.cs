/*
 * Extends the UI Selectable so listeners learn when its pressed state flips: pointer down, pointer
 * up and instant state clears each call CheckPressing, which compares IsPressed with the last
 * reported value and fires OnStateChanged with the new value only when they differ.
 */
namespace Minerel.GUI
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;


    [AddComponentMenu("UI/Push Button")]
    public class PushButton : Selectable
    {
        [System.Serializable]
        public class StateChangedEvent : UnityEngine.Events.UnityEvent<bool>
        {
            public StateChangedEvent()
            {
            }
        }

        /// <summary>
        /// IsPressed の更新感知用
        /// </summary>
        protected bool beforePressed;

        /// <summary>
        /// 押下状態変更時に通知
        /// </summary>
        [SerializeField]
        private StateChangedEvent onStateChanged = new StateChangedEvent();

        protected PushButton()
        {
        }

        public StateChangedEvent OnStateChanged
        {
            get { return this.onStateChanged; }
            set { this.onStateChanged = value; }
        }

        /// <summary>
        /// Repeated calls with an unchanged state do nothing, so a press fires true once and a
        /// release or clear fires false once.
        /// </summary>
        protected void CheckPressing()
        {
            bool isPressed = this.IsPressed();
            if (isPressed == this.beforePressed)
            {
                return;
            }

            if (this.onStateChanged != null)
            {
                onStateChanged.Invoke(isPressed);
            }

            // The stored value updates after listeners run, so during Invoke they still see the
            // previous state in beforePressed.
            this.beforePressed = isPressed;
        }

        #region SelectableBehaviour
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            this.CheckPressing();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            this.CheckPressing();
        }

        protected override void InstantClearState()
        {
            base.InstantClearState();
            this.CheckPressing();
        }
        #endregion
    }
}
