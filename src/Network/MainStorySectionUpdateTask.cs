/*
 * Sends a PATCH to /main_stories/sections/{0} for one section id and stores the returned
 * Section.Rewards on accepted. No player state is changed here.
 */
using UnityEngine;
using Minerel.Model;

namespace Minerel.Network
{
    public class MainStorySectionUpdateTask : ApiTask
    {
        public MainStorySectionUpdateTask(params string[] args) : base (args) { }
        public override string Path { get { return "/main_stories/sections/{0}"; } }
        public override RequestMethod Method { get { return RequestMethod.Patch; } }

        public Section.Rewards accepted { get; private set; }
        
        public override bool Parse() { return Parse<Section.Rewards>(); }
        public override void UpdateModel() { accepted = GetDeserialized<Section.Rewards>(); }
    }
}
