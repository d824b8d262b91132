/*
 * Attaches one drag component to a button's object, reusing it on later calls, and adds the
 * callbacks to it. The component keeps the drag's start point and, at the drag's end, compares
 * only horizontal positions to choose a callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// A sideways drag over a button: onDragLeft runs when the pointer ends the drag left of where
    /// it began, onDragRight when it ends right of it.
    /// </summary>
    public static class ButtonDragExtension
    {
        public static void OnDrag(this Button button, Action onDragLeft, Action onDragRight)
        {
            var handler = button.gameObject.GetComponent<DragHandler>();
            if (handler == null)
            {
                handler = button.gameObject.AddComponent<DragHandler>();
            }
            // += keeps callbacks from earlier calls, so calling OnDrag twice on one button runs
            // both sets.
            handler.onDragLeft += onDragLeft;
            handler.onDragRight += onDragRight;
        }

        private class DragHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
        {
            public Action onDragLeft;
            public Action onDragRight;

            private Vector2 beginPosition;

            public void OnBeginDrag(PointerEventData eventData)
            {
                beginPosition = eventData.position;
            }

            public void OnEndDrag(PointerEventData eventData)
            {
                // For example, a start x of 300 and an end x of 250 gives -50, which runs
                // onDragLeft. A difference of 0 runs neither callback.
                float distance = eventData.position.x - beginPosition.x;
                if (distance < 0f && onDragLeft != null)
                {
                    onDragLeft();
                }
                else if (distance > 0f && onDragRight != null)
                {
                    onDragRight();
                }
            }
        }
    }
}
