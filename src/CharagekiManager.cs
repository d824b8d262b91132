using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Minerel.Charageki;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Scene;

namespace Minerel
{
	public class CharagekiManager : MonoBehaviour
	{

		#region CONSTANTS

		/// <summary>
		/// Copied into fSkipAllInterval by SetSkipAllIntervalX2, then loaded into fSkipAllCounter
		/// each time SetInput(true) runs in skip-all mode.
		/// </summary>
		private const float SkipAllIntervalX2 = 1.0f;	// 倍速（オート）の場合のテキスト進行自動処理間隔
		private const float SkipAllIntervalX3 = 0f;		// 最速（オート）の場合のテキスト進行自動処理間隔

		/// <summary>
		/// Seconds an input wait must last, in auto mode, before ProcessAutoTap sets
		/// bAutoTapPressed.
		/// </summary>
		private const float AutoTapInterval = 2.0f;		// オートの場合input待ち自動処理間隔
		/// <summary>
		/// Number of LateUpdate calls WaitLock lets pass after SetLockState(false) before it clears
		/// vmState.Lock.
		/// </summary>
		private const int c_LOCKWAITFRAME = 1;

		#endregion

		#region PRIVATE_MEMBER_VARIABLES

		private CharagekiMainScene mainScene = null;

		#endregion

		/// <summary>
		/// Assigned in Awake and cleared in OnDestroy only if it still points to the destroyed
		/// instance.
		/// </summary>
		public static CharagekiManager I = null;

		#region STATIC_MEMBER_VARIABLES

		/// <summary>
		/// Static, so it can be set before the manager exists; InternalProcessEnd runs it once and
		/// then clears it.
		/// </summary>
		private static System.Action cbOnCharagekiEnd = null;
		private static System.Action cbOnBeforeStart = null;
		#endregion

		/// <summary>
		/// Set to null by CleanUp, after which the static variable methods return null or do
		/// nothing.
		/// </summary>
		private ScriptVM scriptVM = ScriptVM.GetInstance();
		/// <summary>
		/// Null whenever no script is running: before SecondStepAtStart, after the end, and after a
		/// runtime error. Update returns early while it is null.
		/// </summary>
		private VMState vmState = null;

		/// <summary>
		/// Only hides the input prompt in SetPromptActiveOnTheScene; the skip behaviour itself is
		/// driven by bSkipAll. Reset in FirstStepAtStart.
		/// </summary>
		public bool SkipAllStatus { set; get; }
		public bool AutoTapStatus { set; get; }
		/// <summary>
		/// A pending tap, consumed by Update in the skip-input and input states and cleared in the
		/// wait state and by SetInput(false).
		/// </summary>
		public bool OnOneClick { set; get; }
		public bool HasLoadingShowCommand { get; set; }
		public Minerel.GUI.LoadingScreen.Handler OnDemandLoadingHander { get; set; }

		public GameObject rootObject = null;

		/// <summary>
		/// 画像、プレハブなどのアセットをロードする時に
		/// 今から読み込むスクリプトのベースパスを決める
		/// </summary>
		private static string resBasePath = string.Empty;

		/// <summary>
		/// Static, so it keeps the raw bytes of the last loaded script across instances.
		/// </summary>
		private static byte[] cacheScriptData = null;

		#region LOCK_CONTROL

		/// <summary>
		/// Frames left before WaitLock may clear vmState.Lock; armed by SetLockState(false).
		/// </summary>
		private int sLockCounter = 0;

		#endregion

		#region WAIT_CONTROL

		/// <summary>
		/// Remaining wait seconds; counts down only while bWaitTrigger is true.
		/// </summary>
		private float fWaitCounter = 0;
		private bool bWaitTrigger = false;

		#endregion

		#region SKIP_CONTROL

		/// <summary>
		/// bSkipAll persists until DoSkipAll(false). bSkipSingle lasts only until Update next sees
		/// the input or skip-input state.
		/// </summary>
		private bool bSkipAll = false;
		private bool bSkipSingle = false;
		private float fSkipAllInterval = 0f;	//スキップオールの間隔（倍速）
		private float fSkipAllCounter = 0f;		//スキップオールの間隔計測（倍速）

		#region AUTO_TAB_CONTROL

		/// <summary>
		/// Auto-tap countdown, restarted when vmState.Input rises from false to true, as detected
		/// by comparing it with bInputPrev.
		/// </summary>
		private float fAutoTapCounter = 0f;
		private bool bInputPrev = false;
		private bool bAutoTapPressed = false;

		#endregion


		#endregion

		#region DATA_MEMBER

		/// <summary>
		/// Keyed by ExternalData.tagname, so registering the same tag again replaces the earlier
		/// entry.
		/// </summary>
		Dictionary<string, ExternalData> externDataList = new Dictionary<string, ExternalData>();

