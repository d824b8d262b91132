/*
 * Drives one hand slot in the card game. Init fills the slot with a card, rebinds the button and
 * marks the slot as placed. HideCard empties the slot and deactivates it so a later Init can reuse
 * it. IsSelected is a plain flag, and the selection frame follows it only when UpdateCard is
 * called.
 */
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 手札の1枠。選択状態と、一緒に出せるカードの枠を表示する
    /// </summary>
    public class ChoiceSuccessCard : MonoBehaviour
    {
        /// <summary>
        /// Model is null while the slot is empty.
        /// </summary>
        public SuccessPlanningCard Model { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Setting this changes only the flag; UpdateCard must be called afterwards for the frame
        /// to match.
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// カードが配られて枠に収まっているか
        /// </summary>
        public bool PositionFixed { get; private set; }

        [SerializeField] Button _choiceButton;
        [SerializeField] GameObject _selectedFrame;
        [SerializeField] GameObject _sameFrame;
        [SerializeField] PrefabPresenter _cardPrefabPresenter;

        public void Init(SuccessPlanningCard model, int index, UnityAction<ChoiceSuccessCard> onClickAction)
        {
            Model = model;
            Index = index;
            IsSelected = false;
            gameObject.SetActive(true);
            _cardPrefabPresenter.GetContent<UI.SuccessCardImage>().Init(model);

            // Listeners from an earlier Init are removed first, so a reused slot fires only the
            // current callback, and only once.
            _choiceButton.onClick.RemoveAllListeners();
            // The slot passes itself, so one shared handler can tell which slot was tapped.
            _choiceButton.onClick.AddListener(() => onClickAction(this));

            SetSameFrame(false);
            UpdateCard();
            // The slot counts as placed only after the card image, frames and button are set up.
            PositionFixed = true;
        }

        /// <summary>
        /// 枠を空にする
        /// </summary>
        public void HideCard()
        {
            // The slot goes back to the same state as before its first Init, ready to be filled
            // again.
            Model = null;
            IsSelected = false;
            PositionFixed = false;
            gameObject.SetActive(false);
        }

        public void UpdateCard()
        {
            _selectedFrame.SetActive(IsSelected);
        }

        public void SetTouchBlock(bool block)
        {
            // Blocking affects only this slot's button; the card stays visible.
            _choiceButton.interactable = !block;
        }

        public void SetSameFrame(bool active)
        {
            _sameFrame.SetActive(active);
        }
    }
}
