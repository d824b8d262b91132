/*
 * Posts to the apologies endpoint with authentication. When the response holds apology data, it is
 * stored in TempDataManager and marked as received.
 */
using Minerel.Network;
using Minerel.Model;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Network
{
	public class ApologiesTask : ApiTask
	{
		public ApologiesTask():base()
		{
		}

		public override string Path
		{
			get
			{
				return "/apologies";
			}
		}

		public override RequestMethod Method
		{
			get
			{
				return RequestMethod.Post;
			}
		}

		public override bool Parse ()
		{
			return Parse<Apologies> ();
		}

		public override void UpdateModel()
		{
			Apologies cApologies = GetDeserialized <Apologies> ();

			//お詫び情報ならDataMangerに保存する
			if (cApologies.Has())
			{
				TempDataManager.ApologyData.Apologies = cApologies;
				TempDataManager.ApologyData.IsReceived = true;
			}

		}
	}

}
