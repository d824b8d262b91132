/*
 * Describes the shape of the shared constants as nested classes, one per group, with the top-level
 * fields holding each group. Match.LiveResult supplies the result IDs that AtBat compares against
 * to tell singles, extra-base hits, home runs, strikeouts, sacrifice flies and other outs apart.
 * Every field stays null or zero until the data is filled in, so AtBat's result checks depend on
 * it being loaded first.
 */
using System.Collections.Generic;

namespace Minerel.Model.Constants
{
    /// <summary>
    /// The shared game constants the server sends from /constants.
    /// </summary>
    public class Constants
    {
        public class Character
        {
            public class Combine
            {
                public int clubBudgetPerLevel;
                public double sameElementExpBonus;
                public double sameProfileExpBonus;
                public double sameGroupExpBonus;
            }

            public class LevelMax
            {
                public int n;
                public int r;
                public int sr;
                public int ssr;
            }

            public int skillSlotBase;
            public Combine combine;
            public LevelMax levelMax;
        }

        public class Client
        {
            /// <summary>
            /// Seconds per recovered act.
            /// </summary>
            public int actRecoverTime;
        }

        public class Condition
        {
            public int initial;
            public int levelMin;
        }

        public class Error
        {
            public int errorCode;
            public string errorMessage;
        }

        public class Events
        {
            public class StoryPageButtonStatus
            {
                public int active;
                public int inactive;
            }

            public StoryPageButtonStatus storyPageButtonStatus;
        }

        public class IapRails
        {
            public class AgePricePair
            {
                public int ageCap;
                public int limitPrice;
            }

            public List<AgePricePair> agePricePairs;
        }

        public class Match
        {
            public class LiveResult
            {
                /// <summary>
                /// AtBat.IsSingle compares against hit only; doubles, triples and home runs are
                /// checked against their own IDs.
                /// </summary>
                public int hit;
                public int twoBaseHit;
                public int threeBaseHit;
                public int homerun;
                /// <summary>
                /// defencedOut counts as an out together with strikeout and tagUp; a result that
                /// matches none of these and is no hit is treated as a walk.
                /// </summary>
                public int defencedOut;
                public int strikeout;
                /// <summary>
                /// AtBat treats this result as a sacrifice fly, which is left out of at-bats in
                /// both BattingHistory and RecordCalculator.
                /// </summary>
                public int tagUp;
            }

            public class Stadiums
            {
                public int sunflower;
                public int koshien;
            }

            public class Weathers
            {
                public int sunny;
                public int rainy;
                public int stormy;
            }

            public LiveResult liveResult;
            public Stadiums stadiums;
            public Weathers weathers;
        }

        public class Success
        {
            public int tutorialStoryId;
            public int youthRankLimit;
        }

        public class User
        {
            public class CharacterCapacity
            {
                public int max;
                public int starRequired;
                public int increasedByUpgraded;
            }

            public CharacterCapacity characterCapacity;
            public int starForRecoverAct;
            public int starPieceExchaneRate;
        }

        public Character character;
        public Client client;
        public Condition condition;
        public List<Error> errors;
        public Events events;
        public IapRails iapRails;
        public Match match;
        public List<string> schoolSuffixes;
        public Success success;
        public User user;
    }
}
