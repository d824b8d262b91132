/*
 * Loads the user record with a GET to /user, with CacheEnabledDefault turned on, and stores it in
 * Player.User. It then tags outside services from the stored user: Crashlytics gets the id and
 * full name, AuthUtil gets the id, and GrowthPush gets UserId and YouthRank tags.
 */
using Minerel.Manager;

namespace Minerel.Network
{
    public class UserTask : ApiTask
    {
        public UserTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/user"; }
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
            return Parse<Minerel.Model.PlayerUser>();
        }

        public override void UpdateModel()
        {
            // Set must come first, because the lines below read id, name and rank back through
            // Player.User.Get and not from the parsed data.
            Player.User.Set(GetDeserialized<Minerel.Model.PlayerUser>());

            // Crashlytics identification
            var id = Player.User.Get.user.id.ToString();
            Fabric.Crashlytics.Crashlytics.SetUserIdentifier(id);
            Fabric.Crashlytics.Crashlytics.SetUserName(Player.User.Get.user.fullName);
            AuthUtil.SetUserId(id);

            GrowthPush.GetInstance().SetTag("UserId", id);
            GrowthPush.GetInstance().SetTag("YouthRank", Player.User.Get.user.youthRank.ToString());
        }
    }
}
