/*
 * Fetches the pickup list for one gacha through GET /gachas/{0}/pickup and exposes it as
 * GachaPickup. GachaPickup uses a response type declared inside this class rather than a shared
 * model.
 */
using System.Collections.Generic;

namespace Minerel.Network
{
    public class GachasPickupTask : ApiTask
    {
        public GachasPickupTask(params string[] args) : base(args) { }
        public override string Path { get { return "/gachas/{0}/pickup"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return Parse<ApiResponse>(); }
        public ApiResponse GachaPickup { get; private set; }

        public override void UpdateModel() { GachaPickup = GetDeserialized<ApiResponse>(); }


        /// <summary>
        /// Each Pickup pairs a characterId with an isNew flag. The characters list is a settable
        /// property rather than a field.
        /// </summary>
        public class ApiResponse
        {
            public ApiResponse() { }
            public List<Pickup> characters { get; set; }
            public class Pickup
            {
                public int characterId;
                public bool isNew;
            }
        }
    }
}
