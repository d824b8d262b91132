/*
 * Serializable holder that exposes the inspector-assigned gold and silver point-count fonts as
 * read-only properties.
 */
using UnityEngine;

namespace Minerel.Match {

	[System.Serializable]
	public class BitmapFonts {
		[SerializeField]
		Font pointCountGold;
		public Font PointCountGold {
			get { return pointCountGold; }
		}

		[SerializeField]
		Font pointCountSilver;
		public Font PointCountSilver {
			get { return pointCountSilver; }
		}
	}
}
