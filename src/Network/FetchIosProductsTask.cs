/*
 * Requests the iTunes product list with GET /shop/itunes/products, parsed as IapProductList. The
 * empty UpdateModel leaves every model unchanged.
 */
using Minerel.Iap;

namespace Minerel.Network
{
    // Fetch Product List For IOS
    public class FetchIosProductsTask : ApiTask
    {
        public FetchIosProductsTask() : base() { }
        public override string Path { get { return "/shop/itunes/products"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return base.Parse<IapProductList>(); }
        public override void UpdateModel() { }
    }
}