		/// <summary>
		/// シーンを跨って操作できる変数の初期化データ
		/// スクリプト側のPersistentセクションは効かない場合がある
		/// </summary>
		Dictionary<string, System.Object> varNamesToInit = new Dictionary<string, System.Object>();

		public CharagekiMainScene MainScene
		{
			get
			{
				return this.mainScene;
			}
		}

		public bool DownloadEnabled
		{
			get
			{
				// Reads through mainScene, so it is valid only after FirstStepAtStart has assigned
				// it.
				return this.mainScene.SceneParameter.DownloadEnabled;
			}
		}

		#endregion

		/// <summary>
		/// 初期化時に初めて行う部分
		/// </summary>
		private void InitializeSystemVariables ()
		{
			/// キャラゲキ画面に带じて外部からの変数の初期化を行う

			if ( null == PlayerUserController.GetInstance ().Get ) {
				// Passing true is required because VariableSetValue rejects reserved variables
				// otherwise. Values must match each variable's existing type or they are logged
				// and not set.
				VariableSetValue ( "_SELECTION", 0, true );
				VariableSetValue ( "_RANDOM_NUMBER", 0, true );
				VariableSetValue ( "_USERNAME", string.Empty, true );
				VariableSetValue ( "_SCHOOLNAME", string.Empty, true );
			} else {
				// With a player present, the name and school variables take the user's values;
				// otherwise they stay empty strings.
				User player = PlayerUserController.GetInstance ().Get.user;
				VariableSetValue ( "_SELECTION", 0, true );
				VariableSetValue ( "_RANDOM_NUMBER", 0, true );
				VariableSetValue ( "_USERNAME", player.fullName, true );
				VariableSetValue ( "_SCHOOLNAME", player.FullSchoolName, true );
			}
		}

		void Awake ()
		{
			// If several instances exist, the one whose Awake runs last becomes I.
			I = this;
		}

		void OnDestroy ()
		{
			// CleanUp also clears the static callbacks, so a later instance starts with none.
			this.CleanUp ();
			if ( I == this ) {
				I = null;
			}
		}

		private void CleanUp ()
		{
			if ( null != this.scriptVM ) {
				// The VM is cleaned up and dropped, not reused.
				scriptVM.CleanUp ();
			}
			scriptVM = null;
			vmState = null;

			externDataList.Clear ();
			varNamesToInit.Clear ();

			cbOnCharagekiEnd = null;
			cbOnBeforeStart = null;
		}

		/********************************************/
		/* charageki flow methods                   */
		/********************************************/

