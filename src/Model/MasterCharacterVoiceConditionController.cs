/*
 * Exposes the CharacterVoiceCondition master table as a single static instance. The instance is
 * created when the type is first used and is reachable only through GetInstance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCharacterVoiceConditionController : SOTableController<Master.CharacterVoiceCondition, CharacterVoiceConditionContainer>
	{
		private MasterCharacterVoiceConditionController(){}

		static MasterCharacterVoiceConditionController instance = new MasterCharacterVoiceConditionController();
		protected override string ResourcePath { get { return "Master/CharacterVoiceCondition"; } }
		public static MasterCharacterVoiceConditionController GetInstance() { return instance; }

		
	}
}
