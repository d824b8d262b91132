/*
 * Singleton controller for the Master/MatchLiveEmotion table. The private constructor and the
 * static readonly instance mean GetInstance always returns the same object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterMatchLiveEmotionController : SOTableController<MatchLiveEmotion, MatchLiveEmotionContainer>
	{
		MasterMatchLiveEmotionController()
		{
		}
		
		private static readonly MasterMatchLiveEmotionController instance = new MasterMatchLiveEmotionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/MatchLiveEmotion";
			}
		}
		
		public static MasterMatchLiveEmotionController GetInstance()
		{
			return instance;
		}
	}
}
