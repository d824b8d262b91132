/*
 * Renders one planning card from a fixed set of UI images and texts. A null model shows the card
 * back. Otherwise the card art, rarity frame, optional icon base, either up to three effect icons
 * or three point texts, and a category label are filled from SuccessCardResources. Init does all
 * the work in one pass and must run again whenever the card changes, because it resets position,
 * scale, sibling order and the character backing each time. Small-card mode skips the icon base
 * and point texts.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardImage : MonoBehaviour
    {
        [SerializeField] private Image _cardBase;

        [SerializeField] private Image _cardImage;

        [SerializeField] private Image _charaBack;

        [SerializeField] private Image _iconBase;

        [SerializeField] private Text _powerPointText;

        [SerializeField] private Text _speedPointText;

        [SerializeField] private Text _techniquePointText;

        [SerializeField] private Image[] _actionIcons;
        
        [SerializeField] private Image _categoryLabel;
        
        public SuccessPlanningCard Model { get; private set; }

        public void Init(SuccessPlanningCard model, bool smallCard = false)
        {
            // Stored before the null check, so after a card-back Init, Model is null; the rest of
            // Init reads it as non-null.
            Model = model;

            // カード裏
            if (model == null)
            {
                // Card back: InitCardBack runs with its default argument, so the non-special back
                // is shown and the other parts are hidden.
                InitCardBack();
                return;
            }

            // レアリティベース
            _cardImage.gameObject.SetActive(true);
            _cardImage.sprite = SuccessCardResources.I.GetCardSprite(Model);
            _cardImage.SetNativeSize();

            _cardBase.gameObject.SetActive(true);
            _cardBase.sprite = SuccessCardResources.I.GetCardRaritySprite(Model);

            // 小さいカードを使うかどうか
            if (!smallCard)
            {
                _iconBase.gameObject.SetActive(true);
                // The icon base object stays active, but its Image is enabled only for training
                // and special practice cards.
                _iconBase.enabled = Model.TrainingCard || Model.SpecialPracticeCard;
                if (_iconBase.enabled)
                {
                    _iconBase.sprite = SuccessCardResources.I.GetIconBase();
                }

                // Turns the effect icons on for action, bomb and lucky bomb cards and the point
                // texts on for training and special practice cards; the branch below fills
                // whichever set is visible.
                SetIconMode();

                // ステータス
                if (Model.ActionCard || Model.BombCard || Model.LuckyBombCard)
                {
                    // Action cards take their action effect icons, and bomb and lucky bomb cards
                    // take their bomb icons; the queue hands them out in order to the fixed slots.
                    var icons = new Queue<Sprite>(Model.ActionCard
                        ? SuccessCardResources.I.GetActionEffectIcons(model, false)
                        : SuccessCardResources.I.GetBombEffectIcons(model));
                    // Exactly three slots are filled, so _actionIcons needs at least three
                    // entries. With two icons, slots 0 and 1 show them and slot 2 is disabled;
                    // icons past the third are not shown.
                    for (var i = 0; i < 3; i++)
                    {
                        var icon = icons.Count != 0 ? icons.Dequeue() : null;
                        _actionIcons[i].enabled = icon != null;
                        if (icon == null)
                        {
                            continue;
                        }

                        _actionIcons[i].sprite = icon;
                        _actionIcons[i].SetNativeSize();
                    }
                }
                else
                {
                    // Texts are written for every other card type, but SetIconMode makes them
                    // visible only for training and special practice cards.
                    _powerPointText.text = Model.GetPowerPoint().ToString();
                    _techniquePointText.text = Model.GetTechniquePoint().ToString();
                    _speedPointText.text = Model.GetSpeedPoint().ToString();
                }
            }
            else
            {
                _iconBase.gameObject.SetActive(false);
                _powerPointText.gameObject.SetActive(false);
                _techniquePointText.gameObject.SetActive(false);
                _speedPointText.gameObject.SetActive(false);
            }

            // 初期のレイヤー調整
            _cardBase.transform.SetSiblingIndex(_charaBack.transform.GetSiblingIndex() + 1);
            _cardImage.transform.SetSiblingIndex(_charaBack.transform.GetSiblingIndex() + 2);

            // 初期化
            _cardImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            // カードによって位置、レイヤーを修正する
            if (!Model.TrainingCard)
            {
                if (!Model.SpecialPracticeCard)
                {
                    // Cards that are neither training nor special practice get their art raised 25
                    // units from the centred position set above.
                    _cardImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 25);
                }

                // For every non-training card the art sits directly above the character backing,
                // and the frame is drawn over the art.
                _cardImage.transform.SetSiblingIndex(_charaBack.transform.GetSiblingIndex() + 1);
                _cardBase.transform.SetSiblingIndex(_charaBack.transform.GetSiblingIndex() + 2);
            }
            else
            {
                // Training cards move frame and art to the front of the sibling list, which UGUI
                // draws first, so both sit behind all other siblings.
                _cardBase.transform.SetSiblingIndex(0);
                _cardImage.transform.SetSiblingIndex(1);
            }

            // Scale is reset here so the 0.9 shrink below does not compound across repeated Init
            // calls.
            _cardImage.transform.localScale = Vector2.one;

            // リセット
            _charaBack.gameObject.SetActive(false);

            // 特訓カードならキャラクターの背景を表示しておく
            if (Model.SpecialPracticeCard)
            {
                // Special practice cards show the character backing and shrink the art to 90
                // percent inside it.
                _charaBack.sprite = SuccessCardResources.I.GetCharacterCardBack();
                _charaBack.gameObject.SetActive(true);
                _cardImage.transform.localScale = _cardImage.transform.localScale * .9f;
            }

            // カテゴリのラベルを表示
            _categoryLabel.sprite =
                SuccessCardResources.I.GetCardCategoryLabelSprite(Model.rootCategory, Model.AdditionalCard);
            // When there is no label sprite for the category, the label object is hidden.
            _categoryLabel.SetNativeSize();
            _categoryLabel.gameObject.SetActive(_categoryLabel.sprite != null);
        }

        /// <summary>
        /// Lets callers hide or show the category label after Init without redrawing the card.
        /// </summary>
        public void SetCategoryLabelActive(bool active)
        {
            _categoryLabel.gameObject.SetActive(active);
        }

        /// <summary>
        /// Shows the back sprite, the special one when requested, at native size with the art
        /// recentred, and hides the frame, backing, icon base, point texts and category label;
        /// Model is left as it was.
        /// </summary>
        public void InitCardBack(bool special = false)
        {
            // 初期化
            _cardImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            _cardImage.sprite = SuccessCardResources.I.GetCardBack(special);
            _cardImage.SetNativeSize();
            _cardBase.gameObject.SetActive(false);
            _charaBack.gameObject.SetActive(false);
            _iconBase.gameObject.SetActive(false);
            _powerPointText.gameObject.SetActive(false);
            _techniquePointText.gameObject.SetActive(false);
            _speedPointText.gameObject.SetActive(false);
            _categoryLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only toggles which elements are active; sprites and text values are set by Init.
        /// </summary>
        private void SetIconMode()
        {
            for (var i = 0; i < _actionIcons.Count(); i++)
            {
                _actionIcons[i].gameObject.SetActive(Model.ActionCard || Model.BombCard || Model.LuckyBombCard);
            }

            _powerPointText.gameObject.SetActive(Model.TrainingCard || Model.SpecialPracticeCard);
            _techniquePointText.gameObject.SetActive(Model.TrainingCard || Model.SpecialPracticeCard);
            _speedPointText.gameObject.SetActive(Model.TrainingCard || Model.SpecialPracticeCard);
        }
    }
}