		public bool FirstStepAtStart ( CharagekiMainScene scene , string file , bool downloadEnabled , System.Action finishCallback )
		{
			// Returns false, and schedules nothing, if the script asset is missing or has no
			// bytes, or if rootObject is unset.
			CoreDebug.Log ( "[CharagekiManager] START" , "cyan" );

			this.mainScene = scene;

			if ( null != finishCallback ) {
				// Replaces any end callback set earlier; a null argument keeps the existing one.
				OnCharagekiEnd ( finishCallback );
			}

			var script = PersistentSingleton<ResourceManager>.I.LoadObject<TextAsset>( file );
			if ( null == script ) {
				CoreDebug.LogError ( "[CharagekiManager] script file loading is failed." , "red" );
				return false;
			}
			cacheScriptData = script.bytes;

			if ( null == cacheScriptData ) {
				CoreDebug.LogError ( "[CharagekiManager] script data is not loaded yet!!" , "red" );
				return false;
			}

			// This check comes after cacheScriptData has already been replaced by the new script.
			if ( rootObject == null ) {
				CoreDebug.LogError ( "[CharagekiManager] rootObject is NULL!!" +
									 "\tnPlease attach Root GameObject tp CharagekiManager!!" , "red" );
				return false;
			}

			// Always empty at this point; RegisterParameters later publishes it as
			// RESOURCE_BASE_PATH.
			resBasePath = string.Empty;

			SkipAllStatus = false;
			AutoTapStatus = false;

			this.HasLoadingShowCommand = false;
			this.OnDemandLoadingHander = null;

			// The script is decoded as UTF-8, and its block comments are stripped before the VM
			// parses it.
			string strScript = System.Text.Encoding.UTF8.GetString ( cacheScriptData );
			strScript = this.RemoveCLanguageComment ( strScript );

			// コマンドのアタッチを行ってみる
			GameObject baseObject = CommonDef.GameObjectFind ( CommonDef.GetBaseObjectName ( CommonDef.eBASEID.FIRST ) );
			// If the base object is not found, no command components are attached.
			if ( baseObject != null ) {
				baseObject.AddComponent<CommandMask> ();
				baseObject.AddComponent<CommandSprite> ();
				baseObject.AddComponent<CommandParent> ();
				baseObject.AddComponent<CommandOrder> ();
				baseObject.AddComponent<CommandText> ();
				baseObject.AddComponent<CommandBgColor> ();
				baseObject.AddComponent<CommandFade> ();
				baseObject.AddComponent<CommandMove> ();
				baseObject.AddComponent<CommandRotate> ();
				baseObject.AddComponent<CommandScale> ();
				baseObject.AddComponent<CommandShake> ();
				baseObject.AddComponent<CommandPunch> ();
				baseObject.AddComponent<CommandColor> ();
				baseObject.AddComponent<CommandAllOff> ();
				baseObject.AddComponent<CommandPrefab> ();
				baseObject.AddComponent<CommandJump> ();
				baseObject.AddComponent<CommandSelection> ();
				baseObject.AddComponent<CommandChara> ();
				baseObject.AddComponent<CommandImageEffect> ();
				baseObject.AddComponent<CommandReward> ();
				baseObject.AddComponent<CommandRandom> ();
				baseObject.AddComponent<CommandAudio> ();
				baseObject.AddComponent<CommandTextFlex> ();
				baseObject.AddComponent<CommandTweenAbort> ();
				baseObject.AddComponent<CommandFlipChange> ();
				baseObject.AddComponent<CommandLog> ();
				baseObject.AddComponent<CommandMessageWindow> ();
				baseObject.AddComponent<CommandSituationCard> ();
				baseObject.AddComponent<CommandLoading> ();
				baseObject.AddComponent<TweenManager> ();
			}

			// top-level UIからTouchが効かないので、EventSystemを動的生成する
			EventSystem evSys = EventSystem.current;
			// A new EventSystem with a StandaloneInputModule is created only when none is current.
			if ( evSys == null ) {
				GameObject go = new GameObject ();
				go.AddComponent<EventSystem> ();
				go.AddComponent<StandaloneInputModule> ();
				go.name = "EventSystem";
			}

			// スクリプトのロード
			scriptVM.LoadWithDependency ( new StringReader ( strScript ) , delegate ( string filename ) {
				// Dependency loader: looks up the file through ResourceManager and strips its
				// comments. It returns null when the asset is missing or nothing is left after
				// stripping.
				TextReader reader = null;
				TextAsset source = null;

				source = PersistentSingleton<ResourceManager>.I.LoadObject<TextAsset> ( filename );
				if ( source != null ) {
					var src = this.RemoveCLanguageComment ( source.text );
					if ( null != src && src.Length > 0 ) {
						reader = new StringReader ( src );
					}

					// リターンゼロならスクリプトなしと判断
					if ( null != reader ) {
						return reader;
					}
					return null;

				} else {
					return null;
				}
			});
			// Registered after loading, so these commands join the VM's command set before any
			// state is created.
			this.RegisterIndividualMethods ();

			// Only the non-download branch schedules SecondStepAtStart here.
			if ( downloadEnabled) {
				this.StartAssetBundleDownload ( file );
			} else {
				// Invoke uses the method name as a string, so renaming SecondStepAtStart breaks
				// this call silently.
				base.Invoke ( "SecondStepAtStart" , 0.1f );
			}
			return true;
		}

		public void SecondStepAtStart ()
		{
			PersistentSingleton<AudioManager>.I.StopBgm ();

			CoreDebug.InitStatistics ();
			// Once vmState is set, Update starts stepping the script on the next frame.
			vmState = scriptVM.CreateState ( mainScene.SceneParameter.Label );

			if ( null != cbOnBeforeStart ) {
				cbOnBeforeStart ();
			}

			// Runs after cbOnBeforeStart, so values the callback queues with VariableInit are
			// applied in this run.
			RegisterParameters ();

			mainScene.ApplyFastForward ();
		}

		/********************************************/
		/* charageki flow methods end               */
		/********************************************/



