/*
 * Holds the single shared instance of the master success story table controller, reached through
 * GetInstance and naming "Master/SuccessStory" as its resource path.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessStoryController : SOTableController<Master.SuccessStory, SuccessStoryContainer>
	{
		MasterSuccessStoryController()
		{
		}
		
		private static readonly MasterSuccessStoryController instance = new MasterSuccessStoryController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessStory";
			}
		}
		
		public static MasterSuccessStoryController GetInstance()
		{
			return instance;
		}
	}
}
