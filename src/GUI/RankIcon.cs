/*
 * Loads a rank sprite from Character/Rank by number, or the hyphen sprite for rank -1. Rank 3
 * loads Character/Rank/3.
 */
using UnityEngine;
using Minerel.Manager;
using Minerel.Util;

namespace Minerel.GUI {
	public class RankIcon {
		public static Sprite GetSprite(int rank) {
			if (rank == -1) {
				return ResourceManager.I.LoadObject<Sprite>("Character/Rank/hyphen");
			} else {
				return ResourceManager.I.LoadObject<Sprite>(string.Format ("Character/Rank/{0}", rank));
			}
		}
	}
}
