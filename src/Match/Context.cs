/*
 * Static slots shared by match code for the current game data, cameras, UI parts, scoreboard,
 * pickup animation and fonts. Any code can set or read them. Clear nulls all six at once; after
 * that, BackgroundSelector.Awake finds no game data and skips setting its image.
 */
namespace Minerel.Match {
	public class Context {
		static Data.Game gameData;
		public static Data.Game GameData {
			get { return gameData; }
			set { gameData = value; }
		}

		static Cameras cameras;
		public static Cameras Cameras {
			get { return cameras; }
			set { cameras = value; }
		}

		static UIParts uiParts;
		public static UIParts UIParts {
			get { return uiParts; }
			set { uiParts = value; }
		}

		static ScoreBoardController scoreBoardController;
		public static ScoreBoardController ScoreBoardController {
			get { return scoreBoardController; }
			set { scoreBoardController = value; }
		}

		static PickupAnimation pickupAnimation;
		public static PickupAnimation PickupAnimation {
			get { return pickupAnimation; }
			set { pickupAnimation = value; }
		}

		static BitmapFonts fonts;
		public static BitmapFonts Fonts {
			get { return fonts; }
			set { fonts = value; }
		}

		public static void Clear () {
			GameData = null;
			Cameras = null;
			UIParts = null;
			ScoreBoardController = null;
			PickupAnimation = null;
			Fonts = null;
		}

	}
}
