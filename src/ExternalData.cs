/*
 * Wraps one loaded resource of a given kind under a tag name, and lists the resources a script
 * needs before it runs. CheckResourceInsideScript reads the script line by line. For each line it
 * takes the command name and its comma-separated arguments, and files the resource names into one
 * list per kind. It then flattens those lists into ExternalDataInfo records. CommandMove registers
 * a "move" command with ScriptVM when Start runs. Each call resets its fields, parses key=value
 * arguments into them, shifts y by anchor and starts a DOTween local move; when the program is
 * skipping, the move is completed at once.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine;
using DG.Tweening;

namespace Minerel
{
	namespace Charageki
	{
		/// <summary>
		/// 外部データ
		/// </summary>
		public class ExternalData
		{
			/// <summary>
			/// Values are numbered from BINARY = 0 upward in declaration order, so reordering them
			/// changes their numeric values.
			/// </summary>
			public enum eTYPE
			{
				BINARY = 0,
				TEXSPRITE,
				PREFAB,
				FONT,
				CSVPACK,
				AUDIO
			}
			/// <summary>
			/// Only the payload field that matches dataType is set by the factories; the other
			/// payload fields stay null.
			/// </summary>
			public eTYPE dataType = eTYPE.BINARY;
			public string tagname = string.Empty;
			public byte[] dataBin = null;
			public Sprite dataSprite = null;
			public GameObject dataLoadPrefab = null;
			public Font dataFont = null;
			public csvPack dataCsv = null;

			/// <summary>
			/// The parameterless constructor only logs an error; the object keeps its default
			/// BINARY type and null payloads.
			/// </summary>
			public ExternalData()
			{
				CoreDebug.LogError( "[ExternalData] create by constructor is INVALID!!\nCall ExternalData.Create() instead!!", "red" );
			}

			#region dummy constructor
			/// <summary>
			/// The bool is ignored; the factories call this overload so that no error is logged.
			/// </summary>
			public ExternalData(bool dummy)
			{
			}
			#endregion

			#region create instance method
			/// <summary>
			/// Each factory follows the same pattern: it sets the type, the tag and exactly one
			/// payload field.
			/// </summary>
			public static ExternalData CreateBinary( string tagname, byte[] byteData )
			{
				var newData = new ExternalData(true);
				newData.dataType = eTYPE.BINARY;
				newData.tagname = tagname;
				newData.dataBin = byteData;
				return newData;
			}

			public static ExternalData CreateTextureSprite( string tagname, Sprite texSprite )
			{
				var newData = new ExternalData(true);
				newData.dataType = eTYPE.TEXSPRITE;
				newData.tagname = tagname;
				newData.dataSprite = texSprite;
				return newData;
			}

			public static ExternalData CreatePrefab( string tagname, GameObject loadObj )
			{
				var newData = new ExternalData(true);
				newData.dataType = eTYPE.PREFAB;
				newData.tagname = tagname;
				newData.dataLoadPrefab = loadObj;
				return newData;
			}

			public static ExternalData CreateFont( string tagname, Font objFont )
			{
				var newData = new ExternalData(true);
				newData.dataType = eTYPE.FONT;
				newData.tagname = tagname;
				newData.dataFont = objFont;
				return newData;
			}

			public static ExternalData CreateCSV(string tagname, csvPack pack)
			{
				var newData = new ExternalData(true);
				newData.dataType = eTYPE.CSVPACK;
				newData.tagname = tagname;
				newData.dataCsv = pack;
				return newData;
			}
			#endregion

			/// <summary>
			///	スクリプトファイルを走査し記載されているリソース一覧を取得する
			/// </summary>
			/// <param name="scriptFilePath">The script file path.</param>
			/// <returns>The resource inside script.</returns>
			public static List<ExternalDataInfo> CheckResourceInsideScript(string scriptFilePath)
			{
				// Reads the whole file and hands it to the byte overload. When the file is missing
				// it logs and returns null, so callers must handle null as well as an empty list.
				if (File.Exists(scriptFilePath))
				{
					var binaryData = File.ReadAllBytes(scriptFilePath);
					return CheckResourceInsideScript(binaryData);
				}
				else {
					// error
					CoreDebug.LogError("[ExternalData] can't find script: " + scriptFilePath, "red");
				}
				return null;
			}

			/// <summary>
			/// Checks the resource inside script.
			/// </summary>
			/// <param name="scriptInBinary">Script in binary.</param>
			public static List<ExternalDataInfo> CheckResourceInsideScript(byte[] scriptInBinary)
			{
				// バイナリ配列を文字型配列に変換して、Readerを生成
				string text = System.Text.Encoding.UTF8.GetString(scriptInBinary);
				// The bytes are decoded as UTF-8 before they are split into lines.
				var reader = new StringReader(text);

				// リソース格納用のリストを生成
				List<string> resTexsp = new List<string>();
				// There is one list per resource kind. The Contains checks below keep each name
				// once, in the order it first appears.
				List<string> resPrefab = new List<string>();
				List<string> resFont = new List<string>();
				List<string> resCSVtag = new List<string>();
				List<string> resVoice = new List<string>();

				string line = null;
				// reCom takes a name that starts with a letter, plus the spaces after it. reArg
				// takes text up to the next comma, plus that comma and the spaces after it. For
				// example, "sprite file=a.png, x=3" yields the command "sprite" and the arguments
				// "file=a.png" and "x=3". \G anchors each match at the position it is asked to
				// start from.
				Regex reCom = new Regex(@"\G([a-zA-Z]\w*)\s*");
				Regex reArg = new Regex(@"\G(\s*[^,]+),?\s*");
				while ((line = reader.ReadLine()) != null)
				{
					// Every line is passed through TextFormater.FormatLine before matching. A line
					// with no command name at its start adds nothing.
					line = TextFormater.FormatLine(line);
					var lp = new LineParser(line);
					System.Text.RegularExpressions.Match mCom;
					if (lp.Query(reCom, out mCom))
					{
						string commandName = mCom.Groups[1].Value;
						// arguments
						List<string> slArg = new List<string>();
						System.Text.RegularExpressions.Match mArg;
						// Arguments are collected until reArg stops matching on this line.
						while (lp.Query(reArg, out mArg))
						{
							slArg.Add(mArg.Groups[1].Value);
						}
						// リソース確認
						if (commandName == "mask" || commandName == "sprite" || commandName == "texChange")
						{
							// The commands mask, sprite and texChange name their image through the
							// "file" argument.
							string file0 = string.Empty;
							if (CommonDef.CheckArgumentsByName(slArg, "file", out file0))
							{
								if (!resTexsp.Contains(file0))
								{
									resTexsp.Add(file0);
								}
							}
						}
						else if (commandName == "prefab")
						{
							string file0 = string.Empty;
							if (CommonDef.CheckArgumentsByName(slArg, "file", out file0))
							{
								if (!resPrefab.Contains(file0))
								{
									resPrefab.Add(file0);
								}
							}
						}
						else if (commandName == "selector")
						{
							string file0 = string.Empty;
							// For selector, the prefab name comes from the "prefab" argument, not
							// "file".
							if (CommonDef.CheckArgumentsByName(slArg, "prefab", out file0))
							{
								if (!resPrefab.Contains(file0))
								{
									resPrefab.Add(file0);
								}
							}
						}
						else if (commandName == "textConfig")
						{
							string name = string.Empty;
							// The font name "Arial" is never added to the list; any other font
							// name is.
							if (CommonDef.CheckArgumentsByName(slArg, "font", out name) && name != "Arial")
							{
								if (!resFont.Contains(name))
								{
									resFont.Add(name);
								}
							}
						}
						else if (commandName == "textSet")
						{
							// csv tag
							string file0 = string.Empty;
							// Only the tag returned by csvFunc.ParseCode is recorded, and only
							// when parsing succeeds. The three other outputs are thrown away.
							if (CommonDef.CheckArgumentsByName(slArg, "csv", out file0))
							{
								string tag;
								string[] args = new string[3];
								if (csvFunc.ParseCode(file0, out tag, out args[0], out args[1], out args[2]))
								{
									if (!resCSVtag.Contains(tag))
									{
										resCSVtag.Add(tag);
									}
								}
							}
							// voice
							if (CommonDef.CheckArgumentsByName(slArg, "voice", out file0))
							{
								// The voice of a textSet goes straight into the audio list, with
								// no CSV handling.
								if (!resVoice.Contains(file0))
								{
									resVoice.Add(file0);
								}
							}
						}
						else if (commandName == "soundPlay")
						{
							// prepare
							string file0 = string.Empty;
							// useCsv stays false when the argument is absent or is not a valid
							// bool.
							bool useCsv = false;
							if (CommonDef.CheckArgumentsByName(slArg, "useCsv", out file0))
							{
								bool.TryParse(file0, out useCsv);
							}
							// bgm
							string name = string.Empty;
							// bgm, se and voice are checked in this order, and a later one
							// overwrites the name. So if both bgm and voice are given, only the
							// voice is recorded.
							if (CommonDef.CheckArgumentsByName(slArg, "bgm", out file0))
							{
								name = file0;
							}
							if (CommonDef.CheckArgumentsByName(slArg, "se", out file0))
							{
								name = file0;
							}
							if (CommonDef.CheckArgumentsByName(slArg, "voice", out file0))
							{
								name = file0;
							}
							// A soundPlay with none of the three arguments adds nothing.
							if (name != string.Empty)
							{
								if (useCsv)
								{
									// 指定されたデータはCSVタグ
									string label;
									string tag;
									string cell, col;
									string tagname = string.Empty;
									// With useCsv set, the name always goes to the CSV tag list
									// and never to audio. It is recorded as the parsed tag when
									// ParseCode succeeds, and as the raw name otherwise.
									if (!csvFunc.ParseCode(name, out tag, out label, out cell , out col, false))
									{
										// 指定されたデータはCSVタグ以外
										tagname = name;
									}
									else {
										// CSVから取得したタグ
										tagname = tag;
									}
									if (!resCSVtag.Contains(tagname))
									{
										resCSVtag.Add(tagname);
									}
								}
								else {
									// 通常ボイス
									if (!resVoice.Contains(name))
									{
										resVoice.Add(name);
									}
								}
							}
						}
						else if (CommonDef.IsCommandTween( commandName ) )
						{
							// Any command that CommonDef.IsCommandTween accepts adds its "se"
							// argument to the audio list.
							string voice = string.Empty;
							if (CommonDef.CheckArgumentsByName(slArg, "se", out voice))
							{
								if (!resVoice.Contains(voice))
								{
									resVoice.Add(voice);
								}
							}
						}
					}
				}

				// 格納したリストを外部データ形式に変換してリスト作成
				List<ExternalDataInfo> resInScript = new List<ExternalDataInfo>();
				// The result is ordered by kind: sprites, then prefabs, fonts, CSV tags and audio.
				for (int i = 0; i < resTexsp.Count; ++i)
				{
					ExternalDataInfo ei = new ExternalDataInfo();
					ei.dataPath = resTexsp[i];
					ei.dataType = ExternalData.eTYPE.TEXSPRITE;
					resInScript.Add(ei);
				}
				resTexsp.Clear();
				for (int i = 0; i < resPrefab.Count; ++i)
				{
					ExternalDataInfo ei = new ExternalDataInfo();
					ei.dataPath = resPrefab[i];
					ei.dataType = ExternalData.eTYPE.PREFAB;
					resInScript.Add(ei);
				}
				resPrefab.Clear();
				for (int i = 0; i < resFont.Count; ++i)
				{
					ExternalDataInfo ei = new ExternalDataInfo();
					ei.dataPath = resFont[i];
					ei.dataType = ExternalData.eTYPE.FONT;
					resInScript.Add(ei);
				}
				resFont.Clear();
				for (int i = 0; i < resCSVtag.Count; ++i)
				{
					ExternalDataInfo ei = new ExternalDataInfo();
					ei.dataPath = resCSVtag[i];
					ei.dataType = ExternalData.eTYPE.CSVPACK;
					resInScript.Add(ei);
				}
				resCSVtag.Clear();
				for (int i = 0; i < resVoice.Count; ++i)
				{
					ExternalDataInfo ei = new ExternalDataInfo();
					ei.dataPath = resVoice[i];
					ei.dataType = ExternalData.eTYPE.AUDIO;
					resInScript.Add(ei);
				}
				resVoice.Clear();

				return resInScript;
			}
		}

		/// <summary>
		/// 外部情報
		/// </summary>
		public class ExternalDataInfo
		{
			public ExternalData.eTYPE dataType;
			/// <summary>
			/// Depending on dataType, this holds either a file name or a CSV tag.
			/// </summary>
			public string dataPath = string.Empty;
			public ExternalDataInfo()
			{
				// Nop.
			}
			public override string ToString()
			{
				// For example, a font record named "title" prints as "FONT:: title".
				return dataType.ToString() + ":: " + this.dataPath;
			}
		}

		public class CommandMove : MonoBehaviour
		{
			/// <summary>
			/// Registration happens in Start, so the command exists only once this component has
			/// started.
			/// </summary>
			void Start()
			{
				var vm = ScriptVM.GetInstance();
				Register(vm);
			}

			public void Register(ScriptVM vm)
			{
				// Parse and Execute share this instance's fields, so each "move" call overwrites
				// the parameters of the previous one.
				vm.AddCommand("move", (args, prog) => {
					this.Parse(args);
					this.Execute(prog);
				});
			}

			/// <summary>
			/// These defaults must match ResetParam. An anchor of -1 means no vertical adjustment
			/// is applied.
			/// </summary>
			private string target = string.Empty;
			private Vector3 position = new Vector3(0, 0, 0);
			private float duration = 1.0f;
			private bool from = false;
			private int loopCount = 0;
			private string loopType = "Restart";
			private string ease = "OutElastic";
			private int anchor = -1;

			private void ResetParam()
			{
				this.target = string.Empty;
				this.position = new Vector3(0, 0, 0);
				this.duration = 1.0f;
				this.from = false;
				this.loopCount = 0;
				this.loopType = "Restart";
				this.ease = "OutElastic";
				this.anchor = -1;
			}

			private void Parse(string[] args)
			{
				// The reset comes first so that keys left out of this call do not keep values from
				// an earlier call.
				this.ResetParam();
				for (var i = 0; i < args.Length; ++i)
				{
					// An argument must hold exactly one '='; any other shape is skipped, and
					// unknown keys are ignored. A badly formed number or bool throws, because the
					// Parse methods are used rather than TryParse.
					var parts = args[i].Split(new char[]{ '=' });
					if (parts.Length != 2)
					{
						continue;
					}
					var key = parts[0];
					switch (key) {
					case "target":
						target = TextFormater.FormatPath(parts[1]);
						break;
					case "x":
						position.x = float.Parse(parts[1], CultureInfo.InvariantCulture);
						break;
					case "y":
						position.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
						break;
					case "z":
						position.z = float.Parse(parts[1], CultureInfo.InvariantCulture);
						break;
					case "duration":
						duration = float.Parse(parts[1], CultureInfo.InvariantCulture);
						break;
					case "from":
						from = bool.Parse(parts[1]);
						break;
					case "loopCount":
						loopCount = int.Parse(parts[1]);
						break;
					case "loopType":
						loopType = parts[1];
						break;
					case "easeType":
						ease = parts[1];
						break;
					case "se":
						// Nop.
						break;
					case "anchor":
						anchor = int.Parse(parts[1]);
						break;
					}
				}
			}

			private void Execute(Program prog)
			{
				// If no object is found for the target path, the command does nothing.
				var targetObj = CommonDef.GameObjectFind(this.target);
				if (targetObj != null)
				{
					// セットアップ
					var tweenCommon = CommandTweenCommon.GetInstance();
					// 座標変換
					var y = position.y;
					// The anchor adjustment applies only when the manager has a root object.
					var rootObj = CharagekiManager.I.rootObject;
					if( rootObj != null )
					{
						var main = rootObj.GetComponent<Minerel.Scene.CharagekiMainScene>();
						float canvasHeight = main.Canvas.GetComponent<RectTransform>().sizeDelta.y;
						// The shift is half the gap between the main canvas height and the height
						// of the target's own canvas. For example, with heights 1920 and 1080 the
						// gap is 840 and the shift is 420, so y=100 becomes -320 with anchor 0 and
						// 520 with anchor 1.
						if( anchor == 0 )
						{
							// 上
							y -= (canvasHeight - GetScreenMatchHeight( targetObj ) ) /2;
						}
						else if( anchor == 1 )
						{
							// 下
							y += (canvasHeight - GetScreenMatchHeight( targetObj ) ) /2;
						}
					}
					// The adjusted y is written back into the field before the tween reads
					// position.
					position.y = y;
					// トゥイーン作成
					if (this.from)
					{
						// 指定座標からゲームオブジェクトの元の座標に移動
						targetObj.transform.DOLocalMove(position, duration).From()
							.SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
							.SetEase(tweenCommon.GetEase(ease));
					}
					else
					{
						// ゲームオブジェクトの元の座標から指定座標に移動
						targetObj.transform.DOLocalMove(position, duration)
							.SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
							.SetEase(tweenCommon.GetEase(ease));
					}

					// DOKill(true) completes the tweens on this transform, so a skipped move ends
					// at its final position straight away.
					if( prog.isSkip == true )
					{
						// スキップ時には即終了させる
						targetObj.transform.DOKill( true );
					}

					// モニタリングを託す
					var monitor = targetObj.GetComponent<TweenMonitor>();
					// A TweenMonitor is added only if the object does not already have one.
					if (monitor == null)
					{
						monitor = targetObj.AddComponent<TweenMonitor>();
					}
				}
			}

			/// <summary>
			/// Returns the height of the nearest Canvas on the object or its parents. It returns 0
			/// when there is none, in which case the anchor shift becomes half the main canvas
			/// height.
			/// </summary>
			private float GetScreenMatchHeight( GameObject child )
			{
				var canvas = child.GetComponentInParent<Canvas>(); 
				if( canvas != null )
				{
					return canvas.GetComponent<RectTransform>().sizeDelta.y;
				}
				return 0;
			}
		}
	}
}
