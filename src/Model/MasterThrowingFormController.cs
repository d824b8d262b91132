/*
 * Singleton controller for the Master/ThrowingForm table. Callers reach it through GetInstance,
 * because the constructor is private.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterThrowingFormController : SOTableController<ThrowingForm, ThrowingFormContainer>
	{
		MasterThrowingFormController()
		{
		}
		
		private static readonly MasterThrowingFormController instance = new MasterThrowingFormController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/ThrowingForm";
			}
		}
		
		public static MasterThrowingFormController GetInstance()
		{
			return instance;
		}
	}
}
