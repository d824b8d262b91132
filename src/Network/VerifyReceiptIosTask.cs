/*
 * POSTs to /shop/itunes/products, the path the iTunes product list is fetched from with GET, and
 * applies the IapVerifyReceiptResponse. The user record is replaced, returned characters replace
 * or join local ones by id, and each item goes through ShopProductsPurchaseTask.AddItem.
 */
using Minerel.Iap;
using UnityEngine;

namespace Minerel.Network
{
    public class VerifyReceiptIosTask : ApiTask
    {
        public VerifyReceiptIosTask() : base() { }
        public override string Path { get { return "/shop/itunes/products"; } }
        public override RequestMethod Method { get { return RequestMethod.Post; } }

        public override bool Parse() { return Parse<IapVerifyReceiptResponse>(); }
        public override void UpdateModel()
        {
            var res = GetDeserialized<IapVerifyReceiptResponse>();
            Manager.Player.User.Set(new Model.PlayerUser { user = res.user });

            if (res.characters != null && res.characters.Count > 0)
            {
                foreach (var character in res.characters)
                {
                    // Any local character with the same id is removed before the returned one is
                    // appended, so it appears once, at the end of the list.
                    var targetCharacter = Manager.Player.Character.GetCharacterById(character.id);
                    if (targetCharacter != null)
                        Manager.Player.Character.Get.characters.Remove(targetCharacter);

                    Manager.Player.Character.Get.characters.Add(character);
                }
            }

            if (res.items != null && res.items.Count > 0)
            {
                foreach (var item in res.items)
                {
                    ShopProductsPurchaseTask.AddItem(item);
                }
            }
            // Logs the response through Unity's Debug.Log after all updates have been applied.
            Debug.Log(res);
        }
    }
}
