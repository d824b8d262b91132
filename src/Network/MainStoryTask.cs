/*
 * Fetches the main story chapters via GET /main_stories and serves them through IStoryChapter, the
 * same interface EventStoryTask implements.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class MainStoryTask : ApiTask, IStoryChapter
    {
        public MainStoryTask() : base () {}
        public override string Path { get { return "/main_stories"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        /// <summary>
        /// results stays null until UpdateModel has run, so this should only be called after that.
        /// </summary>
        public List<Chapter> GetResult() { return results.chapters; }   

        private StoryChapter results;

        public override bool Parse() { return Parse<StoryChapter>(); }
        public override void UpdateModel() { results = GetDeserialized<StoryChapter>(); }
    }
}
