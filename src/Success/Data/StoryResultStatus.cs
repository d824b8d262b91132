/*
 * Lists the possible outcomes of a training run: unfinished, cleared or game over.
 */
namespace Minerel.Success.Data
{
	/// <summary>育成の結果</summary>
	public enum StoryResultStatus
	{
		Unfinished,
		Clear,
		Gameover,
	}
}
