/*
 * Exposes the Episode master table through one shared controller instance, which the base class
 * fills from the resource path set here.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterEpisodeController : SOTableController<Master.Episode, EpisodeContainer>
	{
		private MasterEpisodeController(){}

		static MasterEpisodeController instance = new MasterEpisodeController();
		protected override string ResourcePath { get { return "Master/Episode"; } }
		public static MasterEpisodeController GetInstance() { return instance; }
	}
}
