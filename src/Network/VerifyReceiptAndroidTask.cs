/*
 * POSTs to /shop/googleplay/products, the path the product list is fetched from with GET, and
 * applies the IapVerifyReceiptResponse to the player. The user record is replaced outright.
 * Returned characters and items are merged in, and items go through
 * ShopProductsPurchaseTask.AddItem.
 */
using Minerel.Iap;

namespace Minerel.Network
{
    public class VerifyReceiptAndroidTask : ApiTask
    {
        public VerifyReceiptAndroidTask() : base() { }
        public override string Path { get { return "/shop/googleplay/products"; } }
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
                    // Remove followed by Add replaces a character that is already held: it ends up
                    // once, at the end of the list. A new id is simply appended.
                    var targetCharacter = Manager.Player.Character.GetCharacterById(character.id);
                    if (targetCharacter != null)
                        Manager.Player.Character.Get.characters.Remove(targetCharacter);

                    Manager.Player.Character.Get.characters.Add(character);
                }
            }

            // A null or empty item list leaves every item unchanged.
            if (res.items != null && res.items.Count > 0)
            {
                foreach (var item in res.items)
                {
                    ShopProductsPurchaseTask.AddItem(item);
                }
            }
        }
    }
}
