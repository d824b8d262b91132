/*
 * Posts to /success/matches/{0}/playball to play a match and exposes the Model.Match reply as
 * SuccessMatchResults. The parameterless constructor leaves pathArguments unset, so only the
 * matchId constructor supplies a value for {0}.
 */
using Minerel.Model;

namespace Minerel.Network
{
    public class SuccessMatchPlayballTask : ApiTask
    {
        public SuccessMatchPlayballTask()
            : base()
        { }

        public SuccessMatchPlayballTask(int matchId)
            : base()
        {
            this.pathArguments = new[] { matchId.ToString() };
        }

        public override string Path
        {
            get { return "/success/matches/{0}/playball"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Post; }
        }

        public override bool Parse()
        {
            return Parse<Model.Match>();
        }

        public override void UpdateModel()
        {
            SuccessMatchResults = GetDeserialized<Model.Match>();
        }

        /// <summary>
        /// Null until UpdateModel runs.
        /// </summary>
        public Model.Match SuccessMatchResults { get; private set; }
    }
}
