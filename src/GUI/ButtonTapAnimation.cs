/*
 * Plays a DOTween punch-scale on the object each time its button is clicked, using an OmniButton's
 * click-up when one is present and otherwise a UnityEngine.UI Button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class ButtonTapAnimation : MonoBehaviour
    {
        Button uiButton;
        OmniButton omniButton;

        /// <summary>
        /// How far the punch moves the scale away from its resting value.
        /// </summary>
        [SerializeField]
        Vector3 scale = new Vector3(0.2f, 0.2f, 0.2f);

        [SerializeField]
        float duration = 0.3f;

        [SerializeField]
        int vibrato = 1;

        [SerializeField]
        float elasticity = 1f;

        Vector3 originScale;

        Tweener tweener;

        void Start()
        {
            originScale = gameObject.transform.localScale;

            omniButton = gameObject.GetComponent<OmniButton>();
            // The OmniButton takes priority, and the return stops a Button on the same object from
            // being hooked as well.
            if (omniButton)
            {
                omniButton.OnClickUp(() =>
                {
                    this.DoPunchScale();
                });
                return;
            }

            //UnityEngine.UIのボタン
            uiButton = gameObject.GetComponent<Button>();
            if (uiButton)
            {
                uiButton.onClick.AddListener(() =>
                {
                    this.DoPunchScale();
                });
            }
        }

        void DoPunchScale()
        {
            // A new tap finishes the running punch and restores the scale recorded in Start, so
            // punches never build on top of one another.
            if (tweener != null)
            {
                tweener.Complete();
                transform.localScale = originScale;
            }

            tweener = gameObject.transform.DOPunchScale(scale, duration, vibrato, elasticity);
        }
    }
}
