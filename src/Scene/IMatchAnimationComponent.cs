/*
 * Each subview reports its ViewMode and whether it is initialized or finished, and exposes
 * Prepare, Resume, and mode enter and exit hooks.
 */
namespace Minerel.Scene
{
    /// <summary>
    /// MatchAnimationScene が順に切り替えるサブビューの共通インターフェース
    /// </summary>
    public interface IMatchAnimationComponent
    {
        bool IsInitialized { get; }
        bool IsFinished { get; }
        MatchAnimationScene.ViewMode ViewMode { get; }

        void Prepare();
        void Resume();
        void OnModeEnter();
        void OnModeExit();
    }
}
