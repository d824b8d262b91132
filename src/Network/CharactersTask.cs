/*
 * Fetches the player's full character list via GET /characters, with caching on by default, and
 * replaces the stored character model with the parsed PlayerCharacter.
 */
using Minerel.Network;

namespace Minerel.Network
{
    public class CharactersTask : ApiTask
    {
        public CharactersTask()
            : base()
        {
        }
        public override string Path { get { return "/characters"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }
        protected override bool CacheEnabledDefault { get { return true; } }
        public override bool Parse()
        {
            return Parse<Model.PlayerCharacter>();
        }
        public override void UpdateModel()
        {
            Manager.Player.Character.Set(GetDeserialized<Model.PlayerCharacter>());
        }
    }
}
