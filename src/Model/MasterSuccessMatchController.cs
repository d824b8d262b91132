/*
 * Singleton controller for the Master/SuccessMatch table. It finds a match row by section id.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessMatchController : SOTableController<Master.SuccessMatch, SuccessMatchContainer>
	{
		MasterSuccessMatchController()
		{
		}
		
		private static readonly MasterSuccessMatchController instance = new MasterSuccessMatchController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessMatch";
			}
		}
		
		public static MasterSuccessMatchController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// Returns only the first row with this sectionId, or the default value when none matches.
		/// </summary>
		public Master.SuccessMatch GetBySectionId(int sectionId)
		{
			return ObjectList.Find(a => a.sectionId == sectionId);
		}
	}
}
