/*
 * Posts to /success/stories/{0}/finish to end a story run, with the story id filling the
 * placeholder, and parses the reply as StoryFinishResponse. This class stores the parsed result in
 * no property and writes it to no Player model.
 */
using Minerel.Manager;

namespace Minerel.Network
{
    public class StoryFinishTask : ApiTask
    {
        public StoryFinishTask(int storyId)
            : base()
        {
            // The single id becomes the only path argument, so storyId 12 is sent as "12" in place
            // of {0}.
            this.pathArguments = new[] { storyId.ToString() };
        }

        public override string Path
        {
            get { return "/success/stories/{0}/finish"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Post; }
        }

        public override bool Parse()
        {
            return Parse<StoryFinishResponse>();
        }
    }

    /// <summary>
    /// Shape of the finish reply: success points split into power, speed and technique with
    /// matching bonds-evidence counts, plus a grade and a converted club budget.
    /// </summary>
    public class StoryFinishResponse
    {
        public SuccessPoints successPoints;
        public int successPointGrade;
        public int convertedClubBudget;

        public class SuccessPoints
        {
            public int pointPower;
            public int pointSpeed;
            public int pointTechnique;
            public int bondsEvidencePower;
            public int bondsEvidenceSpeed;
            public int bondsEvidenceTechnique;
        }
    }
}
