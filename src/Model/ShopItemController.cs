/*
 * Keeps one shared controller for ShopItemModel, reached only through GetInstance.
 */
namespace Minerel.Model
{
    public class ShopItemController : PlayerModelController<ShopItemModel>
    {
        private ShopItemController() { }

        private static ShopItemController _instance = new ShopItemController();

        public static ShopItemController GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// A model whose shopProducts is null counts as absent, while an empty list counts as
        /// present.
        /// </summary>
        public override bool IsNull()
        {
            ShopItemModel prs = Get;
            if (prs == null) return true;
            if (prs.shopProducts == null) return true;

            return false;
        }
    }
}
