/*
 * Gives the model one shared controller for the CommonEvaluationParameter master table. The
 * private constructor ensures that only the static instance returned by GetInstance exists.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCommonEvaluationParameterController : SOTableController<Master.CommonEvaluationParameter, CommonEvaluationParameterContainer>
	{
		private MasterCommonEvaluationParameterController(){}

		static MasterCommonEvaluationParameterController instance = new MasterCommonEvaluationParameterController();
		protected override string ResourcePath { get { return "Master/CommonEvaluationParameter"; } }
		public static MasterCommonEvaluationParameterController GetInstance() { return instance; }

		
	}
}
