/*
 * Handles the script commands text, textConfig, textSet, textClear and textOff, which create,
 * style, fill, empty and destroy UI Text objects found by name. Each command registered in
 * Register runs in two steps on this one instance: a parse method resets every field through
 * ResetParam and fills some of them from key=value arguments, then the matching Execute method
 * reads those fields and applies them to the object. Because the fields are shared, each parse
 * must run right before its own execute call. textSet also queues a rich-text copy of the text to
 * the manager's log.
 */
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using Minerel.Manager;
using Minerel;

namespace Minerel.Charageki
{
	public class CommandText : MonoBehaviour
	{

		string objectName = string.Empty;
		/// <summary>
		/// fontFull is the font path with the manager's resource base path in front; font is the
		/// same path without it, and is used as the external-data key and to detect the built-in
		/// Arial.
		/// </summary>
		string fontFull = "Arial";
		string font = "Arial";
		string style = "Normal";
		int size = 40;
		float lineSpacing = 1.0f;
		float outLine = 0f;
		float x = 0f;
		float y = 0f;
		float w = 0f;
		float h = 0f;
		float sx = 1f;
		float sy = 1f;
		float rz = 0f;
		/// <summary>
		/// Colors are kept as hex strings and passed unchanged to CommandCommon.SetColorAfterAll.
		/// </summary>
		string color = "ffffffff";
		string outlineColor = "000000ff";
		string text = string.Empty;

		/// <summary>
		/// Only textSet fills typeWriter, soundPath and csvPath.
		/// </summary>
		bool typeWriter = false;
		string soundPath = string.Empty;
		string csvPath = string.Empty;


		/// <summary>
		/// Registers with the singleton VM; Register can also be called directly with another
		/// ScriptVM.
		/// </summary>
		void Start()
		{
			Register( ScriptVM.GetInstance() );
		}
		public void Register( ScriptVM vm )
		{
			// Each lambda parses into the shared fields and then executes on them, so the two
			// calls must stay together in this order.
			vm.AddCommand( "text", (string[] args, Program prog) => {
				this.ParseArgument( args );
				this.Execute( prog );
			}
			);
			vm.AddCommand( "textConfig", (string[] args, Program prog) => {
				this.ParseArgumentConfig( args );
				this.ExecuteConfig( prog );
			}
			);
			vm.AddCommand( "textSet", (string[] args, Program prog) => {
				this.ParseArgumentSet( args );
				this.ExecuteSet( prog );
			}
			);
			vm.AddCommand( "textClear", (string[] args, Program prog) => {
				this.ParseArgumentClear( args );
				this.ExecuteClear( prog );
			}
			);
			vm.AddCommand( "textOff", (string[] args, Program prog) => {
				this.ParseArgumentOff( args );
				this.ExecuteOff( prog );
			}
			);
		}

		/// <summary>
		/// Runs before every parse, so no setting carries over between commands. outlineColor is
		/// not reset and keeps its last value. sx and sy are reset to 1, so a textConfig without
		/// them sets the default scale.
		/// </summary>
		void ResetParam()
		{
			objectName = string.Empty;
			fontFull = "Arial";
			font = "Arial";
			style = "Normal";
			size = 40;
			lineSpacing = 1.0f;
			outLine = 0f;
			x = 0f;
			y = 0f;
			w = 0f;
			h = 0f;
			sx = 1f;
			sy = 1f;
			rz = 0f;
			color = "ffffffff";
			text = string.Empty;
            typeWriter = false;
			soundPath = string.Empty;
			csvPath = string.Empty;
		}

		void ParseArgument( string[] args )
		{
			this.ResetParam();
			for ( int i = 0; i < args.Length; ++i ) {
				// An argument must contain exactly one '='. For example, "size=40" gives two parts
				// and is used, while "a=b=c" gives three parts and is skipped without an error.
				string[] splitArg = args[i].Split( '=' );
				if ( splitArg.Length != 2 )
					continue;

				switch ( splitArg[0] ) {
					case "name":
					// The name is stored as given and does not go through FormatPath, unlike
					// "target" in the other commands.
					objectName = splitArg[1];
					break;
				}
			}
		}

