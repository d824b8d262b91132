/*
 * Fills every card frame of the animation with the same card, set up from one model, and every
 * description label with one text; a null description clears the labels instead of leaving the old
 * text.
 */
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// カードの絵を使う演出。すべてのカード枠に同じカードを表示する
    /// </summary>
    public class CardImageAnimationController : SuccessCardAnimationController
    {
        [SerializeField] PrefabPresenter[] _cardImages;
        [SerializeField] Text[] _descriptions;

        public void SetAllCardsToSameImage(SuccessPlanningCard model, string description = null)
        {
            foreach (var cardImage in _cardImages)
            {
                cardImage.GetContent<SuccessCardImage>().Init(model);
            }
            foreach (var text in _descriptions)
            {
                text.text = description ?? string.Empty;
            }
        }
    }
}
