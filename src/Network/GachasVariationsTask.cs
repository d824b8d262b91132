/*
 * Posts the id of a chosen gacha variation to /gachas/{0}/variations and merges the response into
 * the player model. Returned characters are appended to the character list, and the user record is
 * replaced. Amounts are overwritten only for items the player already holds.
 */
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    public class GachasVariationsTask : ApiTask
    {
        public GachasVariationsTask(params string[] args)
            : base(args)
        {
            Param = new RequestParameter();
        }

        public override string Path { get { return "/gachas/{0}/variations"; } }
        public override RequestMethod Method { get { return RequestMethod.Post; } }

        protected override void PrepareRequest()
        {
            // Param.gachaVariation has to be set before the request, because its id is read here.
            AddRequestBody("id", Param.gachaVariation.id);
        }

        public RequestParameter Param { get; private set; }
        public class RequestParameter
        {
            public GachaVariation gachaVariation;
        }

        public class ApiResponse
        {
            public User user;
            public List<Item> items;
            public List<Model.Character> characters;
        }

        public List<Model.Character> Characters { get; private set; }

        public override bool Parse() { return Parse<ApiResponse>(); }
        public override void UpdateModel()
        {
            var ret = GetDeserialized<ApiResponse>();
            Characters = ret.characters;
            // Appended without an id check, unlike the receipt tasks, which remove a matching
            // character before adding.
            Player.Character.Get.characters.AddRange(Characters);
            Player.User.Get.user = ret.user;
            foreach (var item in ret.items)
            {
                var ownedItem = Player.Item.Get.GetByItemId(item.itemType, item.itemId);
                // Items not already held locally are skipped. For held ones the amount is
                // replaced, not added: a local amount of 3 and a returned amount of 5 leaves 5.
                if (ownedItem != null)
                {
                    ownedItem.amount = item.amount;
                }
            }
        }
    }
}
