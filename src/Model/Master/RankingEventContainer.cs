/*
 * Array container typed for RankingEvent master records that adds no members.
 */
using Minerel.Model;

namespace Minerel.Model.Master
{
	public class RankingEventContainer : ArrayContainer<RankingEvent>
	{

	}
}
