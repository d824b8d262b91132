/*
 * Reads the current success progress with a GET to /success/progress and replaces
 * Player.SuccessProgress with the result. CacheEnabledDefault is set to false explicitly, unlike
 * the story, shop and user read tasks, which turn it on.
 */
namespace Minerel.Network
{
    public class SuccessProgressTask : ApiTask
    {
        public SuccessProgressTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/success/progress"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        protected override bool CacheEnabledDefault
        {
            get { return false; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.PlayerSuccessProgress>();
        }

        public override void UpdateModel()
        {
            Minerel.Manager.Player.SuccessProgress.Set(GetDeserialized<Minerel.Model.PlayerSuccessProgress>());
        }
    }
}
