/*
 * Loads title data with a GET to /title and stores the TitleModel in Player.TitleBanner. It is the
 * only task here that overrides RequireAuthDefault, and it sets it to false.
 */
using Minerel.Manager;

namespace Minerel.Network
{
    public class TitleTask : ApiTask
    {
        public TitleTask()
            : base()
        { }

        public override string Path
        {
            get { return "/title"; }
        }

        protected override bool RequireAuthDefault
        {
            get { return false; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.TitleModel>();
        }

        public override void UpdateModel()
        {
            Player.TitleBanner.Set(GetDeserialized<Minerel.Model.TitleModel>());
        }
    }
}
