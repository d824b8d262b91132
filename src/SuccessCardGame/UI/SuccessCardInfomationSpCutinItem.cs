/*
 * Shows a special practice card as a sliding cut-in. SetCardInfo fills the title, outline colour,
 * rarity icon and the group-based base, star and square sprites, then slides the item to the
 * origin. ResetCardInfo slides it back, deactivates it and calls the given callback. The first
 * slide-in records the item's starting position, and every slide-out returns there.
 */
using System;
using DG.Tweening;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardInfomationSpCutinItem : MonoBehaviour
    {
        [SerializeField] private RectTransform _slideItem;

        [SerializeField] private Text _cardTitle;

        [SerializeField] private TextOutlineEX _cardTitleOutline;

        [SerializeField] private Image _cardRarityIcon;

        [SerializeField] private Image _cardCategoryBase;

        [SerializeField] private Image _star;

        [SerializeField] private Image _square;

        /// <summary>
        /// Outline colours are indexed by cardGroup - 1, so cardGroup must be 1 to 4; group 1 uses
        /// the first entry.
        /// </summary>
        private readonly Color[] _colorNumber =
        {
            new Color32(139, 1, 1, 255),
            new Color32(112, 71, 0, 255),
            new Color32(0, 99, 16, 255),
            new Color32(85, 1, 139, 255)
        };
        private SuccessPlanningCard _model;
        private Vector2 _originalPosition;
        private bool _hasOriginalPosition;

        public int Index { get; private set; }
        
        public void SetCardInfo(SuccessPlanningCard model, int index)
        {
            // The same model reference is skipped, so the item does not slide in twice; Awake's
            // placeholder model lets a first call with a real card pass this check.
            if (_model == model)
            {
                return;
            }

            Index = index;

            _model = model;
            _cardTitle.text = _model.title;
            _cardTitleOutline.OutlineColor = _colorNumber[_model.cardGroup - 1];

            if (_cardRarityIcon && _model.SpecialPracticeCard)
            {
                // The sprite name adds one to the rarity, so rarity 0 loads thum_icon_rarity_1.
                _cardRarityIcon.sprite = PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailParts($"thum_icon_rarity_{_model.rarity + 1}");
                _cardRarityIcon.SetNativeSize();
            }

            // The base, star and square images are optional and are set only when assigned.
            if (_cardCategoryBase)
            {
                _cardCategoryBase.sprite = SuccessCardResources.I.GetCardInfoBase(model.cardGroup);
            }

            if (_star)
            {
                _star.sprite = SuccessCardResources.I.GetCardInfoStar(model.cardGroup);
            }

            if (_square)
            {
                _square.sprite = SuccessCardResources.I.GetCardInfoSquare(model.cardGroup);
            }

            gameObject.SetActive(true);
            SlidIn();
        }

        public void ResetCardInfo(Action onComplete = null)
        {
            _model = null;
            // Model and Index are cleared at once, before the slide-out ends, so the same card can
            // be set again right away.
            Index = -1;

            SlidOut().OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        private void SlidIn()
        {
            // 元の位置を保存しておく
            if (!_hasOriginalPosition)
            {
                // Captured only on the first slide-in, while the item still sits at its prefab
                // start, so every later slide-out returns to that spot.
                _originalPosition = _slideItem.anchoredPosition;
                _hasOriginalPosition = true;
            }

            // アニメーションを実行
            _slideItem.DOKill();
            _slideItem.DOAnchorPos(Vector2.zero, .3f);
        }

        private Tweener SlidOut()
        {
            // Completing rather than just killing snaps any slide-in to its end before the 0.3s
            // slide back starts.
            _slideItem.DOKill(true);
            return _slideItem.DOAnchorPos(_originalPosition, .3f).OnComplete(() => { gameObject.SetActive(false); });
        }

        private void Awake()
        {
            _model = new SuccessPlanningCard();
        }
    }
}
