/*
 * A Button that tints every Graphic under targetGraphic's parent, not just targetGraphic, when its
 * selection state changes. The list of graphics is gathered once, on first use, so graphics added
 * later are not tinted. targetGraphic must be set and have a parent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultiImageButton : Button
{
    private Graphic[] targetGrapics;

    private Graphic[] TargetGrapics
    {
        get
        {
            if (targetGrapics == null)
            {
                targetGrapics = targetGraphic.transform.parent.GetComponentsInChildren<Graphic>();

            }
            return targetGrapics;
        }
    }

    /// <summary>
    /// The base transition is not called, so only ColorTint is handled, and only while the object
    /// is active in the hierarchy. States without a case, such as Selected where it exists, tint
    /// black.
    /// </summary>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        switch (state)
        {
            case SelectionState.Normal:
                tintColor = this.colors.normalColor;
                break;
            case SelectionState.Highlighted:
                tintColor = this.colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                tintColor = this.colors.pressedColor;
                break;
            case SelectionState.Disabled:
                tintColor = this.colors.disabledColor;
                break;
            default:
                tintColor = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy && transition == Transition.ColorTint)
        {
            foreach (var graphic in TargetGrapics)
            {
                // An instant change uses a zero fade. Otherwise the button's fadeDuration is used,
                // ignoring time scale and including alpha.
                graphic.CrossFadeColor(tintColor, instant ? 0f : this.colors.fadeDuration, true, true);
            }
        }
    }
}
