/*
 * Fetches the sections of one main story via GET /main_stories/{0}/sections, with the id taken
 * from the constructor args. The parsed StorySection is exposed on results.
 */
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class MainStorySectionTask : ApiTask
    {
        public MainStorySectionTask(params string[] args): base (args) { }
        public override string Path { get { return "/main_stories/{0}/sections"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public StorySection results { get; private set; }
        
        public override bool Parse() { return Parse<StorySection>(); }
        public override void UpdateModel() { results = GetDeserialized<StorySection>(); }
    }
}
