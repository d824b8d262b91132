/*
 * Singleton store for the chapter-finish result. It holds the rewards and the resulting character
 * until Set replaces them or Clear drops them.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerSuccessChapterFinishController : PlayerModelController<PlayerSuccessChapterFinish>
	{
		private PlayerSuccessChapterFinishController() { }
		private static PlayerSuccessChapterFinishController _instance = new PlayerSuccessChapterFinishController();
		public static PlayerSuccessChapterFinishController GetInstance() { return _instance; }
	}
}
