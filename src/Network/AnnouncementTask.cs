/*
 * Fetches announcements with an unauthenticated GET. After StartTask succeeds, the deserialized
 * AnnouncementContents is available through Announcement.
 */
using Minerel.Network;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Network
{
	public class AnnouncementTask : ApiTask
	{
		public AnnouncementTask():base()
		{
		}

		public override string Path
		{
			get
			{
				return "/announcements";
			}
		}

		protected override bool RequireAuthDefault
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Set by UpdateModel. It is null when the body could not be deserialized as
		/// AnnouncementContents.
		/// </summary>
		public	AnnouncementContents	Announcement
		{
			get;
			private set;
		}

		public override RequestMethod Method
		{
			get
			{
				return RequestMethod.Get;
			}
		}

		public override bool Parse ()
		{
			return Parse<AnnouncementContents> ();
		}

		public override void UpdateModel()
		{
			Announcement = GetDeserialized<AnnouncementContents> ();
		}
	}

}