		void ParseArgumentConfig( string[] args )
		{
			// textConfig is not a partial update. A key that is left out takes its default, not
			// the object's current value. For example, "target=t size=50" also moves the object to
			// (0,0), sets sizeDelta to (0,0) and sets the color to white.
			this.ResetParam();
			for ( int i = 0; i < args.Length; ++i ) {
				string[] splitArg = args[i].Split( '=' );
				if ( splitArg.Length != 2 )
					continue;

				switch ( splitArg[0] ) {
					case "target":
					objectName = TextFormater.FormatPath( splitArg[1] );
					break;
					case "font":
						fontFull = CharagekiManager.GetResourceBasePath() + TextFormater.FormatPath( splitArg[1] );
						font = TextFormater.FormatPath( splitArg[1] );
						break;
					
					case "style":
						style = TextFormater.FormatPath( splitArg[1] );
					break;

					case "size":
					// int.Parse throws on a value that is not an integer, such as "40.5".
					size = int.Parse( splitArg[1] );
					break;

					case "lineSpacing":
					// The invariant culture means "1.5" parses the same on every system locale,
					// while "1,5" throws.
					lineSpacing = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "outline": case "outLine":
						outLine = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
						break;
					case "outlineColor": case "outLineColor":
						{
							outlineColor = splitArg[1];
							break;
						}

					case "x":
					x = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "y":
					y = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "w":
					w = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "h":
					h = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "sx":
					sx = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "sy":
					sy = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "rz":
					rz = float.Parse( splitArg[1], CultureInfo.InvariantCulture );
					break;

					case "color":
					color = splitArg[1];
					break;
				}
			}
		}

		void ParseArgumentSet( string[] args )
		{
			// args must have at least one element. The last element is left out of the key loop
			// and is passed to ExtractFromQuotation as the source for the quoted text.
			string lastArg = args[ args.Length - 1 ];
			this.ResetParam();


			string textTmp = string.Empty;
			bool hasText = false;
			for ( int i = 0; i < args.Length - 1; ++i ) {
				string[] splitArg = args[i].Split( '=' );
				if ( splitArg.Length != 2 )
					continue;

				string textSplitted = string.Empty;
				switch ( splitArg[0] ) {
					
					case "target":
					{
						objectName = TextFormater.FormatPath( splitArg[1] );
						break;
					}
					case "text":
					{
						textSplitted = splitArg[1];
						break;
					}
					case "typeWriter":
					{
						// bool.Parse accepts "true" or "false" in any letter case and throws on
						// anything else.
						typeWriter = bool.Parse( splitArg[1] );
						break;
					}
					case "voice":
					{
						soundPath = TextFormater.FormatPath( splitArg[1] );
						break;
					}
					case "csv":
					{
						csvPath = TextFormater.FormatPath( splitArg[1] );
						break;
					}

				}
				// If "text=" appears more than once, the last one wins, because text and textTmp
				// are overwritten each time.
				if ( textSplitted != string.Empty ) {
					textTmp = TextFormater.ExtractFromQuotation( lastArg, textSplitted, "text" );
					text = TextFormater.FormatText( textTmp );
					hasText = true;
				}
			}

			// A csv key sets text after the loop, so the cell value replaces any "text=" value. If
			// the cell is not found, hasText is still true but text keeps what the loop set.
			if ( csvPath != string.Empty ) {
				hasText = true;
				csvCell resCell = csvFunc.GetCellFromCode( csvPath );
				if ( resCell != null ) {
					textTmp = csvPath;
					text = resCell.value;
				}
			}


			if ( hasText == true ) {
				if ( CharagekiManager.I != null ) {
					Backlog log = new Backlog();
					log.text = textTmp;
					log.textFormated = text;
					log.voicePath = soundPath;
					log.csvPath = csvPath;
				}
			}
		}

