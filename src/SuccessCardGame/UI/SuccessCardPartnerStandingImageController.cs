/*
 * Controls how one partner standing image looks: Refresh fades and scales it in, and each of three
 * states (focus, shadow, default) sets the tint of the child Images, a sort order and a scale
 * tween. The sort orders rank focus at -1 above default at -2 above shadow at -3, so a highlighted
 * partner draws over the others.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardPartnerStandingImageController : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;

        private Canvas _canvas;
        /// <summary>
        /// Adds its own Canvas on first use with overrideSorting on, so the sortingOrder each state
        /// sets orders this object independently of its parent.
        /// </summary>
        private Canvas Canvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = gameObject.AddComponent<Canvas>();
                    _canvas.overrideSorting = true;
                    _canvas.sortingLayerName = "Ui";
                }

                return _canvas;
            }
        }


        public ISpecialPractice DisplayModle { get; set; }

        /// <summary>
        /// Set only by SetFocus and cleared by SetShadow and SetDefault.
        /// </summary>
        public bool Focus { get; private set; }

        public void Refresh()
        {
            // The CanvasGroup is added once and reused, so each Refresh call replays the fade from
            // alpha 0 to 1 over 0.5s, while the scale goes from 0.5 to 0.6.
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            _canvasGroup.alpha = 0f;
            _canvasGroup.DOFade(1f, 0.5f);

            //レイヤーを変更
            gameObject.layer = LayerMask.NameToLayer("UI");

            //ソートを変更
            Canvas.sortingOrder = -2;

            //スケールを変更
            gameObject.transform.localScale = Vector3.one * 0.5f;
            transform.DOScale(Vector3.one * 0.6f, 0.5f);
        }

        public void SetFocus()
        {
            //フォーカス中ならスルー
            if (Focus)
            {
                // Returning early when already focused stops a repeated selection from restarting
                // the 0.7 scale tween.
                return;
            }

            //色変える
            Image[] images = gameObject.GetComponentsInChildren<Image>();
            foreach (Image img in images)
            {
                img.color = Color.white;
            }

            //ソートを変更
            Canvas.sortingOrder = -1;

            //スケールをフォーカスサイズに戻す
            gameObject.transform.DOKill(false);
            // DOKill(false) stops the running scale tween without completing it, so the new 0.3s
            // tween starts from the current scale.
            gameObject.transform.DOScale(Vector3.one * 0.7f, 0.3f);

            Focus = true;
        }

        public void SetShadow()
        {
            //色変える
            Image[] images = gameObject.GetComponentsInChildren<Image>();
            foreach (Image img in images)
            {
                img.color = Color.gray;
            }

            //ソートを変更
            Canvas.sortingOrder = -3;

            gameObject.transform.DOKill(false);
            gameObject.transform.DOScale(Vector3.one * 0.6f, 0.3f);

            Focus = false;
        }

        public void SetDefault()
        {
            //色変える
            Image[] images = gameObject.GetComponentsInChildren<Image>();
            foreach (Image img in images)
            {
                img.color = Color.white;
            }

            //ソートを変更
            Canvas.sortingOrder = -2;

            gameObject.transform.DOKill(false);
            gameObject.transform.DOScale(Vector3.one * 0.65f, 0.3f);

            Focus = false;
        }

        public void Delete()
        {
            Destroy(gameObject);
        }
    }
}
