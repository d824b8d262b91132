/*
 * Shows the next three cards with the deck's remaining and used counts. Empty slots show a card
 * back styled for special practice mode.
 */
using System.Collections.Generic;
using Minerel;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

public class SuccessNextCards : MonoBehaviour
{
    [SerializeField]
    private PrefabPresenter[] _nextcardsImages;

    [SerializeField]
    private Text _deckRemainNumber;

    [SerializeField]
    private Text _usedCount;

    public void UpdateNextCards()
    {
        // Pulls the preview cards and both counts from the card manager.
        UpdateNextCards(
            PersistentSingleton<SuccessCardManager>.I.ViewNextCard(),
            PersistentSingleton<SuccessCardManager>.I.DeckRemainCount,
            PersistentSingleton<SuccessCardManager>.I.UsedCardCount);
    }

    public void UpdateNextCards(List<SuccessPlanningCard> nextCards, int? remainNumber, int? usedCount)
    {
        // Always fills exactly three slots, so _nextcardsImages needs at least three entries.
        // Slots past the end of nextCards get a card back.
        for (int i = 0; i < 3; i++)
        {
            if (i < nextCards.Count)
            {
                _nextcardsImages[i].GetContent<Minerel.SuccessCardGame.UI.SuccessCardImage>().Init(nextCards[i], true);
            }
            else
            {
                _nextcardsImages[i].GetContent<Minerel.SuccessCardGame.UI.SuccessCardImage>().InitCardBack(PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode);
            }
        }
        // A null count renders as an empty string.
        _deckRemainNumber.text = remainNumber.ToString();
        _usedCount.text = usedCount.ToString();
    }
}
