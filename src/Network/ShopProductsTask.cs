/*
 * Loads the shop catalogue with a GET to /shop/products, with CacheEnabledDefault turned on, and
 * replaces Player.ShopItem with the ShopItemModel that Parse and GetDeserialized both use as the
 * response type.
 */
namespace Minerel.Network
{
    public class ShopProductsTask : ApiTask
    {
        public ShopProductsTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/shop/products"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        protected override bool CacheEnabledDefault
        {
            get { return true; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.ShopItemModel>();
        }

        public override void UpdateModel()
        {
            Minerel.Manager.Player.ShopItem.Set(GetDeserialized<Minerel.Model.ShopItemModel>());
        }
    }
}
