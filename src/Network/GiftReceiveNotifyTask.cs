/*
 * Sends gift ids to /gifts/receive with PUT and stores the server's
 * PlayerGiftReceiveNotifyResponse in the player manager.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Network;

namespace Minerel.Network
{
	public class GiftReceiveNotifyTask : ApiTask
	{
		public class RequestParameter
		{
			public List<ulong> GiftIds = new List<ulong>();
		}

		public RequestParameter Param { get; private set; }

		public GiftReceiveNotifyTask()
		{
			Param = new RequestParameter();
		}

		public override string Path { get { return "/gifts/receive"; } }
		public override RequestMethod Method { get { return RequestMethod.Put; } }
		protected override void PrepareRequest()
		{
			// Duplicates are dropped under the key gift_ids, so [4, 4, 9] is sent as [4, 9].
			AddRequestBody("gift_ids", Param.GiftIds.Distinct().ToArray());
		}

		public override bool Parse()
		{
			return Parse<Model.PlayerGiftReceiveNotifyResponse>();
		}

		public override void UpdateModel()
		{
			Manager.Player.GiftReceiveNotifyResponse.Set(GetDeserialized<Model.PlayerGiftReceiveNotifyResponse>());
		}
	}
}