		void Update ()
		{
			// No state means nothing is running: the script is not started yet, has ended or has
			// failed.
			if ( vmState == null ) {
				return;
			}

			// Skip実行中なら
			if ( bSkipAll && !vmState.Pause ) {

				// While any reward manager under the root is playing, skip-all holds and no VM
				// step runs.
				if ( this.rootObject.GetComponentsInChildren<CharagekiRewardManager>().Any ( delegate ( CharagekiRewardManager tc ) {return tc.IsPlaying;} ) ) {
					// NOW REWARDING
					return;
				}

				// Skipした時の間隔
				if ( fSkipAllCounter > 0 ) {
					// Example: at the X2 interval, SetInput(true) loads 1.0 s, so each input
					// prompt is held for about one second and then cleared. At the X3 interval (0)
					// it is cleared on the next frame.
					fSkipAllCounter -= Time.deltaTime;
					return;
				} else {
					fSkipAllCounter = 0f;
					vmState.Input = false;
				}
			}

			// Skip-all forces skip mode on every step; otherwise only a pending single skip does.
			bool skip = ( bSkipAll ) ? true : bSkipSingle;

			// 実行ステップを１つ進める
			vmState.Exec ( skip );

			// オートタップ(Smart Skip) 処理
			ProcessAutoTap ();

			// ウェイト処理
			ProcessWait ();

			// ここから抜けた瞬間に何回も ProcessEndを実行しない為にこの位置
			if ( vmState.End ) {
				// End is checked first. InternalProcessEnd nulls vmState, so the end handling runs
				// once.
				InternalProcessEnd ();
				return;
			}

			// エラーが発生していたら落とす
			if ( vmState.Error ) {
				CoreDebug.LogError ( "[CharagekiManager] Runtime error.\n" + vmState.ErrorDetail , "red" );
				// A runtime error drops the state without changing scene; the scene stays as it
				// is.
				vmState = null;
				return;
			}

			// ロック中なら
			if ( vmState.Lock ) {
				return;
			}

			// WAIT状態なら、何もしない
			if ( vmState.Wait ) {
				// タップ入力待ちOFF
				this.vmState.Input = false;
				// Taps made during a wait are discarded rather than carried over.
				this.OnOneClick = false;
				return;
			}
			// PAUSE状態なら
			if ( vmState.Pause ) {
				return;
			}

			// SkipInput状態なら
			if ( vmState.SkipInput ) {
				bSkipSingle = false;

				// A tap only clears SkipInput, without any of the text or voice checks used for
				// normal input.
				if ( OnOneClick ) {
					OnOneClick = false;
					vmState.SkipInput = false;
					CoreDebug.Log ( "[CharagekiManager] input TAPPEDD!!" , "cyan" );
				}

				return;
			}

			// input待機中の時だけ内容をチェックする
			if ( vmState.Input ) {
				// Skip単一再生状態を解除
				bSkipSingle = false;

				if ( OnOneClick || this.bAutoTapPressed ) {
					// テキスト全表示しているか
					var tcs = this.rootObject.GetComponentsInChildren<TextController> ();
					// A tap or auto-tap is ignored until every TextController has finished
					// displaying and none is still skipping.
					if ( tcs != null ) {
						if ( tcs.Any ( delegate ( TextController tc ) { return !tc.IsCompleteDisplayText; } ) ) {
							return;
						}
						if ( tcs.Any ( delegate ( TextController tc ) { return tc.IsSkiping; } ) ) {
							return;
						}
					}

					// Auto-tap also waits for rewards to finish playing and, below, for voices to
					// stop; a real tap does not.
					if ( this.bAutoTapPressed ) {
						var hasSituation = this.rootObject.GetComponentsInChildren<CharagekiRewardManager> ();
						if ( hasSituation.Any ( delegate ( CharagekiRewardManager tc ) { return tc.IsPlaying; } ) ) {
							return;
						}
					}

					if ( this.bAutoTapPressed && PersistentSingleton<AudioManager>.I.IsAnyVoicePlaying () ) {
						return;
					}

					// SetInput(true) sets this flag, so the first qualifying tap after input
					// begins only clears the flag and is otherwise ignored.
					if ( scriptVM.IsSkippingFrame ) {
						scriptVM.IsSkippingFrame = false;
						return;
					}

					SetInput ( false );

					CoreDebug.CountUpTapping ();
				}

				return;
			}

		}

		/// <summary>
		/// Publishes the base path, then the reserved system variables, then queued VariableInit
		/// values.
		/// </summary>
		private void RegisterParameters ()
		{
			// 今から読み込むスクリプトのベースパスを決める
			VariableSetValue ( "RESOURCE_BASE_PATH" , resBasePath , true );

			InitializeSystemVariables ();

			if ( this.varNamesToInit.Count > 0 ) {
				// Only names that exist among the script's symbols are applied and removed from
				// the queue. Others stay queued for a later run, and null values are never
				// applied.
				var envSignature = this.scriptVM.GetEnvironment ().Symbols;
				var keys = new string[ envSignature.Keys.Count ];
				envSignature.Keys.CopyTo ( keys , 0 );

				for ( int i = 0 ; i < keys.Length ; ++i ) {
					System.Object val = null;
					this.varNamesToInit.TryGetValue ( keys[ i ] , out val );
					if ( null != val ) {
						VariableSetValue ( keys[ i ] , val );
						this.varNamesToInit.Remove ( keys[ i ] );
					}
				}
			}
		}

