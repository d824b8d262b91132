/*
 * GETs the shared game constants without authentication and replaces SharedConstants.I with the
 * deserialized Constants.
 */
using Minerel.Network;
using Minerel.Model;
using UnityEngine;
using Minerel.Model.Constants;
using Minerel.Manager;

namespace Minerel.Network
{
	public class ConstantsTask : ApiTask
	{
		public ConstantsTask():base()
		{
		}

		public override string Path
		{
			get
			{
				return "/constants";
			}
		}

		public override RequestMethod Method
		{
			get
			{
				return RequestMethod.Get;
			}
		}

		protected override bool RequireAuthDefault
		{
			get
			{
				return false;
			}
		}

		public override bool Parse ()
		{
			return Parse<Constants> ();
		}

		public override void UpdateModel()
		{
			// The instance is swapped wholesale. When Parse fails, UpdateModel is skipped and the
			// previous constants stay in place.
			SharedConstants.I = GetDeserialized <Constants> ();
			UnityEngine.Debug.Log ("SharedConstants更新");
		}
	}

}
