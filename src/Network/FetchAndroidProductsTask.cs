/*
 * Requests the Google Play product list with GET /shop/googleplay/products and parses it as
 * IapProductList. UpdateModel is empty, so no model is updated here.
 */
using System.IO;
using Minerel.Iap;

namespace Minerel.Network
{
    // Get Product List For Android 
    public class FetchAndroidProductsTask : ApiTask
    {
        public FetchAndroidProductsTask() : base() { }
        public override string Path { get { return "/shop/googleplay/products"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return base.Parse<IapProductList>(); }
        public override void UpdateModel() { }
    }
}
