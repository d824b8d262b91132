// Stand-in for the Unity engine's touch input on the UI (UnityEngine.UI): a tap on an object, sent as the
// event system sends a touch that goes down and up on it, and as the device touches the screen over it (the
// mouse button down and up there, for the scripts that poll Input). The player and the tests tap through here.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class Tap
    {
        // Whether a touch could reach the object: it is active, no CanvasGroup above it stops raycasts, and the
        // raycaster of the canvas it lies in (if it has one) is enabled.
        public static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool groupsDone = false;
            bool raycasterFound = false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (!groupsDone)
                {
                    foreach (var group in t.GetComponents<CanvasGroup>())
                    {
                        if (!group.enabled)
                        {
                            continue;
                        }
                        if (!group.blocksRaycasts)
                        {
                            return false;
                        }
                        if (group.ignoreParentGroups)
                        {
                            groupsDone = true;
                        }
                    }
                }
                if (!raycasterFound && t.GetComponents<Canvas>().Length > 0)
                {
                    foreach (var raycaster in t.GetComponents<GraphicRaycaster>())
                    {
                        if (!raycaster.enabled)
                        {
                            return false;
                        }
                        raycasterFound = true;
                    }
                }
            }
            return true;
        }

        // A tap on the object: pointer enter, down, up, click and exit, each to the handlers that the event
        // system would pick. The click reaches a Button (its onClick, if it can be used), a Toggle (it flips),
        // an InputField (it takes focus) or any other IPointerClickHandler on the object or above it.
        // Returns whether the click was delivered.
        public static bool Click(GameObject target)
        {
            if (!Reachable(target))
            {
                return false;
            }
            Input.Touch(ScreenPoint(target));
            var eventData = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                eligibleForClick = true,
                clickCount = 1,
                clickTime = Time.realtimeSinceStartup,
                pointerEnter = target,
                rawPointerPress = target,
            };

            for (Transform t = target.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, eventData, (h, d) => h.OnPointerEnter((PointerEventData)d));
            }

            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, eventData, (h, d) => h.OnPointerDown((PointerEventData)d));
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (pressed == null)
            {
                pressed = clickHandler;
            }
            eventData.pointerPress = pressed;

            ExecuteEvents.Execute<IPointerUpHandler>(pressed, eventData, (h, d) => h.OnPointerUp((PointerEventData)d));
            bool clicked = false;
            if (pressed != null && pressed == clickHandler)
            {
                clicked = ExecuteEvents.Execute<IPointerClickHandler>(pressed, eventData, (h, d) => h.OnPointerClick((PointerEventData)d));
            }
            eventData.pointerPress = null;

            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, eventData, (h, d) => h.OnPointerExit((PointerEventData)d));
            }
            return clicked;
        }

        // The screen point over the middle of the object (its rect's centre, else its position), seen through the
        // camera of the root canvas it lies in when that canvas draws through one, or the main camera outside a canvas.
        static Vector3 ScreenPoint(GameObject target)
        {
            Vector3 centre = target.transform.position;
            var rects = target.GetComponents<RectTransform>();
            if (rects.Length > 0)
            {
                var corners = new Vector3[4];
                rects[0].GetWorldCorners(corners);
                Vector3 low = corners[0], high = corners[0];
                foreach (var c in corners)
                {
                    low = new Vector3(Math.Min(low.x, c.x), Math.Min(low.y, c.y), Math.Min(low.z, c.z));
                    high = new Vector3(Math.Max(high.x, c.x), Math.Max(high.y, c.y), Math.Max(high.z, c.z));
                }
                centre = 0.5f * (low + high);
            }
            Canvas root = null;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var canvases = t.GetComponents<Canvas>();
                if (canvases.Length > 0)
                {
                    root = canvases[0];
                }
            }
            // Outside any canvas, the scene's main camera sees it.
            var camera = root == null ? Camera.main : root.renderMode != RenderMode.ScreenSpaceOverlay ? root.worldCamera : null;
            if (camera != null)
            {
                centre = camera.WorldToScreenPoint(centre);
            }
            return new Vector3(centre.x, centre.y, 0f);
        }

        // Moving a slider as a finger does: the handle is dragged to the value (onValueChanged). Returns whether it moved.
        public static bool Slide(Slider slider, float value)
        {
            if (!Reachable(slider.gameObject) || !slider.IsActive() || !slider.IsInteractable())
            {
                return false;
            }
            slider.value = value;
            return true;
        }

        // Typing into an input field as a person does: a tap gives it the focus, the text is entered
        // (onValueChanged), and closing the keyboard ends the edit (onEndEdit). Returns whether it took the text.
        public static bool Type(GameObject target, string text)
        {
            if (!Reachable(target))
            {
                return false;
            }
            var fields = target.GetComponents<InputField>();
            if (fields.Length == 0 || !fields[0].IsActive() || !fields[0].IsInteractable())
            {
                return false;
            }
            var field = fields[0];
            Click(target);
            field.text = text;
            field.DeactivateInputField();
            return true;
        }
    }
}