		/********************************************/
		/* charageki execution methods              */
		/********************************************/
		private void RegisterIndividualMethods ()
		{
			// プロパティのセッタでは引数の異なるメソッドが使えないので、コマンドとして登録
			scriptVM.AddCommand ( "start" , delegate ( string[] args , Program prog ) {
				// Clears the wait flag, for example ending a wait that has no duration.
				if ( vmState != null ) {
					vmState.Wait = false;
					CoreDebug.Log ( "[CharagekiManager] charageki start." , "cyan" );
				}
			} );
			// Example: "wait 1.5" sets Wait and adds 1.5 to the counter, and ProcessWait clears
			// Wait about 1.5 s later. Negative values become 0, a skipping program clears Wait at
			// once, and with no argument Wait stays set until it is cleared elsewhere.
			scriptVM.AddCommand ( "wait" , delegate ( string[] args , Program prog ) {
				if ( vmState != null ) {
					if ( vmState.Wait ) {
						return;
					}
					//WAITフラグ先行で立てる（終り３行先で操作していたものを先行に処理する）
					vmState.Wait = true;

					// waitコマンドの引数の数だけ待つ時間の配列があるとする
					if ( args.Length > 0 ) {
						// float.Parse throws if the argument is not a number in invariant format.
						float tmpVal = float.Parse ( args[ 0 ], CultureInfo.InvariantCulture );
						// 下限チェック
						tmpVal = Mathf.Max ( tmpVal , 0.0f );
						if ( tmpVal >= 0 ) {
							if ( prog.isSkip ) {
								vmState.Wait = false;
								return;
							}
							TriggerWaitCounter ( tmpVal );
						}

					} else {
						CoreDebug.LogWarning ( "[CharagekiManager] wait for INFINITE Time" , "yellow" );
					}
				}
			} );
			scriptVM.AddCommand ( "input" , delegate ( string[] args , Program prog ) {
				SetInput ( true );
			} );
			// Sets SkipInput only while the program is in skip mode; otherwise the command has no
			// effect.
			scriptVM.AddCommand ( "skipInput" , delegate ( string[] args , Program prog ) {
				if ( vmState != null ) {
					// Skip状態に設定する
					if ( prog.isSkip ) {
						vmState.SkipInput = true;
					}
				}
			} );

			// 参照型内の静的プロパティをコール
			var p = new CommandParameter();
			p.Register( this.scriptVM );

		}

		private void StartAssetBundleDownload ( string file )
		{
			// Uses the static instance rather than this; the root must carry a
			// CharagekiAssetBundleLoader.
			var obj = CharagekiManager.I.rootObject;
			if ( null != obj ) {
				var asbl = obj.GetComponent<CharagekiAssetBundleLoader> ();
				asbl.LoadOnDemandByScriptFile ( file );
			} else {
				CoreDebug.LogError ( "can't start asset bundle download." , "red" );
			}
		}

		/// <summary>
		/// true opens an input wait and shows the prompt; false closes it, drops any pending tap
		/// and hides the prompt.
		/// </summary>
		public void SetInput ( bool value )
		{
			if ( value ) {
				if ( vmState != null ) {
					vmState.Input = true;

					// input待ち中のフレームであれば
					// 次のフレームに飛ばさないようにフラグを立てておく
					scriptVM.IsSkippingFrame = true;

					// Resetting bInputPrev makes ProcessAutoTap see a rising edge and restart its
					// countdown.
					bInputPrev = false;
					SetPromptActiveOnTheScene ( true );

					if ( bSkipAll ) {
						fSkipAllCounter = fSkipAllInterval;
						CoreDebug.Log ( "[CharagekiManager] Skip All Interval" , "cyan" );
					}
				}
			} else {
				// This branch expects vmState to be set.
				vmState.Input = false;
				OnOneClick = false;
				bInputPrev = false;
				SetPromptActiveOnTheScene ( false );
				CoreDebug.Log ( "[CharagekiManager] input TAPPEDD!!" , "cyan" );
			}
		}

		public void CancelWaitState ()
		{
			// Clears only the flag; an armed wait timer keeps counting and clears Wait again when
			// it expires.
			if ( vmState != null ) {
				vmState.Wait = false;
			}
		}

		private void ProcessWait ()
		{
			if ( vmState != null && bWaitTrigger ) {
				// Counts down by frame time; the frame that finds the counter at zero or below
				// ends the wait.
				if ( fWaitCounter > 0 ) {
					fWaitCounter -= Time.deltaTime;
				} else {
					fWaitCounter = 0;
					bWaitTrigger = false;
					vmState.Wait = false;
				}
			}
		}

		private void StopWaitCounter ()
		{
			// Cancels both the timer and the flag. DoSkipSingle relies on this.
			fWaitCounter = 0f;
			bWaitTrigger = false;
			vmState.Wait = false;
		}

		private void TriggerWaitCounter ( float fDuration )
		{
			// Durations add up, so a second wait armed before the first expires extends it.
			fWaitCounter += fDuration;

			bWaitTrigger = true;
		}

