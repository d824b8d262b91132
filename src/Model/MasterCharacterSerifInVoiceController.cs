/*
 * Exposes the CharacterSerifInVoice master table through a single shared controller. Because the
 * constructor is private, GetInstance is the only way to reach it.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCharacterSerifInVoiceController : SOTableController<Master.CharacterSerifInVoice, CharacterSerifInVoiceContainer>
	{
		private MasterCharacterSerifInVoiceController(){}

		static MasterCharacterSerifInVoiceController instance = new MasterCharacterSerifInVoiceController();
		protected override string ResourcePath { get { return "Master/CharacterSerifInVoice"; } }
		public static MasterCharacterSerifInVoiceController GetInstance() { return instance; }

		
	}
}
