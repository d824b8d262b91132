using Minerel.Model;

namespace Minerel.Scene
{
	/// <summary>
	/// One tab of CharacterDetailScene. The scene fills a tab with Set the first time it is shown
	/// (until IsReady), and tells it when it is entered and left.
	/// </summary>
	public interface ICharacterDetailComponent
	{
		bool IsReady { get; set; }

		void Set(Character charaModel);

		void OnModeEnter();

		void OnModeExit();
	}
}
