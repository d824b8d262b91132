/*
 * Serves the EpisodeReward master table and adds a filter that collects every reward row belonging
 * to a given episode.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterEpisodeRewardController : SOTableController<Master.EpisodeReward, EpisodeRewardContainer>
	{
		private MasterEpisodeRewardController(){}

		static MasterEpisodeRewardController instance = new MasterEpisodeRewardController();
		protected override string ResourcePath { get { return "Master/EpisodeReward"; } }
		public static MasterEpisodeRewardController GetInstance() { return instance; }

		public List<EpisodeReward> FindAllByEpisodeId(int episodeId)
		{
			// Scans all rows on each call and returns a new list. An episode with no rewards gives
			// an empty list.
			return ObjectList.FindAll(a => a.episodeId == episodeId);
		}
	}
}
