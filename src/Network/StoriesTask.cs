/*
 * Fetches the success story list with a GET to /success/stories, with CacheEnabledDefault turned
 * on. The nested PlayerSuccessStoryController.Data type is both the parse target and what
 * Player.SuccessStory.SetStories receives.
 */
namespace Minerel.Network
{
    public class StoriesTask : ApiTask
    {
        public StoriesTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/success/stories"; }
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
            return Parse<Minerel.Model.PlayerSuccessStoryController.Data>();
        }

        public override void UpdateModel()
        {
            var data = GetDeserialized<Minerel.Model.PlayerSuccessStoryController.Data>();

            Minerel.Manager.Player.SuccessStory.SetStories(data);
        }
    }
}
