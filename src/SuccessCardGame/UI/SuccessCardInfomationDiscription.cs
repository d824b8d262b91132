/*
 * Fills the single description panel with a card's title, description and title colour, and also
 * drives the title label embedded in it. SetCardInfo shows the panel. ResetCardInfo hides it and
 * sets Index to -1, so SuccessCardInfomation no longer matches the panel to a hand index.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardInfomationDiscription : MonoBehaviour
    {
        [SerializeField] private SuccessCardInfomationTitleLabel _titleLabel;

        [SerializeField] private Text _cardDiscription;

        [SerializeField] private Text _cardTitle;

        
        public int Index { get; private set; }

        // ReSharper disable once CollectionNeverUpdated.Local
        private readonly Color[] _colorNumber =
        {
            new Color32(0, 77, 113, 255),
            new Color32(72, 72, 72, 255)
        };

        private SuccessPlanningCard _model;

        public void SetCardInfo(SuccessPlanningCard card, int index)
        {
            // A null card leaves the panel, its Index and its model unchanged.
            if (card == null)
            {
                return;
            }

            Index = index;

            _model = card;
            _cardDiscription.text = card.description;
            _cardTitle.text = card.title;
            // Action and lucky bomb titles use the first colour and bomb titles the second; other
            // cards keep whatever colour the title already had.
            if (_model.ActionCard || _model.LuckyBombCard)
            {
                _cardTitle.color = _colorNumber[0];
            }
            else if (_model.BombCard)
            {
                _cardTitle.color = _colorNumber[1];
            }

            _titleLabel.Init(card, index);

            gameObject.SetActive(true);
        }

        public void ResetCardInfo()
        {
            // Awake gives _model a fresh instance, so a reset before any SetCardInfo still hides
            // the panel; a second reset in a row returns here.
            if (_model == null)
            {
                return;
            }

            _cardDiscription.text = string.Empty;
            _model = null;
            Index = -1;
            
            _titleLabel.ResetCardInfo();
            gameObject.SetActive(false);
        }

        private void Awake()
        {
            _model = new SuccessPlanningCard();
        }
    }
}
