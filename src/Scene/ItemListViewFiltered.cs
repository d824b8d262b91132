/*
 * Shows the player's items in a grid split into four tabs. ItemsRequest fetches the item list from
 * the server with caching turned off, sorts it by itemId, and then opens the requested tab. The
 * tab buttons wired in Start also call SwitchTab. SwitchTab highlights the tab, empties the grid,
 * adds the items that pass the tab's filter and have a positive amount, and for the All and Others
 * tabs it also adds the soul stones the user holds. SwitchTab relies on Start having built Tabs
 * and on ItemsRequest having filled itemList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class ItemListViewFiltered : MonoBehaviour
    {
        [SerializeField]
        OmniButton allButton;
        [SerializeField]
        Button all;
        [SerializeField]
        OmniButton ticketButton;
        [SerializeField]
        Button ticket;
        [SerializeField]
        OmniButton awakeningButton;
        [SerializeField]
        Button awakening;
        [SerializeField]
        OmniButton othersButton;
        [SerializeField]
        Button others;
        [SerializeField]
        GameObject listItemPrefab;
        [SerializeField]
        GridViewController gridViewController;
        [SerializeField]
        Text notReceivableText;
        /// <summary>
        /// Stays null until an ItemsRequest succeeds.
        /// </summary>
        List<Item> itemList;

        Dictionary<TabMode, OmniButton> Tabs;

        public enum TabMode
        {
            All = 0,
            GachaTicket = 1,
            Awakening,
            Others,
        }

        /// <summary>
        /// Others is defined as everything that is not a gacha ticket or awakening material, so
        /// each item matches exactly one of the three narrower tabs as well as All.
        /// </summary>
        static readonly Dictionary<TabMode, Func<Item, bool>> itemTypes = new Dictionary<TabMode, Func<Item, bool>>
        {
            {TabMode.All,           (item) => true},
            {TabMode.GachaTicket,   (item) => item.itemType == ItemType.GachaTicket},
            {TabMode.Awakening,     (item) => item.itemType == ItemType.AwakeningMaterial},
            {TabMode.Others,        (item) => item.itemType != ItemType.GachaTicket && item.itemType != ItemType.AwakeningMaterial},
        };

        void Start()
        {
            // SwitchTabView indexes this dictionary, so SwitchTab cannot run before Start.
            Tabs = new Dictionary<TabMode, OmniButton>()
            {
                {TabMode.All, allButton},
                {TabMode.GachaTicket, ticketButton},
                {TabMode.Awakening, awakeningButton},
                {TabMode.Others, othersButton}
            };

            all.OnOneClick(() => SwitchTab(TabMode.All));
            ticket.OnOneClick(() => SwitchTab(TabMode.GachaTicket));
            awakening.OnOneClick(() => SwitchTab(TabMode.Awakening));
            others.OnOneClick(() => SwitchTab(TabMode.Others));
        }

        void SwitchTab(TabMode tab)
        {
            SwitchTabView(tab);

            gridViewController.DeleteAllNode();
            UpdateList(FilterList(tab));

            // Soul stones are point resources rather than Items, so they are added separately and
            // only on these two tabs.
            if (tab == TabMode.All || tab == TabMode.Others)
            {
                AddPointResource();
            }

            // Checked after all nodes are added, so held soul stones count and keep the
            // empty-state text hidden.
            notReceivableText.enabled = !(gridViewController.GetAllNode().Any());
        }

        List<Item> FilterList(TabMode tab)
        {
            // An enum value with no entry in itemTypes throws KeyNotFoundException here.
            return itemList.Where(itemTypes[tab]).ToList();
        }

        void AddPointResource()
        {
            var user = Manager.Player.User.Get.user;
            var pointResources = new List<MasterPointResource>()
            {
                new SoulStoneSmall(),
                new SoulStoneMedium(),
                new SoulStoneLarge()
            };

            foreach(var pointResource in pointResources)
            {
                int amount = PointResource.CurrentAmount(pointResource.type, user);
                // Soul stone sizes the user holds none of get no grid entry.
                if(amount < 1)
                {
                    continue;
                }

                var go = GameObjectUtil.Instantiate(listItemPrefab, null, null);
                var item = go.GetComponent<ItemListItem>();
                item.Set(pointResource, amount);

                gridViewController.AddNode(go);
            }
        }

        void UpdateList(List<Item> items)
        {
            foreach (var item in items)
            {
                // Entries with zero or negative amount are skipped.
                if(item.amount <= 0)
                {
                    continue;
                }

                var go = GameObjectUtil.Instantiate(listItemPrefab, null, null);
                var itemListItem = go.GetComponent<ItemListItem>();
                itemListItem.Set(item);

                gridViewController.AddNode(go);
            }
        }

        void SwitchTabView(TabMode activeTab)
        {
            // Every tab is switched off first, so exactly one tab stays highlighted.
            foreach (var tab in Tabs)
            {
                tab.Value.SwitchToggle(false);
            }

            Tabs[activeTab].SwitchToggle(true);
        }

        public void ItemsRequest(TabMode tab)
        {
            var httpRequest = new ItemsTask();
            var taskListInfo = new NetworkManager.TaskListInfo(httpRequest);
            taskListInfo.OnSuccess += () =>
            {
                // Sorting by itemId ascending keeps the grid order the same on every fetch.
                itemList = Manager.Player.Item.Get.items.OrderBy(a => a.itemId).ToList();
                SwitchTab(tab);
            };

            // Turns caching off so that each call fetches fresh counts from the server.
            httpRequest.CacheEnabled = false;
            NetworkManager.I.Connect(taskListInfo);
        }
    }
}
