/*
 * Holds shared names, resource paths and enums for the Charageki scene, plus helpers that search
 * its object hierarchy and read script arguments. The two name tables are indexed by eBASEID, so
 * GetCanvasName and GetBaseObjectName turn a layer id into an object name. GameObjectFind and
 * FindByRoot search below CharagekiManager.I.rootObject, or below a given Transform, and return
 * null when the root or the name is missing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minerel.Charageki
{
public class CommonDef
{
		public const string charagekiSceneName              = "CharagekiMain";
		public const string charagekiSystemPrefab           = "Prefabs/Charageki/System/CharagekiSystem";
		public const string charagekiSceneScriptName        = "CharagekiMainScene";
		public const string rootObjectName                  = "CharagekiRootObject";
		public const string mainCameraName                  = "MainCamera";
		public const string effectedCameraName              = "EffectedCamera";
		public const string uiCameraName                    = "UICamera";
		public const string eventSystemName                 = "EventSystem";
		public const string dotweenName                     = "[DOTween]";
		public const string layerName                       = "Charageki";
		public const string imageEffectBlue                 = "Blue";
		public const string imageEffectGrayScale            = "GrayScale";
		public const string imageEffectGreen                = "Green";
		public const string imageEffectInvert               = "Invert";
		public const string imageEffectRed                  = "Red";
		public const string imageEffectSepia                = "Sepia";
		public const string imageEffectBlurBloom            = "BlurBloom";
		public const string imageEffectSepiaBlurBloom       = "SepiaBlurBloom";
		public const string chromaPackSuffix                = "_CP";
		public const string EffectedLayerName		        = "AnimationBack";
		public const string UILayerName				        = "UI";
		public const string SplitAlphaSuffixRgb             = "_SA_rgb";
		public const string SplitAlphaSuffixMask            = "_SA_mask";
		public const string SplitAlphaSuffixMaterial        = "_SA_mask_material";
		public const string MessageWindowAsset              = "MessageWindowAsset";
		public const string MessageWindowBase               = "MessageWindowBase";
		public const string ImageBackgroundTransparency     = "ImageBackgroundTransparency";

		public const string ResourcePathPrefixProper  = "Episode/";
		public const string ResourcePathPrefixForCard = "Card/";

		/// <summary>
		/// Each value before MAX is an index into mainCanvasName and baseObjectName; MAX has no
		/// entry, and the name getters return an empty string for it.
		/// </summary>
		public enum eBASEID
		{
			BG,
			EFFECTED,
			FIRST,
			HALF,
			FRAME,
			SECOND,
			MAX
		}

		public enum eSOUNDTYPE
		{
			ALL,
			BGM,
			SE,
			VOICE,
		}

		/// <summary>
		/// Entries must stay in eBASEID order: eBASEID.HALF is 3 and selects "Canvas2DHalf".
		/// </summary>
		private static string[] mainCanvasName = new string[6] { 
												"CanvasBG", 
												"Canvas2DEffected", 
												"Canvas2D",
												"Canvas2DHalf",
												"Canvas2DFrame",
												"Canvas2DSecond"};

		private static string[] baseObjectName = new string[6] { 
												"CharagekiBaseObjectBG", 
												"CharagekiBaseObjectEffected", 
												"CharagekiBaseObject",
												"CharagekiBaseObjectHalf",
												"CharagekiBaseObjectFrame",
												"CharagekiBaseObjectSecond"};

		public const string spritePath      = "Prefabs/Charageki/System/CharagekiSprite";
		public const string rawImagePath    = "Prefabs/Charageki/System/CharagekiRawImage";
		public const string maskPath        = "Prefabs/Charageki/System/CharagekiMask";
		public const string textPath        = "Prefabs/Charageki/System/CharagekiText";
		public const string textFlexPath    = "Prefabs/Charageki/System/FlexTextWindowWithTails";
		public const string spriteEmptyPath = "Prefabs/Charageki/System/CharagekiSprite";

		public const string commonBasePath = "Prefabs/Charageki/System/";
		public const string scriptBasePath = "SCRIPT_BASE_PATH";

		public const string MessageWindowPath = "Prefabs/Charageki/System/CharagekiMessageWindow";

		public enum BackgroundTimeSlot
		{
			Unknown = 0,
			Daylight = 1,
			Sunset = 2,
			Night = 3
		}

		public enum RimLightEffect
		{
			Unknown = 0,
			DaylightA = 1,
			DaylightB = 2,
			SunsetA = 3,
			SunsetB = 4,
			NightA = 5,
			NightB = 6,
			SunsetC = 7,
			SunsetD = 8,
			NightC = 9,
			NightD = 10,
			AlteredByOmni = 11
		}

		/// <summary>
		/// Depth-first, parent before children: it checks this transform's name, then recurses into
		/// each child in index order and stops at the first hit, so among duplicate names the
		/// earliest in that walk wins. Inactive children are visited too, because childCount and
		/// GetChild ignore active state. A null transform returns null, which ends that branch.
		/// </summary>
		static Transform _FindRecursive( string pName, Transform pTrans )
		{
				if(pTrans == null) {
						return null;
				}

				if( pTrans.name == pName )  return pTrans;
				Transform returnTrans = null;
				for(int i = 0; i < pTrans.childCount; i++ )
				{
					returnTrans = _FindRecursive( pName, pTrans.GetChild(i) );
					if( returnTrans != null )  break;
				}
				return returnTrans;
		}

		public static string GetBaseObjectName(eBASEID eId)
		{
			// (int)MAX is 6, one past the six-element table, so it is caught here before indexing.
			if( eId == eBASEID.MAX ) return string.Empty;

			return baseObjectName[(int)eId];
		}


		public static string GetCanvasName(eBASEID eId)
		{
			if( eId == eBASEID.MAX ) return string.Empty;

			return mainCanvasName[(int)eId];
		}

		/// <summary>
		/// Both a missing root and a missing name log an error and yield null, so callers must
		/// null-check the result.
		/// </summary>
		public static GameObject GameObjectFind( string pObjectName ) 
		{
			GameObject returnObj = null;

			if( CharagekiManager.I.rootObject == null )
			{
				CoreDebug.LogError("[GameObjectFind] CharagekiManager::rootObject is NULL!", "red");
				return null;
			}

			Transform tr = _FindRecursive(pObjectName, CharagekiManager.I.rootObject.transform);
			if(tr != null) {
					returnObj = tr.gameObject;
			}
			else {
				CoreDebug.LogError("[GameObjectFind] Not found : " + pObjectName, "red");
			}

			return returnObj;
		}

		public static GameObject GameObjectFind( string pObjectName, Transform root ) 
		{
			GameObject returnObj = null;

			if( root == null )
			{
				CoreDebug.LogError("[GameObjectFind] rootObject is NULL!", "red");
				return null;
			}

			Transform tr = _FindRecursive(pObjectName, root);
			if(tr != null) {
				returnObj = tr.gameObject;
			}
			else {
				CoreDebug.LogError("[GameObjectFind] Not found : " + pObjectName, "red");
			}

			return returnObj;
		}

		public static void CheckAudioListener(GameObject pObjToCheck)
		{
			// Only the first AudioListener that GetComponentInChildren finds is disabled, and by
			// default that call skips inactive objects; nothing happens when none is found.
			AudioListener listner = pObjToCheck.GetComponentInChildren<AudioListener>();

			if( listner != null )
			{
				listner.enabled = false;
			}
		}
		
		
		public static bool IsCommandTween(string commandNameToCheck)
		{
			// The match is exact and case-sensitive against these eleven names, so "Move" returns
			// false.
			string[] tweenCommands = new string[]{"color", "jump", "move", "rotate", "scale", "punchPosition", "punchRotation",
				"punchScale", "shakePosition", "shakeRotation", "shakeScale"};
			
			int tweenCmdIndex;
			for(tweenCmdIndex = 0; tweenCmdIndex < tweenCommands.Length; ++tweenCmdIndex)
			{
				if(commandNameToCheck == tweenCommands[tweenCmdIndex])
					return(true);
			}
			
			return(false);
		}

		/// <summary>
		/// args 에서 해당하는 변수이름을 찾아서 문자열로 반환해준다.
		/// </summary>
		/// <param name="args">Arguments.</param>
		/// <param name="argName">Argument Name.</param>
		/// <param name="argValue">Argument Value.</param>
        public static bool CheckArgumentsByName(List<string> args, string argName, out string argValue, bool doFormatPath = true)
		{
			argValue = string.Empty;
			for( int i=0; i<args.Count; ++i )
			{
                // Each argument is split on every '=' and only the first two pieces are used:
                // "pos=10" gives value "10", while "path=a=b" gives "a". Arguments without '=' are
                // skipped, and the first matching name wins.
                var pair = args[i].Split('=');
                if (pair.Length > 1 && pair[0] == argName)
				{
					argValue = pair[1];

					// When doFormatPath is true, the value returned is the output of
					// TextFormater.FormatPath; pass false to get the raw text.
					if (doFormatPath) {
						argValue = TextFormater.FormatPath(pair[1]);
					}
					return true;
				}
			}
			// No match leaves argValue as an empty string.
			return false;
		}

		/// <summary>
		/// GameObject 를 찾아주는 부분.
		/// </summary>
		public static GameObject FindByRoot(string name) 
		{
			if( CharagekiManager.I.rootObject == null )
			{
				return null;
			}

			// Collects every Transform, including inactive ones and the root itself, and returns
			// the first with this name; unlike GameObjectFind, it logs nothing on a miss.
			Transform[] objects = CharagekiManager.I.rootObject.GetComponentsInChildren<Transform>(true);
			foreach( Transform trans in objects )
			{
				if( trans.name == name )
				{
					return trans.gameObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Resource 경로의 명명규칙이 정상적인지 검증한다. false 면 개발자에게 정상적인 명명규칙을 쓰도록 요청할 것!
		///  현재의 명명 규칙)
		/// - path 는 Asset/Resources/ 하부에 있어야 함.
		/// - path 는 Episode/ 로 시작해야 함.
		/// - path 는 Card/ 로 시작해서는 안됨.
		/// </summary>
		public static bool ValidateResourcePath(string path)
		{
			// Prefix-only and case-sensitive: "Episode/ch1/bg" passes, while "Card/x" and
			// "Common/x" fail.
			if (path.StartsWith(ResourcePathPrefixProper) == false || path.StartsWith(ResourcePathPrefixForCard) == true) {
				return false;
			}
			return true;
		}
}
}
