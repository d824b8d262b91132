// Replacement of DOTween's UI and sprite shortcuts (DG.Tweening.DOTweenModuleUI, DOTweenModuleSprite): tweens of
// a RectTransform's anchored position, a CanvasGroup's alpha, a Graphic's alpha and a SpriteRenderer's colour,
// with the component as the tween's target.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Targeted(DOTween.Make<Vector2, NoOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                ShortcutExtensions.Lerp, (a, b) => a + b), target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.To(() => target.alpha, a => target.alpha = a, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Targeted(DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration), target);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.Targeted(DOTween.Make<Color, NoOptions>(() => target.color, c => target.color = c, endValue, duration,
                ShortcutExtensions.Lerp, (a, b) => a + b), target);
        }
    }
}
