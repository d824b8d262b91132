/*
 * Fetches the player's standing in one ranking with a GET request, the ranking id being its only
 * path argument. Parse reads the body as a UserRanking, which UpdateModel passes to
 * Player.UserRanking.Set.
 */
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    /// <summary>
    /// The player's standing in a ranking; it replaces Player.UserRanking.
    /// </summary>
    public class UserRankingTask : ApiTask
    {
        public UserRankingTask(uint rankingId)
            : base()
        {
            this.pathArguments = new[] { rankingId.ToString() };
        }

        public override string Path
        {
            get { return "/rankings/{0}/user"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<UserRanking>();
        }

        public override void UpdateModel()
        {
            Player.UserRanking.Set(GetDeserialized<UserRanking>());
        }
    }
}
