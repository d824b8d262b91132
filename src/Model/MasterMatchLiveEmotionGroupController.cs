/*
 * Singleton controller for the Master/MatchLiveEmotionGroup table. With a private constructor and
 * a static readonly instance, every GetInstance call returns that one object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterMatchLiveEmotionGroupController : SOTableController<MatchLiveEmotionGroup, MatchLiveEmotionGroupContainer>
	{
		MasterMatchLiveEmotionGroupController()
		{
		}
		
		private static readonly MasterMatchLiveEmotionGroupController instance = new MasterMatchLiveEmotionGroupController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/MatchLiveEmotionGroup";
			}
		}
		
		public static MasterMatchLiveEmotionGroupController GetInstance()
		{
			return instance;
		}
	}
}
