/*
 * Fills the start animation's card and character slots in order, then fires a trigger named after
 * how many entries were supplied. Entries beyond the available slots are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardStartAnimationController : SuccessCardAnimationController
    {
        private const string ParameterName = "Cards";

        [SerializeField]
        private PrefabPresenter[] _cardImages;

        [SerializeField]
        private PrefabPresenter[] _orderCharacterListItems;

        /// <summary>
        /// Derives each character's deck card, so cards and characters line up one to one.
        /// </summary>
        public void Init(List<Character> characters)
        {
            Init(characters.Select(c => c.GetSuccessDeckCard()).ToList(), characters);
        }

        public void Init(List<SuccessPlanningCard> cardList, List<Character> characters)
        {
            var i = 0;
            // Stops at the shorter of the card list and the slot array.
            while (i < cardList.Count)
            {
                if (i >= _cardImages.Length)
                {
                    break;
                }

                SuccessPlanningCard card = cardList[i];

                // The tenth card, index 9, has its root category set to Supporter before being
                // drawn.
                if (i == 9)
                {
                    card.rootCategory = SuccessPlanningCard.CardRootCategory.Supporter;
                }

                _cardImages[i].GetContent<SuccessCardImage>(image => image.Init(card, true));

                ++i;
            }

            var j = 0;
            while (j < characters.Count)
            {
                if (j >= _orderCharacterListItems.Length)
                {
                    break;
                }

                Character character = characters[j];

                _orderCharacterListItems[j].GetContent<CharacterListItemRectangular>(item =>
                {
                    item.SetCharacter(character);
                    item.SetDetailJumpEnable(false);
                    item.SetConditionActive(false);
                });

                ++j;
            }

            // The trigger uses the list counts, not the number of slots filled. Example: 9
            // characters and 10 cards fire "9Cards".
            SetTrigger(Mathf.Min(characters.Count, cardList.Count) + ParameterName);
        }
    }
}
