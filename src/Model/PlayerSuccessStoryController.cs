/*
 * Singleton holder for the player's success stories that works out which stories became playable
 * each time new data is set. Stories and ShowableStories read the stored data and fall back to an
 * empty sequence. SetStories replaces the data and fills NewStoryIds, which MarkNewStories clears
 * back to null.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Model
{
    public class PlayerSuccessStoryController : PlayerModelController<PlayerSuccessStoryController.Data>
    {
        PlayerSuccessStoryController() { }

        private static PlayerSuccessStoryController _instance = new PlayerSuccessStoryController();

        public int[] NewStoryIds { get; private set; }

        public void MarkNewStories ()
        {
            NewStoryIds = null;
        }

        public IEnumerable<SuccessStory> Stories
        {
            get {
                return _data == null || _data.stories == null
                    ? Enumerable.Empty<SuccessStory>() : _data.stories;
            }
        }

        public IEnumerable<SuccessStory> ShowableStories
        {
            get {
                return Stories.Where(story => story.Showable);
            }
        }

        public static PlayerSuccessStoryController GetInstance()
        {
            return _instance;
        }

        public SuccessStory GetStory (int storyId)
        {
            return Stories.FirstOrDefault(story => story.storyId == storyId);
        }

        public void SetStories (PlayerSuccessStoryController.Data newData)
        {
            if ( this.IsNull() )
            {
                Set(newData);
                return;
            }

            // Snapshot the playable stories before Set replaces the data, because the old set can
            // no longer be read after it.
            SuccessStory[] oldStories = Stories.Where(s => s.Playable).ToArray();
            Set(newData);

            if ( this.IsNull() )
            {
                return;
            }

            // Ids playable now but not before: old playable {1,2} and new playable {2,3} give
            // NewStoryIds {3}.
            NewStoryIds = Stories.Where(s => s.Playable).Select(s => s.storyId).Except(oldStories.Select(s => s.storyId)).ToArray();
        }

        public class Data : PlayerModel
        {
            public SuccessStory[] stories;
        }
    }
}
