/*
 * Says which episode happens at one training month and turn.
 */
namespace Minerel.Model
{
	/// <summary>
	/// 育成中、指定の月とターンに起こるエピソード
	/// </summary>
	public class EpisodeEncounter
	{
		public int monthId;
		public int turn;
		public int episodeId;
	}
}