		void ParseArgumentClear( string[] args )
		{
			// textClear and textOff read only the target key, so they share one parser.
			ParseArgumentOff( args );
		}

		void ParseArgumentOff( string[] args )
		{
			this.ResetParam();
			for ( int i = 0; i < args.Length; ++i ) {
				string[] splitArg = args[i].Split( '=' );
				if ( splitArg.Length != 2 )
					continue;

				switch ( splitArg[0] ) {
					case "target":
						{
							objectName = TextFormater.FormatPath( splitArg[1] );
							break;
						}
				}
			}
		}

		void Execute( Program prog )
		{
			// The manager is locked while the object is created and unlocked afterwards.
			if ( CharagekiManager.I != null ) {
				CharagekiManager.I.SetLockState( true );
			}

			GameObject baseGo = CommonDef.GameObjectFind( CommonDef.GetBaseObjectName( CommonDef.eBASEID.FIRST ) );
			if ( baseGo != null ) {
				GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>( "Prefabs/Charageki/System/CharagekiText" );
				if ( prefab != null ) {
					// The object starts at the origin; its position, size and font come from a
					// later textConfig.
					GameObject go = Instantiate( prefab, new Vector3( 0f, 0f, 0f ), Quaternion.Euler( 0f, 0f, 0f ) ) as GameObject;
					if ( go != null ) {
						go.transform.SetParent( baseGo.transform );
						// This name is what later commands must give as "target" so that
						// GameObjectFind can locate the object.
						go.name = objectName;
						go.layer = LayerMask.NameToLayer( "Charageki" );
						UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
						if ( uiText != null ) {
							uiText.text = string.Empty;
						}
						go.SetActive( true );
					}
				}
			}

			if ( CharagekiManager.I != null ) {
				CharagekiManager.I.SetLockState( false );
			}
		}
		void ExecuteConfig( Program prog )
		{
			GameObject go = CommonDef.GameObjectFind( objectName );
			if ( go != null ) {
				go.transform.rotation = Quaternion.Euler( 0f, 0f, rz );
				go.transform.localScale = new Vector3( sx, sy, 1f );
				go.transform.localPosition = new Vector3( x, y, 0f );

				RectTransform rectTrans = go.GetComponent<RectTransform>();
				if ( rectTrans != null ) {
					rectTrans.sizeDelta = new Vector2( w, h );
				}
				CommandCommon.SetColorAfterAll( go, color, CommandCommon.TargetType.Text );

				UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
				if ( uiText != null ) {
					// Only the exact value "Arial" uses Unity's built-in font; any other value is
					// loaded by path.
					if ( font == "Arial" ) {
						uiText.font = Resources.GetBuiltinResource( typeof( Font ), "Arial.ttf" ) as Font;
					} else {
						Font resFont = PersistentSingleton<ResourceManager>.I.LoadObject<Font>( fontFull );
						bool edMode = false;
						if ( resFont == null )
							edMode = true;
						if ( edMode == true ) {
							// The external-data lookup uses font, not fontFull, so its key has no
							// resource base path.
							ExternalData edataFont = CharagekiManager.GetExternalData( font );
							if ( edataFont != null && edataFont.dataType == ExternalData.eTYPE.FONT ) {
								resFont = (Font)edataFont.dataFont;
								CoreDebug.Log( "[CommandText] Can't find Font : " + fontFull + "\n used ExternalData(" + font + ")", "cyan" );
							} else {
								CoreDebug.LogError( "[CommandText] Can NOT Find Font in Resources, nor ExternalData :\n" + fontFull + " / " + font, "red" );
							}
						}
						uiText.font = resFont;
					}

					// A style string other than these four leaves fontStyle as it was.
					if ( style == "Normal" ) {
						uiText.fontStyle = FontStyle.Normal;
					} else if ( style == "Bold" ) {
						uiText.fontStyle = FontStyle.Bold;
					} else if ( style == "Italic" ) {
						uiText.fontStyle = FontStyle.Italic;
					} else if ( style == "BoldAndItalic" ) {
						uiText.fontStyle = FontStyle.BoldAndItalic;
					}
					uiText.fontSize = size;
					uiText.lineSpacing = lineSpacing;

					if ( outLine > 0f ) {
						UnityEngine.UI.Outline outline = go.GetComponent<UnityEngine.UI.Outline>();
						if ( outline == null ) {
							outline = go.AddComponent<UnityEngine.UI.Outline>();
							// effectDistance is set only when the Outline is added here. For
							// example, outline=2 gives (2,-2); an Outline already on the object
							// keeps its earlier distance, but its color is still applied.
							outline.effectDistance = new Vector2( outLine, -outLine );
						}
						CommandCommon.SetColorAfterAll( go, outlineColor, CommandCommon.TargetType.TextOutline );
					} else {
                        UnityEngine.UI.Outline outline = go.GetComponent<UnityEngine.UI.Outline>();
                        if (outline != null){
                            // An outline of 0 or below removes any existing Outline.
                            Destroy(outline);
						}
                    }
				}
			}
		}