		private void ProcessAutoTap ()
		{
			// In skip-all mode, or with auto-tap off, auto-tap is never pressed.
			if ( bSkipAll || !AutoTapStatus ) {
				bAutoTapPressed = false;
				return;
			}

			if ( vmState != null ) {
				// タップ入力待ちなら
				if ( vmState.Input && !vmState.Wait && !vmState.Pause ) {
					// Example: input becomes true, so the counter is set to 2.0; after about two
					// seconds of unbroken input wait, bAutoTapPressed turns true and Update treats
					// it like a tap.
					if ( vmState.Input != bInputPrev ) {
						fAutoTapCounter = AutoTapInterval;
						bAutoTapPressed = false;
					} else {
						if ( fAutoTapCounter > 0 ) {
							fAutoTapCounter -= Time.deltaTime;
						} else {
							fAutoTapCounter = 0;
							bAutoTapPressed = true;
						}
					}
				}

				bInputPrev = vmState.Input;
			}
		}

		public void SetLockState ( bool bON )
		{
			// Unlocking is deferred: it arms sLockCounter and leaves Lock set for WaitLock to
			// clear.
			if ( !bON ) {
				// vmState != null なら常時ロック状態
				// sLockCounter で実行ガードを解除するのがフレームごとの実行OFF
				this.sLockCounter = c_LOCKWAITFRAME;
				return;
			}

			if ( vmState != null ) {
				vmState.Lock = bON;
			}
		}

		/// <summary>
		/// LateUpdateのタイミング（他のUpdateメソッドの後）でロックを解除する
		/// </summary>
		public void WaitLock ()
		{
			// Example: SetLockState(false) during Update sets the counter to 1. That frame's
			// LateUpdate decrements it to 0, the next frame's LateUpdate clears Lock, and the
			// script resumes stepping the frame after that.
			if ( vmState != null ) {
				if ( vmState.Lock && sLockCounter <= 0 ) {
					vmState.Lock = false;
				}
				if ( sLockCounter > 0 ) {
					sLockCounter--;
				} else {
					sLockCounter = 0;
				}
			}
		}

		public void LateUpdate ()
		{
			this.WaitLock ();
		}

		/// <summary>
		/// endコマンドの実行を流す
		/// </summary>
		public void InternalProcessEnd ()
		{
			// Fires the end callback once, then changes scene and drops the state.
			CoreDebug.Log ( "[CharagekiManager] charageki end." , "cyan" );
			CoreDebug.ShowStatistics ();

			if ( null != cbOnCharagekiEnd ) {
				cbOnCharagekiEnd ();
				// 現在の挙動をもとに、１度のキャラゲキの実演時には１回きりのイベント登録にしてみる
				cbOnCharagekiEnd = null;
			}

			//シーンを戻す
			if ( null == this.mainScene.SceneParameter.NextSceneIntent) {
				// With no next-scene intent, the scene manager returns to the previous scene.
				PersistentSingleton<SceneManager>.I.ChangePrevious ();
			} else {
				PersistentSingleton<SceneManager>.I.ChangeScene ( mainScene.SceneParameter.NextSceneIntent );
			}

			vmState = null;
		}

		/// <summary>
		/// Returns the live queue, so changes made by callers affect the next RegisterParameters.
		/// </summary>
		public Dictionary<string , System.Object> InternalGetVarInit ()
		{
			return varNamesToInit;
		}

		public void InternalPause ( bool bON )
		{
			if ( vmState != null ) {
				vmState.Pause = bON;
			}
		}

		private static byte[] LoadScript ( string filePath )
		{
			// Swaps the extension for .txt in the same folder, e.g. "a/b/c.bytes" becomes
			// "a/b/c.txt". Returns null if that file is absent.
			string scriptPath = Path.GetDirectoryName ( filePath ) + "/" + Path.GetFileNameWithoutExtension ( filePath ) + ".txt";
			string finalPath = scriptPath;

			if ( File.Exists ( finalPath ) ) {
				byte[] data = File.ReadAllBytes ( finalPath );
				CoreDebug.Log ( "[CharagekiManager] script loaded succesfully! " + finalPath , "cyan" );
				return data;
			} else {
				CoreDebug.LogError ( "[CharagekiManager] script path not found!! " + finalPath , "red" );
				return null;
			}
		}

		public static string GetResourceBasePath ()
		{
			return resBasePath;
		}

		/// <summary>
		/// キャラゲキを終了する
		/// </summary>
		public static void EndCharageki ()
		{
			// Exit only marks the state; Update then finds End and runs InternalProcessEnd.
			if ( I != null && I.vmState != null ) {
				I.vmState.Exit ();
			}
		}

		/// <summary>
		/// キャラゲキ終了時のコールバックを設定する
		/// </summary>
		/// <param name="cbOnEnd">キャラゲキ終了時コールバック</param>
		public static void OnCharagekiEnd ( System.Action cbOnEnd )
		{
			cbOnCharagekiEnd = cbOnEnd;
		}

		/// <summary>
		/// キャラゲキ実行直前のコールバックを設定する
		/// </summary>
		/// <param name="cbPreStart">キャラゲキ実行直前のコールバック</param>
		public static void OnBeforeCharagekiStart ( System.Action cbPreStart )
		{
			cbOnBeforeStart = cbPreStart;
		}

