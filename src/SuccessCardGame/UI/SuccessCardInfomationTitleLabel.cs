/*
 * Shows one card's title and group icon as a label that fades in on Init. On ResetCardInfo it
 * fades out, deactivates and calls the given callback, which SuccessCardInfomation uses to destroy
 * cloned labels.
 */
using DG.Tweening;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardInfomationTitleLabel : MonoBehaviour
    {
        [SerializeField] private Text _title;

        [SerializeField] private Image _icon;

        [SerializeField] private CanvasGroup _selfCanvasGroup;

        public int Index { get; private set; }

        // ReSharper disable once CollectionNeverUpdated.Local
        private readonly Color[] _colorNumber =
        {
            new Color32(238, 53,  53, 255),
            new Color32(241, 141, 24, 255),
            new Color32(35,  150, 51, 255),
            new Color32(142, 42,  200,255),
            new Color32(0,  77, 113, 255),
            new Color32(72, 72, 72, 255)
        };

        private SuccessPlanningCard _model;

        public void Init(SuccessPlanningCard model, int index)
        {
            _model = model;
            Index = index;

            _title.text = _model.title;

            // アクションカード・鍵付きボムカード・ボムカードの場合は色を通常時と変更する
            if (_model.ActionCard || _model.LuckyBombCard)
            {
                _title.color = _colorNumber[4];
            }
            else if (_model.BombCard)
            {
                _title.color = _colorNumber[5];
            }
            else if (_model.TrainingCard)
            {
                // Training cards pick a colour by cardGroup - 1, so group 2 uses entry 1; other
                // card types keep the colour the text already had.
                _title.color = _colorNumber[_model.cardGroup - 1];
            }

            _icon.sprite = SuccessCardResources.I.GetCardInfoIcon(_model.cardGroup);
            gameObject.SetActive(true);
            // Starts transparent, then stops any running fade before starting the 0.2s fade-in.
            _selfCanvasGroup.alpha = 0;
            _selfCanvasGroup.DOKill();
            _selfCanvasGroup.DOFade(1, .2f);
        }

        /// <summary>
        /// カードの情報をリセットして消す
        /// </summary>
        public void ResetCardInfo(System.Action onComplete = null)
        {
            // Index is -1 as soon as the fade-out starts, so searches by index no longer find this
            // label.
            _model = null;
            Index = -1;

            // A fade-in that is still running jumps to full opacity, with its callbacks, before
            // the 0.2s fade-out starts.
            _selfCanvasGroup.DOComplete(true);
            _selfCanvasGroup.DOFade(0, .2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        private void Awake()
        {
            _model = new SuccessPlanningCard();
        }
    }
}
