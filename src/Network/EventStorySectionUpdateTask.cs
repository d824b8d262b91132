/*
 * Sends a PATCH to /event_stories/sections/{0} for one section id and stores the returned
 * Section.Rewards on accepted. No player state is changed here.
 */
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class EventStorySectionUpdateTask : ApiTask
    {
        public EventStorySectionUpdateTask(params string[] args) : base (args) { }
        public override string Path { get { return "/event_stories/sections/{0}"; } }
        public override RequestMethod Method { get { return RequestMethod.Patch; } }

        public Section.Rewards accepted { get; private set; }
        
        public override bool Parse() { return Parse<Section.Rewards>(); }
        public override void UpdateModel() { accepted = GetDeserialized<Section.Rewards>(); }
    }
}
