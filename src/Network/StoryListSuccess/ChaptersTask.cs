/*
 * Fetches the chapter list with a GET to /success_stories and keeps it on Result. The constructor
 * passes its arguments straight to the base constructor and does not assign pathArguments.
 */
namespace Minerel.Network.StoryListSuccess
{
    public class ChaptersTask : ApiTask
    {
        public ChaptersTask(params string[] args)
            : base(args)
        {
        }

        public override string Path
        {
            get { return "/success_stories"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.StoryListSuccess.ChapterList>();
        }

        public override void UpdateModel()
        {
            Result = GetDeserialized<Minerel.Model.StoryListSuccess.ChapterList>();
        }

        /// <summary>
        /// Null until UpdateModel runs.
        /// </summary>
        public Minerel.Model.StoryListSuccess.ChapterList Result { get; private set; }
    }
}
