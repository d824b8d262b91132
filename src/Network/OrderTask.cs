/*
 * Fetches the player's team with a GET to /order, with CacheEnabledDefault turned on, and stores
 * it in Player.Team. Parse and GetDeserialized both name PlayerTeam as the response type.
 */
namespace Minerel.Network
{
    public class OrderTask : ApiTask
    {
        public OrderTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/order"; }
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
            return Parse<Minerel.Model.PlayerTeam>();
        }

        public override void UpdateModel()
        {
            var data = GetDeserialized<Minerel.Model.PlayerTeam>();

            Minerel.Manager.Player.Team.Set(data);
        }
    }
}
