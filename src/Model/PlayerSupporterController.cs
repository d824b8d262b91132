using Minerel.Model;

namespace Minerel.Model
{
    public class PlayerSupporterController : PlayerModelController<PlayerSupporterController.Data>
    {
        PlayerSupporterController () { }

        private static readonly PlayerSupporterController _instance = new PlayerSupporterController();
        public static PlayerSupporterController I
        {
            get { return _instance; }
        }

        public Supporter[] Supporters
        {
            // When IsNull reports no data, a fresh empty array is returned, so callers need not
            // check for null.
            get { return this.IsNull() ? new Supporter[] {} : this.Get.supporters; }
        }

        public class Data : PlayerModel
        {
            public Supporter[] supporters;
        }
    }
}