		/// <summary>
		/// キャラゲキスクリプトの一時停止
		/// </summary>
		public static void Pause ()
		{
			// While paused, Update still runs one VM step per frame but returns before handling
			// input; skip requests are refused.
			if ( I != null && I.vmState != null ) {
				I.vmState.Pause = true;
				CoreDebug.Log ( "[CharagekiManager] Charageki is PAUSED!" , "cyan" );
			}
		}

		/// <summary>
		/// キャラゲキスクリプトの再始動（停止状態から再開）
		/// </summary>
		public static void Resume ()
		{
			if ( I != null ) {
				// Resuming is refused while either selector instance is still present, so a choice
				// cannot be bypassed.
				if ( CharagekiSelectorDefault.I != null || CharagekiSelector.I != null ) {
					CoreDebug.LogWarning ( "[CharagekiManager] SELECTOR is still on screen!!" , "yellow" );
				} else {
					if ( I.vmState != null ) {
						I.vmState.Pause = false;
						CoreDebug.Log ( "[CharagekiManager] Charageki is RESUMED!" , "cyan" );
					}
				}
			}
		}

		/// <summary>
		/// スクリプト実行の一時停止状態かどうか
		/// </summary>
		/// <returns> true = 一時停止中 false = それ以外</returns>
		public static bool IsPaused ()
		{
			return ( I != null && I.vmState != null && I.vmState.Pause );
		}

		/// <summary>
		/// Skip All の ON/OFF
		/// </summary>
		/// <param name="bON">ON/OFF</param>
		public static void DoSkipAll ( bool bON )
		{
			if ( I == null ) {
				return;
			}

			if ( I.vmState != null ) {
				// Ignored while paused. Turning skip on also performs a single skip and clears any
				// input wait; turning it off leaves the other flags alone.
				if ( !I.vmState.Pause ) {
					I.bSkipAll = bON;

					// skip all をかけた瞬間は skip inputをかけ続けるため
					if ( bON ) {
						DoSkipSingle ();
					}

					if ( I.vmState.Input ) {
						if ( bON ) {
							I.vmState.Input = false;
						}
					}

				} else {
					if ( bON ) {
						CoreDebug.LogWarning ( "[CharagekiManager] Charageki is PAUSED! Can not Skip!!" , "yellow" );
					}
				}
			}
		}

		public static bool IsSkipAll ()
		{
			return ( I != null ) ? I.bSkipAll : false;
		}

		/// <summary>
		/// Skip（文章をひととおりすすめる） を行う
		/// </summary>
		public static void DoSkipSingle ()
		{
			if ( I == null ) {
				return;
			}

			// Expects vmState to be set. Running tweens are finished first; otherwise an input
			// wait is cleared. Any timed wait is always cancelled.
			if ( !I.vmState.Pause ) {
				I.bSkipSingle = true;

				if ( TweenManager.IsTweening () ) {
					TweenManager.SkipsAllTweenMonitors ();
				} else if ( I.vmState.Input ) {
					I.vmState.Input = false;
				}

				I.StopWaitCounter ();
			} else {
				CoreDebug.LogWarning ( "[CharagekiManager] Charageki is PAUSED! Can not Skip!!" , "yellow" );
			}

		}

		/// <summary>
		/// 変数列挙
		/// </summary>
		/// <returns>変数リスト</returns>
		public static Dictionary<string , VarClass> VariableGetAll ()
		{
			if ( I == null ) {
				return null;
			}

			if ( I.scriptVM != null ) {
				// Returns the VM's live symbol table, not a copy.
				return I.scriptVM.GetEnvironment ().Symbols;
			}

			return null;
		}

		/// <summary>
		/// 探索指定した文字列名の変数のデータを取得する
		/// </summary>
		/// <param name="pFieldName">シンボル名</param>
		/// <returns>シンボルが参照するデータ</returns>
		public static VarClass VariableGet ( string pFieldName , bool allowGetReservedVar = false )
		{
			if ( I == null ) {
				return null;
			}

			if ( I.scriptVM != null ) {
				var var = I.scriptVM.GetEnvironment ().Symbols;
				if ( var.ContainsKey ( pFieldName ) ) {

					// Reserved variables are returned only with allowGetReservedVar; otherwise the
					// access is logged and null is returned.
					if ( var[ pFieldName ].isReserved && !allowGetReservedVar ) {
						CoreDebug.LogError ( "[EXTERNAL] Accessing Reserved var is FORBIDDEN! FieldName: " + pFieldName , "red" );
						return null;
					}

					return var[ pFieldName ];
				} else {
					CoreDebug.LogError ( "[EXTERNAL] Variable not found!! FieldName: " + pFieldName , "red" );
				}
			}

			return null;
		}

