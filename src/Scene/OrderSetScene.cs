/*
 * Lists ten saved team orders, each stored as JSON under its own preference key, and lets the
 * player rename one. On scene start, and again when the rename view closes, every key is read,
 * deserialized and sent to the list as either an empty slot or a filled entry. Before a filled
 * entry is shown, its captain is re-picked if the saved captain is not among the characters the
 * player owns. The rename view and the list are toggled together, and the back key leaves the
 * rename view before leaving the scene.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Scene
{
    [SceneManifest("OrderSet", LoadingScreenType = LoadingScreen.ScreenType.Transparent)]

    public class OrderSetScene : SceneBase<OrderSetScene>
    {
        [SerializeField]
        private OrderSet orderSet;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private GameObject orderSetObject;

        [SerializeField]
        private GameObject orderSetNameChange;

        [SerializeField]
        private AnimMovement firstMove;

        [SerializeField]
        private CommonHeader commonHeader;

        /// <summary>
        /// The shape of the JSON stored for each order; a fresh instance stands for an empty slot,
        /// with no characters and an empty title.
        /// </summary>
        public class OrderSetTemplate
        {
            public ulong captainId;
            public List<TeamCharacter> characters = new List<TeamCharacter>();
            public string orderSetTitle = string.Empty;
        }

        /// <summary>
        /// Preference keys, one per slot, in the order they are listed; each key is passed along
        /// with its list item.
        /// </summary>
        private static readonly string[] orderKeyArray = {
            "order1",
            "order2",
            "order3",
            "order4",
            "order5",
            "order6",
            "order7",
            "order8",
            "order9",
            "order10"
        };

        public override void SceneStart()
        {
            orderKeyArray.ForEach(key => {
                var pref = PrefUtil.GetString(key);
                // When deserialization yields null, a blank template takes its place, and its
                // empty character list sends it down the empty-slot branch.
                var orderSetJson = JsonReader.Deserialize<OrderSetScene.OrderSetTemplate>(pref) ?? new OrderSetScene.OrderSetTemplate();
                // A slot counts as empty when its list is missing or holds only bench members; for
                // example, three characters all on the bench show as an empty slot.
                if (orderSetJson.characters == null 
                    ||orderSetJson.characters.Count(a => !a.IsBenchMember) == 0)
                {
                    orderSet.SetEmptyListItem(orderSetJson, key);
                    return;
                }

                // Keeps only characters whose id the player still owns; this filtered list is used
                // for the captain check alone, and the entry still receives the full stored list.
                var searchCharacter = orderSetJson.characters.Where(c => Manager.Player.Character.Characters.Select(pc => pc.id).Contains(c.id)).ToList();
                if (searchCharacter.Count != 0)
                {
                    // If the stored captain is not among the owned characters, an owned pitcher
                    // becomes captain; without one, the owned character with the lowest batting
                    // order and a non-zero id is chosen. For example, owned ids 7 (pitcher) and 3
                    // (batting first) give captain 7. With no owned characters at all, the stored
                    // captain stays.
                    if (!searchCharacter.Select(a => a.id).Contains(orderSetJson.captainId))
                    {
                        orderSetJson.captainId =
                            (searchCharacter.Any(a => a.Position == Position.Index.Pitcher && a.id != 0) ?
                                searchCharacter.First(a => a.Position == Position.Index.Pitcher) :
                                searchCharacter.OrderBy(a => a.battingOrder).First(a => !(a.id == 0))).id;
                    }
                }

                orderSet.SetListItem(orderSetJson, key);
            });
            // Runs one frame later, after the list has been filled: it scrolls to the top (1 is
            // the top for verticalNormalizedPosition) and slides the panel in from one canvas
            // width to the right.
            Observable.NextFrame()
                .Subscribe(_ => {
                    scrollRect.verticalNormalizedPosition = 1f;
                    firstMove.moveFrom = new Vector3(Canvas.pixelRect.width, 0, 0);
                    firstMove.Play();
                });
        }

        public override void SceneBackKeyDelegate()
        {
            // The back key first closes the rename view, which also redraws the list; only from
            // the list view does it fall through to the base scene behaviour.
            if (orderSetNameChange.activeSelf)
            {
                ChangeRenameView(false);
            }
            else
            {
                base.SceneBackKeyDelegate();
            }
        }

        public void RedrawOrderSetList()
        {
            // Clears the list, then rebuilds every slot from preferences with the same steps as
            // SceneStart, picking up anything saved since.
            orderSet.ResetListItem();
            orderKeyArray.ForEach(key => {
                var pref = PrefUtil.GetString(key);
                var orderSetJson = JsonReader.Deserialize<OrderSetScene.OrderSetTemplate>(pref) ?? new OrderSetScene.OrderSetTemplate();
                if (orderSetJson.characters == null
                    || orderSetJson.characters.Count(a => !a.IsBenchMember) == 0)
                {
                    orderSet.SetEmptyListItem(orderSetJson, key);
                    return;
                }

                var searchCharacter = orderSetJson.characters.Where(c => Manager.Player.Character.Characters.Select(pc => pc.id).Contains(c.id)).ToList();
                if (searchCharacter.Count != 0)
                {
                    if (!searchCharacter.Select(a => a.id).Contains(orderSetJson.captainId))
                    {
                        orderSetJson.captainId =
                            (searchCharacter.Any(a => a.Position == Position.Index.Pitcher && a.id != 0) ?
                                searchCharacter.First(a => a.Position == Position.Index.Pitcher) :
                                searchCharacter.OrderBy(a => a.battingOrder).First(a => !(a.id == 0))).id;
                    }
                }

                orderSet.SetListItem(orderSetJson, key);
            });
        }
        
        /// <summary>
        /// Switches between the list and the rename view; name and key are used only when entering
        /// rename, and leaving it rebuilds the list and restores the list title.
        /// </summary>
        public void ChangeRenameView(bool isRename, string name = "", string key = "")
        {
            orderSetObject.SetActive(!isRename);
            orderSetNameChange.SetActive(isRename);
            if (isRename)
            {
                orderSetNameChange.GetComponent<OrderNameChange>().Set(name, key);
                commonHeader.SetTitle("OrderSetNameChangeTitle");
            }
            else
            {
                RedrawOrderSetList();
                commonHeader.SetTitle("OrderSetTitle");
            }
        }
    }
}