		void ExecuteSet( Program prog )
		{
			GameObject go = CommonDef.GameObjectFind( objectName );
			if ( go != null ) {
				UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();

				if ( uiText != null ) {
					if ( typeWriter == true ) {
						// When the program is skipping, the typewriter is removed and the full
						// text is shown at once.
						if ( prog.isSkip == false ) {
							TextController textCtrl = go.GetComponent<TextController>();
							if ( textCtrl == null ) {
								textCtrl = go.AddComponent<TextController>();
							}

							textCtrl.uiText = uiText;

							// The TextController is given the Text component and the text to
							// reveal; uiText.text is not set directly in this branch.
							textCtrl.Prepare( text );
						} else {
							TextController textCtrl = go.GetComponent<TextController>();
							if ( textCtrl != null ) {
								Destroy( textCtrl );
							}
							uiText.text = text;
						}
					} else {
						uiText.text = text;
					}
                    
                    // A TweenMonitor is added once per text object and reused on later textSet
                    // calls.
                    TweenMonitor tmMonitor = go.GetComponent<TweenMonitor>();
                    if(tmMonitor == null){
                        tmMonitor = go.AddComponent<TweenMonitor>();
					}
				}
			}
			// Every textSet is queued to the log when a manager exists, even if the target object was not found.
			if ( CharagekiManager.I != null ) {
				CharagekiManager.I.EnqueueLog( Log() );
			}
		}

		void ExecuteClear( Program prog )
		{
			GameObject go = CommonDef.GameObjectFind( objectName );
			if ( go != null ) {
				// Removes the TextController that a typewriter textSet may have attached before
				// the text is emptied.
				TextController textCtrl = go.GetComponent<TextController>();
				if ( textCtrl != null ) {
					Destroy( textCtrl );
				}


				UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
				if ( uiText != null ) {
					uiText.text = string.Empty;
				}
			}
		}

		void ExecuteOff( Program prog )
		{
			if ( CharagekiManager.I != null ) {
				CharagekiManager.I.SetLockState( true );
			}
			GameObject go = CommonDef.GameObjectFind( objectName );
			if ( go != null ) {
				// Unity's Destroy takes effect at the end of the frame. Setting go to null clears
				// only the local variable.
				Destroy( go );
				go = null;
			}

			if ( CharagekiManager.I != null ) {
				CharagekiManager.I.SetLockState( false );
			}
		}

		string Log()
		{
			// Wraps the text in a white rich-text tag. For example, "Hi" becomes
			// "<color=#ffffffff>Hi</color>".
			return "<color=#ffffffff>" + text + "</color>";
		}
	}

}//namespace Minerel.Charageki
