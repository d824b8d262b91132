/*
 * Saves the team order with PATCH /order, sending the characters and captain id held in
 * Param.order. Callers fill these through SetRequestParam before the request. UpdateModel copies
 * the sent values into the player's team order instead of using the parsed PlayerTeam.
 */
using System.Collections.Generic;
using System.Linq;

namespace Minerel.Network
{
    public class OrderSaveTask : ApiTask
    {
        public class OrderSave
        {
            public Order order;
            public OrderSave() { order = new Order(); }
        }
        public class Order
        {
            public Model.TeamCharacter[] characters;
            public ulong captainId;
        }

        public OrderSaveTask() : base()
        {
            Param = new OrderSave();
        }
        public OrderSave Param { get; private set; }

        public override string Path { get { return "/order"; } }
        public override RequestMethod Method { get { return RequestMethod.Patch; } }

        public void SetRequestParam(List<Model.TeamCharacter> setparam, ulong captainId)
        {
            Param.order.characters = new Model.TeamCharacter[setparam.Count];
            // ToArray copies the list, so later changes to the caller's list do not change what is
            // sent.
            Param.order.characters = setparam.ToArray();
            Param.order.captainId = captainId;
        }

        protected override void PrepareRequest()
        {
            AddRequestBody("order", Param.order);
        }

        public override bool Parse()
        {
            return Parse<Model.PlayerTeam>();
        }

        public override void UpdateModel()
        {
            // This relies on SetRequestParam having been called; otherwise characters is null and
            // ToList throws.
            Manager.Player.Team.Get.order.characters = Param.order.characters.ToList();
            Manager.Player.Team.Get.order.captainId = Param.order.captainId;
        }
    }
}
