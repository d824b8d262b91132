/*
 * Fetches the sections of one event story via GET /event_stories/{0}/sections, with the id taken
 * from the constructor args. The parsed StorySection is exposed on results.
 */
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class EventStorySectionTask : ApiTask
    {
        public EventStorySectionTask(params string[] args): base (args) { }
        public override string Path { get { return "/event_stories/{0}/sections"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public StorySection results { get; private set; }
        
        public override bool Parse() { return Parse<StorySection>(); }
        public override void UpdateModel() { results = GetDeserialized<StorySection>(); }
    }
}
