/*
 * Fetches one success story's sections with a GET to /success_stories/{0}/sections and stores the
 * SectionList in Result. The constructor passes its arguments to the base constructor, as the
 * other StoryListSuccess tasks do.
 */
namespace Minerel.Network.StoryListSuccess
{
    public class SectionsTask : ApiTask
    {
        public SectionsTask(params string[] args)
            : base(args)
        {
        }

        public override string Path
        {
            get { return "/success_stories/{0}/sections"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.StoryListSuccess.SectionList>();
        }

        public override void UpdateModel()
        {
            Result = GetDeserialized<Minerel.Model.StoryListSuccess.SectionList>();
        }

        /// <summary>
        /// Null until UpdateModel runs.
        /// </summary>
        public Minerel.Model.StoryListSuccess.SectionList Result { get; private set; }
    }
}
