/*
 * Lists the stages a training session moves through, ending in Finished.
 */
namespace Minerel.Success.Data
{
	/// <summary>育成セッションの進行段階</summary>
	public enum StorySessionStep
	{
		CardGame,
		SkillSelection,
		Finished,
	}
}
