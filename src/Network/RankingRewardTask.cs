namespace Minerel.Network
{
    /// <summary>
    /// Claims the rewards of a finished ranking; the server sends them to the gift box.
    /// </summary>
    public class RankingRewardTask : ApiTask
    {
        public RankingRewardTask(uint rankingId)
            : base()
        {
            this.pathArguments = new[] { rankingId.ToString() };
        }

        public override string Path
        {
            get { return "/rankings/{0}/reward"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Post; }
        }

        public override void UpdateModel()
        {
        }
    }
}
