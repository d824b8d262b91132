/*
 * Starts a success story with a POST to /success/stories/{0}/start and keeps the reply as
 * ResponseData. StoryStartResponse carries the starting state: the prologue episode, normal and
 * special deck cards, shop cards, partner character and episode encounters, and matches.
 */
using Minerel.Model;

namespace Minerel.Network
{
    public class StoryStartTask : ApiTask
    {
        public StoryStartTask(int storyId)
            : base()
        {
            // The story id is stored as text, the only path argument for {0}, in the same way
            // StoryFinishTask builds its path for the finish call.
            this.pathArguments = new[] { storyId.ToString() };
        }

        public override string Path
        {
            get { return "/success/stories/{0}/start"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Post; }
        }

        public override bool Parse()
        {
            return Parse<StoryStartResponse>();
        }

        public override void UpdateModel()
        {
            ResponseData = GetDeserialized<StoryStartResponse>();
        }

        /// <summary>
        /// Null until UpdateModel runs, so read it only after the task has completed.
        /// </summary>
        public StoryStartResponse ResponseData { get; private set; }
    }

    public class StoryStartResponse
    {
        public int storyId;
        public int prologueEpisodeId;
        /// <summary>
        /// Normal cards carry only an id and a category, and the same type is reused for shopCards.
        /// </summary>
        public NormalCard[] normalDeckCards;
        public SpecialDeckCard[] specialDeckCards;
        public NormalCard[] shopCards;
        public PartnerCharacterEncounter[] partnerCharacterEncounters;
        public EpisodeEncounter[] episodeEncounters;
        public SuccessMatch[] matches;

        /// <summary>
        /// Special cards hold display data such as title, rarity and imageId, plus arrays of
        /// effects and conditions, each a string name paired with an int value.
        /// </summary>
        public class SpecialDeckCard
        {
            public int id;
            public string title;
            public int cardGroup;
            public int rarity;
            public int imageId;
            public Effect[] effects;
            public Condition[] conditions;

            public class Effect
            {
                public bool positive;
                public string effect;
                public int value;
            }

            public class Condition
            {
                public string condition;
                public int value;
            }
        }

        public class NormalCard
        {
            public int id;
            public int category;
        }
    }
}
