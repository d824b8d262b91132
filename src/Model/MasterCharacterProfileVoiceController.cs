/*
 * Exposes the CharacterProfileVoice master table through one shared controller instance. The base
 * SOTableController is given the resource path set here and holds the rows.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCharacterProfileVoiceController : SOTableController<Master.CharacterProfileVoice, CharacterProfileVoiceContainer>
	{
		private MasterCharacterProfileVoiceController(){}

		static MasterCharacterProfileVoiceController instance = new MasterCharacterProfileVoiceController();
		protected override string ResourcePath { get { return "Master/CharacterProfileVoice"; } }
		public static MasterCharacterProfileVoiceController GetInstance() { return instance; }

		
	}
}
