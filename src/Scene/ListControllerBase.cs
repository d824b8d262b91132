/*
 * Generic grid list that builds one prefab instance per data element. The prefab must carry a
 * component of type Item. Set clears the grid, passes each element to the item's SetData, and
 * sends taps to the OnClickItem handler.
 */
using System;
using System.Collections.Generic;
using Minerel.GUI;
using UnityEngine;

namespace Minerel.Scene
{
    public class ListControllerBase<Item> : MonoBehaviour where Item : ListItemBase
    {
        [SerializeField]
        private GameObject listItemPrefab;
        [SerializeField]
        private GridViewController gridViewController;

        private Action<Item> onClickItem;

        public Action<Item> OnClickItem
        {
            // Write-only. The click lambdas read the field when tapped, so a handler assigned
            // after Set still receives clicks.
            set { onClickItem = value; }
        }

        public List<GameObject> AllItems
        {
            get { return gridViewController.GetAllNode(); }
        }

        public void DeleteAllNode()
        {
            gridViewController.DeleteAllNode();
        }

        public void Set<T>(List<T> container)
        {
            DeleteAllNode();

            foreach (var data in container)
            {
                var obj = GameObjectUtil.Instantiate(listItemPrefab);
                var listItem = obj.GetComponent<Item>();
                // Each element is boxed to object, so the Item override must cast it to the type
                // it expects.
                listItem.SetData(data);
                gridViewController.AddNode(obj);
                listItem.Button.OnOneClick(() =>
                {
                    // Taps are ignored while no handler is set.
                    if (onClickItem != null)
                    {
                        onClickItem(listItem);
                    }
                });
            }
        }
    }
}
