/*
 * Sells characters by sending a PUT to /characters/sell with the ids in Param.Stuffs, then removes
 * those characters from the local player model. Callers fill Param.Stuffs before the request is
 * sent.
 */
using System.Collections.Generic;
using System.Linq;

namespace Minerel.Network
{
    public class CharactersSellTask : ApiTask
    {
        public CharactersSellTask()
            : base()
        {
            Param = new RequestParameter();
        }

        public override string Path { get { return "/characters/sell"; } }
        public override RequestMethod Method { get { return RequestMethod.Put; } }
        public RequestParameter Param { get; private set; }
        protected override void PrepareRequest()
        {
            // Duplicates are dropped before sending, so ids [5, 5, 7] go out as [5, 7].
            AddRequestBody("stuffs", Param.Stuffs.Distinct().ToArray());
        }

        public class RequestParameter
        {
            public List<ulong> Stuffs = new List<ulong>();
        }

        public override void UpdateModel()
        {
            // Walks the raw list, duplicates included. The null check skips any id that has no
            // matching local character.
            foreach (var characterId in Param.Stuffs)
            {
                var targetCharacter = Manager.Player.Character.GetCharacterById(characterId);
                if (targetCharacter != null)
                    Manager.Player.Character.Get.characters.Remove(targetCharacter);
            }
        }
    }
}
