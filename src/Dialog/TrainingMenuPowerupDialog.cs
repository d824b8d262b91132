/*
 * Shows a character's training cards before and after a power-up, listing only the cards that
 * changed. Show takes a two-entry list, before then after. If the deck card id changed, it adds a
 * deck header and one comparison row. If the ordered shop card ids differ, it adds a shop header
 * and one row for each changed or newly added shop slot. Rows are instantiated under ScrollContent
 * in display order, and their backgrounds alternate through a flag that flips after each row. The
 * close button closes the dialog with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Character;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;

namespace Minerel.Dialog
{
    /// <summary>
	/// トレーニングメニュー強化画面
	/// </summary>
    public class TrainingMenuPowerupDialog : DialogBase<TrainingMenuPowerupDialog, List<Character>, bool>
    {
        [SerializeField]
        GameObject deckCardHeader;

        [SerializeField]
        GameObject shopCardHeader;

        [SerializeField]
        GameObject trainingMenu;

        [SerializeField] 
        GameObject ScrollContent;

        [SerializeField]
        UnityEngine.UI.Button closeButton;

        public override void Show(List<Character> argument)
        {
            // Index 0 is the state before the power-up and index 1 the state after; any further
            // entries are ignored. With fewer than two entries it only logs and returns, before
            // anything is built.
            if (argument.Count < 2)
            {
                Debug.LogWarning("カードを出すキャラクターの情報が足りません");
                return;
            }

            //閉じるボタンが出たらタップできるように設定
            closeButton.OnOneClick(() =>
                {
                    Close(true);
                });

            Character before = argument[0];
            Character after = argument[1];

            SuccessPlanningCard beforeDeckCard = before.GetSuccessDeckCard();
            SuccessPlanningCard afterDeckCard = after.GetSuccessDeckCard();

            // Deck cards are compared by id only, so equal ids produce no deck section at all.
            if (beforeDeckCard.id != afterDeckCard.id)
            {
                var deckHeaderObject = GameObjectUtil.Instantiate(deckCardHeader, ScrollContent.transform);
                deckHeaderObject.SetActive(true);

                var deckObject = GameObjectUtil.Instantiate(trainingMenu, ScrollContent.transform);
                deckObject.GetComponent<TrainingMenu>().ShowDifference(beforeDeckCard, afterDeckCard);
            }

            // The shop section appears only when the ordered shop card id lists differ; see
            // IsShopCardEqual.
            if (!IsShopCardEqual(before, after))
            {
                var deckHeaderObject = GameObjectUtil.Instantiate(shopCardHeader, ScrollContent.transform);
                deckHeaderObject.SetActive(true);

                List<SuccessPlanningCard> beforeCards = before.GetSuccessShopCards();
                List<SuccessPlanningCard> afterCards = after.GetSuccessShopCards();

                // setBg flips only after a row is actually created, so visible rows alternate
                // true, false, true even when unchanged slots are skipped. For example, if slot 0
                // changed, slot 1 is the same and slot 2 is new, the rows get true and false.
                var setBg = true;
                // The loop walks the after list only. A null after list yields no rows, and slots
                // that existed before but are gone after get no row.
                for (int i = 0; afterCards != null && i < afterCards.Count; i++)
                {
                    GameObject shopObject = null;
                    //強化前よりも後ろに新たに追加されていたら
                    if (beforeCards == null || beforeCards.Count <= i)
                    {
                        shopObject = GameObjectUtil.Instantiate(trainingMenu, ScrollContent.transform);
                        shopObject.GetComponent<TrainingMenu>().ShowDifference(null, afterCards[i]);
                        shopObject.GetComponent<TrainingMenu>().SetBgImage(setBg);
                    }
                    //ショップカードの追加や差し引きはなかったが、カードが変わっていたら
                    else if (beforeCards[i].id != afterCards[i].id)
                    {
                        shopObject = GameObjectUtil.Instantiate(trainingMenu, ScrollContent.transform);
                        shopObject.GetComponent<TrainingMenu>().ShowDifference(beforeCards[i], afterCards[i]);
                        shopObject.GetComponent<TrainingMenu>().SetBgImage(setBg);
                    }
                    if (shopObject != null)
                    {
                        setBg = !setBg;
                    }

                }
            }
        }

        /// <summary>
        /// Collects the ids of both shop lists in order, treating a null list as empty, and
        /// compares them with SequenceEqual. Order matters: [3,5] against [5,3] counts as
        /// different, and two null lists count as equal.
        /// </summary>
        private bool IsShopCardEqual(Character before, Character after)
        {
            List<int> selectedCardIds = new List<int>();
            if (before.GetSuccessShopCards() != null)
            {
                selectedCardIds.AddRange(before.GetSuccessShopCards().Select(a => a.id).ToList());
            }

            List<int> normalCardIds = new List<int>();
            if (after.GetSuccessShopCards() != null)
            {
                normalCardIds.AddRange(after.GetSuccessShopCards().Select(a => a.id).ToList());
            }

            return selectedCardIds.SequenceEqual(normalCardIds);
        }
    }
}
