namespace Minerel.Scene
{
	/// <summary>
	/// One view of LoginBonusScene (normal or special). The scene moves on once the current view
	/// reports IsFinished.
	/// </summary>
	public interface ILoginBonusComponent
	{
		bool IsFinished { get; }

		void OnModeExit();
	}
}
