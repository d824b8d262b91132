/*
 * Fetches the player's supporters with a GET to /success/supporters and stores the deserialized
 * PlayerSupporterController.Data in Player.Supporter, the same nested Data pattern StoriesTask
 * uses.
 */
namespace Minerel.Network
{
    public class SupportersTask : ApiTask
    {
        public SupportersTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/success/supporters"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.PlayerSupporterController.Data>();
        }

        public override void UpdateModel()
        {
            var data = GetDeserialized<Minerel.Model.PlayerSupporterController.Data>();

            Minerel.Manager.Player.Supporter.Set(data);
        }
    }
}
