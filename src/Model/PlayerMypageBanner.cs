/*
 * Lists home-screen banners. Each resolves its images through GameDefine.BannerUrl with a size
 * suffix: imagePath "x" gives x_m.png for the banner and x_l.png for the middle image.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerMypageBanner : PlayerModel
	{
		public System.Collections.Generic.List<MypageBanner> mypageBanners { get; set; }
	}

	public class MypageBanner
	{
		public string title;
		public string description;
		public string imagePath;
		public string link;
		public int priority;

		public string GetBannerUrl()
		{
			return GameDefine.BannerUrl(string.Format("{0}_m.png", imagePath));
		}

		public string GetMiddleImgUrl()
		{
			return GameDefine.BannerUrl(string.Format("{0}_l.png", imagePath));
		}
	}
}