		/// <summary>
		/// 指定したフィールド名に対応する変数の内容を書き換える
		/// </summary>
		/// <param name="pFieldName">変数名</param>
		/// <param name="value">上書きデータ（変数型一致が条件）</param>
		public static void VariableSetValue ( string pFieldName , System.Object value , bool allowGetReservedVar = false )
		{
			if ( I == null ) {
				return;
			}

			if ( I.scriptVM != null ) {
				var var = I.scriptVM.GetEnvironment ().Symbols;
				if ( var.ContainsKey ( pFieldName ) ) {

					if ( var[ pFieldName ].isReserved && !allowGetReservedVar ) {
						CoreDebug.LogError ( "[EXTERNAL] Accessing Reserved var is FORBIDDEN! FieldName: " + pFieldName , "red" );
						return;
					}

					// The value is stored only if VarClass.MatchType accepts it against the
					// current variable; otherwise the mismatch is logged.
					if ( VarClass.MatchType ( var[ pFieldName ] , value ) ) {
						var[ pFieldName ].varValue = value;
						CoreDebug.Log ( "[EXTERNAL] Variable (" + pFieldName + ") is overwriten externally!! New Value= " + value.ToString () , "cyan" );
					} else {
						CoreDebug.LogError ( "[EXTERNAL] Variable Type Mismatch!! Var(" + pFieldName + ")\n"
											 + var[ pFieldName ].varValue.ToString () + " :: " + value.ToString () , "red" );
					}

				} else {
					CoreDebug.LogError ( "[EXTERNAL] Variable not found!! FieldName: " + pFieldName , "red" );
				}
			}
		}

		/// <summary>
		/// 指定したフィールドに対応する変数を初期化処理に追加する
		/// </summary>
		/// <param name="pFieldName">変数名</param>
		/// <param name="value">変数の初期値</param>
		public static void VariableInit ( string pFieldName , System.Object value )
		{
			if ( I == null ) {
				return;
			}

			// The last value wins for each name; it is applied at the next RegisterParameters if
			// the script declares that name.
			I.varNamesToInit[ pFieldName ] = value;
		}

		public static bool VariableExist ( string pFieldName )
		{
			if ( I == null ) {
				return false;
			}

			var result = false;

			if ( I.scriptVM != null ) {
				var var = I.scriptVM.GetEnvironment ().Symbols;
				// Reports existence only, whether or not the variable is reserved.
				result = var.ContainsKey ( pFieldName );
			}

			return result;
		}

		/// <summary>
		/// 外部識別子タグとの紐づけデータを登録する
		/// </summary>
		/// <param name="pData">登録するデータ</param>
		public static void RegisterExternalData ( ExternalData pData )
		{
			if ( I == null ) {
				return;
			}

			// Keyed by tagname, so the latest registration for a tag wins.
			I.externDataList[ pData.tagname ] = pData;
			CoreDebug.Log ( "[CharagekiManager] Registered ExternalData : " + pData.tagname + " (" + pData.dataType + ")" , "cyan" );
		}

		/// <summary>
		/// 外部取得用データを取得する
		/// </summary>
		/// <param name="tagname"></param>
		/// <returns></returns>
		public static ExternalData GetExternalData ( string tagname )
		{
			if ( I == null ) {
				return null;
			}

			ExternalData data = null;
			// A missing tag is logged as a warning and returns null.
			I.externDataList.TryGetValue ( tagname , out data );
			if ( data == null ) {
				CoreDebug.LogWarning ( "[CharagekiManager] ExternalData not found: " + tagname , "yellow" );
			}

			return data;
		}

		public string RemoveCLanguageComment ( string source )
		{
			return Regex.Replace ( source , @"/\*.*?\*/" , string.Empty , RegexOptions.Singleline );
		}

		/// <summary>
		/// 入力待ちプロンプトの表示を切り替える
		/// </summary>
		/// <param name="value"></param>
		public void SetPromptActiveOnTheScene ( bool value )
		{
			// Reads the root through the static instance and expects a CharagekiMainScene on it.
			// The prompt stays hidden while SkipAllStatus is on.
			var root = I.rootObject;
			if ( null == root ) {
				return;
			}

			var scene = root.GetComponent<CharagekiMainScene> ();
			scene.PromptAnimation.SetActive ( value && !this.SkipAllStatus);
		}

		public void EnqueueLog ( string log )
		{
			// Nothing is recorded when the scene parameter has no log queue.
			if ( mainScene.SceneParameter.Log != null ) {
				mainScene.SceneParameter.Log.Enqueue ( log );
			}
		}

		public void SetSkipAllIntervalX2 ()
		{
			// Takes effect at the next SetInput(true) during skip-all.
			fSkipAllInterval = SkipAllIntervalX2;
		}

		public void SetSkipAllIntervalX3 ()
		{
			fSkipAllInterval = SkipAllIntervalX3;
		}
	}  // end of class CharagekiManager
}// end of namespace Minerel
