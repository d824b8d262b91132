/*
 * Points a tutorial finger at a UI element. Show clones the target under this dialog, keeps the
 * clone's world position matching the target every frame, and makes every Button in the clone
 * close the dialog. It then adds the finger prefab for the requested direction as a child of the
 * clone, with an optional position and scale. Each clone and finger is pushed onto
 * additionalObjects, and Hide destroys them all before the base hide.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Collections.Generic;

namespace Minerel.Dialog
{
    /// <summary>
    /// fingerScale defaults to one. A fingerPosition of zero means the prefab's own anchored
    /// position is kept.
    /// </summary>
    public class GuideFingerData
    {
        public GameObject target;

        public Direction direction;
        public Vector3 fingerScale = Vector3.one;
        public Vector2 fingerPosition = Vector2.zero;

        public enum Direction
        {
            Up,
            Down,
            Slide,
            Vertical
        }
    }

    public class TutorialGuideFingerDialog : DialogBase<TutorialGuideFingerDialog, GuideFingerData, Unit>
    {
        #region UnityInspecte
        [SerializeField]
        private GameObject fingerUp;
        [SerializeField]
        private GameObject fingerDown;
        [SerializeField]
        private GameObject fingerSlide;
        [SerializeField]
        private GameObject fingerVertical;
        #endregion

        /// <summary>
        /// Holds every object Show creates so Hide can destroy them.
        /// </summary>
        private Stack<Object> additionalObjects = new Stack<Object>();

        public override void OnBackEvent()
        {
            
        }

        public override void Show(GuideFingerData data)
        {
            var cloned = SetupHighlightObject(data.target);

            // Only buttons inside the clone are wired to close; the original target's buttons are
            // not touched here.
            foreach(var button in cloned.GetComponentsInChildren<Button>())
            {
                button.OnOneClick(() => this.Close(Unit.Default));
            }
            
            var fingerObj = SetupFinger(cloned, data.direction);
            var rectTransform = fingerObj.GetComponent<RectTransform>();
            // Zero is treated as "not set", so an exact (0,0) position cannot be requested through
            // this field.
            if (data.fingerPosition != Vector2.zero)
            {
                rectTransform.anchoredPosition = data.fingerPosition;
            }
            rectTransform.localScale = data.fingerScale;
        }

        public override void Hide()
        {
            // The tracked fingers and highlight clones are destroyed.
            foreach(var obj in additionalObjects)
            {
                Destroy(obj);
            }
            additionalObjects.Clear();
            base.Hide();
        }

        private GameObject SetupHighlightObject(GameObject target)
        {
            var cloned = Instantiate(target, this.transform) as GameObject;
            // The scale is reset to one because the clone is parented under this dialog's
            // transform.
            cloned.transform.localScale = Vector3.one;
            additionalObjects.Push(cloned);

            // On each of the target's frames where the positions differ, the target's world
            // position is copied to the clone. TakeUntilDestroy ends the subscription once Hide
            // destroys the clone.
            target.UpdateAsObservable().Where(_ => cloned.transform.position != target.transform.position)
                .TakeUntilDestroy(cloned)
                .Subscribe(_ =>
                {
                    cloned.transform.position = target.transform.position;
                });
            
            return cloned;
        }

        #region
        private GameObject SetupFinger(GameObject parent, GuideFingerData.Direction direction)
        {
            var g = GuideFinger(direction);
            var finger = GameObjectUtil.Instantiate(g, parent.transform);
            additionalObjects.Push(finger);
            return finger;
        }

        /// <summary>
        /// Maps each of the four directions to its prefab field; any other value returns null.
        /// </summary>
        private GameObject GuideFinger(GuideFingerData.Direction dir)
        {
            switch(dir)
            {
                case GuideFingerData.Direction.Up:
                    return fingerUp;
                case GuideFingerData.Direction.Down:
                    return fingerDown;
                case GuideFingerData.Direction.Slide:
                    return fingerSlide;
                case GuideFingerData.Direction.Vertical:
                    return fingerVertical;
                default:
                    return null;
            }
        }
        #endregion
    }
}
