/*
 * Buys a shop product with a PUT to /shop/products/{0} and merges the reply into the shared Player
 * models. The user record is replaced, granted characters are appended, and each granted item
 * replaces any owned item with the same id and type.
 */
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    public class ShopProductsPurchaseTask : ApiTask
    {
        public ShopProductsPurchaseTask(params string[] args)
            : base()
        {
            // The params are stored as the path arguments for the {0} placeholder in Path.
            this.pathArguments = args;
        }

        public override string Path
        {
            get { return "/shop/products/{0}"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Put; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.ShopProductsResponse>();
        }

        public override void UpdateModel()
        {
            var data = GetDeserialized<Minerel.Model.ShopProductsResponse>();
            var userModel = Player.User;

            // Only the reply's user is wrapped into a fresh PlayerUser, so Set receives a model
            // that holds nothing else.
            userModel.Set(new PlayerUser { user = data.user });

            if (data.characters != null && data.characters.Count > 0)
            {
                // Characters are appended without any duplicate check, unlike items, which go
                // through AddItem.
                Player.Character.Get.characters.AddRange(data.characters);
            }

            if (data.items != null && data.items.Count > 0)
            {
                foreach (var item in data.items)
                {
                    AddItem(item);
                }
            }
        }

        /// <summary>
        /// Upserts into the shared item list by matching on both itemId and itemType, so owned item
        /// 5 of one type stays when item 5 of another type arrives. Find returns the first match
        /// only, so at most one old entry is removed before the new one is added.
        /// </summary>
        public static void AddItem(Item purchasedItem)
        {
            var existingItem = Player.Item.Get.items.Find((item) =>
            {
                return item.itemId == purchasedItem.itemId && item.itemType == purchasedItem.itemType;
            });

            if (existingItem != null)
            {
                Player.Item.Get.items.Remove(existingItem);
            }

            Player.Item.Get.items.Add(purchasedItem);
        }
    }
}
