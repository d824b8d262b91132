/*
 * Fetches the event story chapters via GET /event_stories and serves them through IStoryChapter.
 * Callers can therefore handle this task the same way as MainStoryTask.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class EventStoryTask : ApiTask, IStoryChapter
    {
        public EventStoryTask() : base () {}
        public override string Path { get { return "/event_stories"; } }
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
