/*
 * Fetches one success story's partner characters with a GET to
 * /success_stories/{0}/partner_characters and stores the PartnerCharacterList in Result. The
 * constructor hands its arguments to the base constructor and sets nothing else for {0}.
 */
namespace Minerel.Network.StoryListSuccess
{
    public class PartnerCharactersTask : ApiTask
    {
        public PartnerCharactersTask(params string[] args)
            : base(args)
        {
        }

        public override string Path
        {
            get { return "/success_stories/{0}/partner_characters"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<Minerel.Model.StoryListSuccess.PartnerCharacterList>();
        }

        public override void UpdateModel()
        {
            Result = GetDeserialized<Minerel.Model.StoryListSuccess.PartnerCharacterList>();
        }

        /// <summary>
        /// Null until UpdateModel runs.
        /// </summary>
        public Minerel.Model.StoryListSuccess.PartnerCharacterList Result { get; private set; }
    }
}
