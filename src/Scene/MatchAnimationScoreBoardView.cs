/*
 * Plays the score-board part of a match replay, stepping through Context.GameData.innings one at a
 * time and driving the score board, situation panels, announcer, cut-ins and team-member chatter
 * balloons ("gaya"). Resume starts it: AnimationStart resets inningNum to -1, starts the balloon
 * loop and launches Proceed. Each Proceed pass advances one inning through its Inning.Sequence
 * states. It waits on the shared isAnimation flag, which the cut-in, pickup or live handler
 * clears, then starts the next pass. When the board reports finished, the innings run out or an
 * inning has IsNoAfter, MatchEnd sets isFinished two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UniRx;
using UnityEngine;

using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.Data;
using Minerel.Model.Master;
using Minerel.Tutorial;


namespace Minerel.Scene
{

// イニングをまたがる部分のアニメーションはここで処理する
public class MatchAnimationScoreBoardView : MonoBehaviour, IMatchAnimationComponent
{
	/// <summary>
	/// Inning index at or beyond which a tutorial match in the MatchPartAStart step leaves for the
	/// tutorial completion scene instead of playing the inning.
	/// </summary>
	private const int TutorialPartAChangeSceneInning = 17;
	#region reference
	[SerializeField]
	private FadeSprite fadeSprite;
	[SerializeField]
	private PickupAnimation pickup;
	#endregion


	#region IMatchAnimationComponent
	bool IMatchAnimationComponent.IsInitialized { get { return isInitialized; } }
	bool IMatchAnimationComponent.IsFinished { get { return isFinished; } }
	MatchAnimationScene.ViewMode IMatchAnimationComponent.ViewMode { get { return MatchAnimationScene.ViewMode.ScoreBoard; } }
	#endregion


	#region private
	private bool isInitialized = false;
	private bool isFinished = false;

	/// <summary>
	/// Index into Context.GameData.innings; AnimationStart sets it to -1 so the first increment in
	/// Proceed lands on 0.
	/// </summary>
	private int inningNum = 0;
	/// <summary>
	/// Handshake between Proceed and the per-inning animation: Proceed sets it true and waits until
	/// a handler sets it false again.
	/// </summary>
	private bool isAnimation = false;

	/// <summary>
	/// ガヤの1つが表示される時間
	/// </summary>
	private float balloonDisplayTime = 0;
	/// <summary>
	/// ガヤが切り替わる間隔
	/// </summary>
	private float nextBalloonIntervalTime = 0;
	/// <summary>
	/// 表示するガヤのインデックス配列
	/// </summary>
	private int[] balloonDisplayOrderArray;
	/// <summary>
	/// 表示しているガヤのインデックス
	/// </summary>
	private int currentDisplayBalloonIndex = 0;
	/// <summary>
	/// Handle to the running PlayGayaAnimationLoop, kept so a new inning, a pickup or the match end
	/// can stop it.
	/// </summary>
	private Coroutine playGayaAnimationLoopCoroutine; 
	/// <summary>
	/// Checked by StartGayaAnimation before each balloon, so clearing it ends balloon chains at
	/// their next step.
	/// </summary>
	private bool isPlayGaya = false;
	/// <summary>
	/// ガヤの連鎖の世代番号
	/// </summary>
	private int gayaGeneration = 0;

	/// <summary>
	/// Chatter lines for the current group; empty for group 0, in which case the localized default
	/// comment is shown.
	/// </summary>
	private List<MatchLiveEmotion> matchLiveEmotionList;

	// tutorial
	private LoadingScreen.Handler tutorialLoadingScreenHandler;
	#endregion


	#region mono
	private void Awake()
	{
		Debug.Log("[MatchAnimationScoreBoardView] Awake");
	}


	private void Start()
	{
		Debug.Log("[MatchAnimationScoreBoardView] Start");
	}
	#endregion


	#region public
	public void Prepare()
	{
		Debug.Log("[MatchAnimationScoreBoardView] Prepare");
		
		// Repeat calls do nothing once the first call has run.
		if (isInitialized)
		{
			return;
		}

		if (pickup != null)
		{
			pickup.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError( "pickup is null." );
		}
		// 1v1対戦用UIを表示する
		Context.UIParts.CutinString.SetActive(true);

		isInitialized = true;
	}
	#endregion


	#region private
	/// <summary>
	/// アニメーションスタート
	/// </summary>
	private void AnimationStart()
	{
		gameObject.SetActive(true);
		StartCoroutine(MemoryCleanUp());

		// Set to -1 rather than 0 because Proceed increments before use.
		inningNum = -1;
		Context.UIParts.Announcer.SayStartComment();

		InitGayaAnimation();
		currentDisplayBalloonIndex = 0;
		isPlayGaya = true;
		playGayaAnimationLoopCoroutine = StartCoroutine(PlayGayaAnimationLoop());

		StartCoroutine(Proceed());
	}

	private IEnumerator Proceed()
	{
		// イニング数を飛ばしたい場合は、先に設定して「inningNum++」を実行しない
		inningNum++;
		// Ends the match when the board reports finished or every inning has played; the balloon
		// loop is stopped first so no new chains begin.
		if (Context.ScoreBoardController.ScoreBoard.IsFinished || inningNum >= Context.GameData.innings.Count)
		{
			isPlayGaya = false;
			StopCoroutine(playGayaAnimationLoopCoroutine);

			MatchEnd();
			yield break;
		}
		Inning inning = Context.GameData.innings[ inningNum ];
		Context.ScoreBoardController.ScoreBoard.SetActiveEffect(inningNum);

		// チュートリアルコンプリートシーンに遷移する
		if (!TutorialData.GetTutorialFinished() && TutorialData.IsTutorialProgress(TutorialProgress.MatchPartAStart) && inningNum >= TutorialPartAChangeSceneInning)
		{
			// Tutorial exit: 0.5s pause, a 1s fade, a further 1.2s wait, then a loading screen
			// that OnDestroy hides, then the scene change with progress MatchPartACompleted.
			yield return new WaitForSeconds(0.5f);

			float fadeTime = 1f;
			if (fadeSprite != null)
			{
				fadeSprite.FadeStart(fadeTime);
			}
			yield return new WaitForSeconds(fadeTime + 0.2f);

			tutorialLoadingScreenHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
			if (tutorialLoadingScreenHandler != null)
			{
				tutorialLoadingScreenHandler.Show(LoadingScreen.ScreenType.TutorialWhite);
			}
			else
			{
				Debug.LogError("tutorialLoadingScreenHandler is null");
			}

			TutorialScene.Argument argument = new TutorialScene.Argument();
			argument.progress = TutorialProgress.MatchPartACompleted;
			TutorialScene.ChangeScene(argument, SceneOption.None);
			yield break;
		}

		// 状況情報を更新
		Context.UIParts.GameSituationLarge.SetInning(inning);
		Context.UIParts.GameSituationSmall.SetInning(inning);
		// The sequence value is set before each SetInning call, apparently so the board reflects
		// the current stage of the inning.
		inning.sequence = Inning.Sequence.Start;

		// 回数部分を更新する
		Context.ScoreBoardController.ScoreBoard.SetInning( inningNum, false );

		// リザルト
		if (inning.IsNoAfter)
		{
			isPlayGaya = false;
			StopCoroutine(playGayaAnimationLoopCoroutine);

			MatchEnd();
			yield break;
		}

		Context.UIParts.GameSituationSmall.SetGameSituation( inning.StartSituation );

		// チームの1番目が出てくるタイミングでふきだしを表示する
		if (inning.number % 2 == 1 && inning.IsTop)
		{
			StopCoroutine(playGayaAnimationLoopCoroutine);
			gayaGeneration++;
			InitGayaAnimation();
			currentDisplayBalloonIndex = 0;
			isPlayGaya = true;
			playGayaAnimationLoopCoroutine = StartCoroutine(PlayGayaAnimationLoop());
		}

		// 回数部分を更新する
		yield return new WaitForSeconds( 0.1f );
		inning.sequence = Inning.Sequence.BeforeAnimation;
		Context.ScoreBoardController.ScoreBoard.SetInning( inningNum, true );
		Context.UIParts.GameSituationSmall.SetGameSituation( inning.animationAtBat.beforeGameSituation );
		yield return new WaitForSeconds( 0.2f );

		// インニングアニメーション
		isAnimation = true;
		// Every branch of AnimationInternal must eventually clear isAnimation, or the WaitUntil
		// below never returns.
		AnimationInternal( inning );
		yield return new WaitUntil( () => !isAnimation );
		inning.sequence = Inning.Sequence.AfterAnimation;

		// 回数部分を更新する
		// 変化部分のSEはアニメーションが先に鳴らすので、スコアボード側では再生しないⅠ
		bool playSe = !( inning.animationType == AnimationType.Pickup && inning.isPlayerTurn );
		Context.ScoreBoardController.ScoreBoard.SetInning( inningNum, playSe );
		Context.UIParts.GameSituationSmall.SetGameSituation( inning.animationAtBat.afterGameSituation );
		yield return new WaitForSeconds( 0.1f );

		// 回数部分を更新する
		inning.sequence = Inning.Sequence.End;
		Context.ScoreBoardController.ScoreBoard.SetInning( inningNum, true );
		Context.UIParts.GameSituationSmall.SetGameSituation( inning.EndSituation );
		yield return new WaitForSeconds( 0.35f );

		// Continues with the next inning as a new coroutine instead of looping inside this one.
		StartCoroutine( Proceed() );
	}

	private void AnimationInternal(Inning inning)
	{
		if( inning.animationType == AnimationType.Cutin )
		{
			StartCutinAnimation(inning);
		}
		else if( inning.animationType == AnimationType.Pickup )
		{
			StartPickupAnimation(inning);
		}
		else
		{
			StartLiveAnimation(inning);
		}
	}

	private void StartCutinAnimation(Inning inning)
    {
        Context.UIParts.Announcer.SayAtBatResultComment(inning.animationAtBat);

		// 味方
		if (inning.IsPlayerTurn)
		{
			// 三振とアウトはスキップ
			if (inning.animationAtBat.result == SharedConstants.I.match.liveResult.defencedOut
				|| inning.animationAtBat.result == SharedConstants.I.match.liveResult.strikeout
				|| inning.animationAtBat.result == SharedConstants.I.match.liveResult.tagUp)
			{
				isAnimation = false;
				return;
			}
		}
		// 敵
		else
		{
			// 相手の攻撃ではアウトと三振の時だけカットインを見せる
			if (inning.animationAtBat.result != SharedConstants.I.match.liveResult.defencedOut
				&& inning.animationAtBat.result != SharedConstants.I.match.liveResult.strikeout)
			{
				isAnimation = false;
				return;
			}
		}

        // isAnimation is cleared only when the cut-in finishes, which releases Proceed.
        StartSmallCutin(
			inning,
				()=>
				{
					isAnimation = false;
					ExecuteUnloadUnusedAssets(inning);
				} );
    }

	private void StartPickupAnimation(Inning inning)
	{
		// Pickups run full screen, so balloons, team members, announcer and later the camera,
		// small panel and board are hidden and RestartScoreBoardAnimation restores them.
		isPlayGaya = false;
		StopCoroutine(playGayaAnimationLoopCoroutine);

		Context.UIParts.TeamMember.SetActive( false );
		Context.UIParts.Announcer.Reset();
		Context.UIParts.Announcer.SetActive( false );
		Context.ScoreBoardController.ScoreBoard.SetAnimationEffect(inningNum);

		StartLargeCutin( inning,
			() =>
			{
				if (pickup != null)
				{
					Context.Cameras.SetActiveCutinCamera(false);
					Context.UIParts.GameSituationSmall.SetActive(false);
					Context.ScoreBoardController.ScoreBoard.SetActive(false);
					pickup.SetUp(inning.animationScene, inning.animationAtBat);
					pickup.PlayAnimation(
						()=>
						{
							Context.Cameras.SetActiveCutinCamera(true);
							Context.UIParts.GameSituationSmall.SetActive(true);
							Context.ScoreBoardController.ScoreBoard.SetActive(true);
							RestartScoreBoardAnimation(inning);
						} );
				}
				else
				{
					Debug.LogError( "pickup is null." );
					// Without a pickup object the restore still runs, so Proceed is not left
					// waiting.
					RestartScoreBoardAnimation(inning);
				}
			} );
	}

	/// <summary>
	/// Releases Proceed by clearing isAnimation and restarts the balloon loop from index 0 with the
	/// current group settings.
	/// </summary>
	private void RestartScoreBoardAnimation(Inning inning)
	{
		ExecuteUnloadUnusedAssets(inning);

		Context.ScoreBoardController.ScoreBoard.SetActiveEffect(inningNum);
		isAnimation = false;
		currentDisplayBalloonIndex = 0;
		isPlayGaya = true;
		Context.UIParts.TeamMember.HideAllBalloons();
		Context.UIParts.TeamMember.SetActive( true );
		Context.UIParts.Announcer.SetActive( true );
		playGayaAnimationLoopCoroutine = StartCoroutine(PlayGayaAnimationLoop());
	}

	/// <summary>
	/// キャッシュしたUIイラストの破棄処理を実行する
	/// </summary>
	/// <param name="inning"></param>
	private void ExecuteUnloadUnusedAssets(Inning inning)
	{
		// The cut-in shows the batter on the player's turn and the pitcher otherwise, so that
		// member's id is the one released.
		ulong batterMemberId = 0;
		if(inning.IsPlayerTurn)
		{
			batterMemberId = inning.animationAtBat.batter.memberId;
		}
		else
		{
			batterMemberId = inning.animationAtBat.pitcher.memberId;
		}
		// cutinCharacterIdList acts as a use count: Remove drops one occurrence, and cleanup runs
		// only when the id no longer appears at all.
		if( Context.GameData.cutinCharacterIdList.Contains(batterMemberId) )
		{
			Context.GameData.cutinCharacterIdList.Remove(batterMemberId);
			if( !Context.GameData.cutinCharacterIdList.Contains(batterMemberId) )
			{
				StartCoroutine(MemoryCleanUp());
			}
		}
	}

	private static IEnumerator MemoryCleanUp()
	{
		// Waits for Unity to unload assets with no remaining references before forcing a managed
		// garbage collection.
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void StartLiveAnimation(Inning inning)
	{
		// Live innings have no animation to wait for, so Proceed resumes at once.
		isAnimation = false;

		// 敵のチャンス演出の時は、ここでコメントをしない
		if( !inning.IsPlayerTurn
			&& inning.IsScored
			&& (inning.animationAtBat.result == SharedConstants.I.match.liveResult.defencedOut
			|| inning.animationAtBat.result == SharedConstants.I.match.liveResult.strikeout
			|| inning.animationAtBat.result == SharedConstants.I.match.liveResult.tagUp))
		{
			return;
		}

		Context.UIParts.Announcer.SayAtBatResultComment(inning.animationAtBat);
	}


	#region Gaya

	/// <summary>
	/// ガヤアニメーションの初期化
	/// </summary>
	private void InitGayaAnimation()
	{
		int groupId = GetGroupIdByDifferenceScore();
		currentDisplayBalloonIndex = 0;
		// グループ0（負け時）のデフォルト値
		float[] balloonDisplayTimeList = {2.0f, 1.5f, 2.5f, 1.5f, 2.0f, 2.0f, 2.0f};
		float[] nextBalloonIntervalTimeList = {1.2f, 0.3f, 0.3f, 0.6f, 0.6f, 1.2f, 1.2f};
		int[] allMemberBalloonCountList = {3, 9, 9, 5, 5, 3, 3};

		// ガヤデータ取得
		if(groupId != 0 && Master.MatchLiveEmotion != null)
		{
			matchLiveEmotionList = Master.MatchLiveEmotion.Where(a => a.groupId == groupId).ToList();
		}
		else
		{
			matchLiveEmotionList = new List<MatchLiveEmotion>();
		}

		// 負け時のグループとスコアが離れた時のグループが一致する場合は、負け判定でガヤの表示をする。
		//ここまでの値を閾値として、敵味方のスコアが離れた時のガヤグループが決まるので、負けは必ずグループを一つ下げる。
		if (Context.ScoreBoardController.ScoreBoard.CheckLosing(Context.GameData.isBatFirst)) {
			groupId = 0;
		}

		// ガヤごとの基本表示時間
		balloonDisplayTime = balloonDisplayTimeList[0];
		if( balloonDisplayTimeList.Length > groupId )
		{
			balloonDisplayTime = balloonDisplayTimeList[groupId];
		}
		// ガヤときりかえる間隔
		nextBalloonIntervalTime = nextBalloonIntervalTimeList[0];
		if( nextBalloonIntervalTimeList.Length > groupId )
		{
			nextBalloonIntervalTime = nextBalloonIntervalTimeList[groupId];
		}
		// 表示ガヤ数
		int displayBallonCount = allMemberBalloonCountList[0];
		if( allMemberBalloonCountList.Length > groupId )
		{
			displayBallonCount = allMemberBalloonCountList[groupId];
		}

		// 非表示配列下読み込み
		int[] numList = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
		// Fisher–Yates shuffle of the nine balloon slots 0–8, giving each order the same chance.
		System.Random r = new System.Random();
		int n = numList.Length;
		while (n > 1) {
			n--;
			int k = r.Next(n + 1);
			int val = numList[k];
			numList[k] = numList[n];
			numList[n] = val;
		}

		// 選択を抽出
		balloonDisplayOrderArray = new int[displayBallonCount];
		// Takes the first displayBallonCount shuffled slots; the break caps reading at nine, and
		// any later entries stay 0.
		for (int i = 0; i < displayBallonCount; i++) {
			if (numList.Length <= i) {
				break;
			}
			balloonDisplayOrderArray[i] = numList[i];
		}
	}

	private IEnumerator PlayGayaAnimationLoop()
	{
		while(true)
		{
			// Increments before use, so the first balloon uses index 1. With 3 balloons: indices 1
			// and 2, then 3 wraps to 0, that balloon starts and the loop stops, leaving three
			// self-repeating chains.
			currentDisplayBalloonIndex++;
			if( balloonDisplayOrderArray.Length <= currentDisplayBalloonIndex )
			{
				currentDisplayBalloonIndex = 0;
				StopCoroutine(playGayaAnimationLoopCoroutine);
			}
			// キャラクター表示
			StartCoroutine(StartGayaAnimation());
			// The interval only spaces the start of each chain; each chain's own display time sets
			// how often it repeats.
			yield return new WaitForSeconds( nextBalloonIntervalTime );
		}
	}

	private IEnumerator StartGayaAnimation()
	{
		if( !isPlayGaya )
		{
			yield break;
		}
		// Captures the generation so a rebuild during the wait ends this chain instead of letting
		// it continue with new settings.
		int generation = gayaGeneration;

		string commentStr = NonMonoSingleton<Localize>.I.Get("MatchAnimationDefaultGaya");
		if (matchLiveEmotionList.Count > 0) {
			int listIndex = UnityEngine.Random.Range(0, matchLiveEmotionList.Count);
			commentStr = matchLiveEmotionList[listIndex].message;
		}

		// キャラ表示
		int index = balloonDisplayOrderArray[currentDisplayBalloonIndex];
		Context.UIParts.TeamMember.SetComment(index, commentStr);
		// 表示時間
		yield return new WaitForSeconds( balloonDisplayTime );
		if( generation != gayaGeneration )
		{
			yield break;
		}

		// 次表示
		StartCoroutine(StartGayaAnimation());
	}

	private int GetGroupIdByDifferenceScore()
	{
		// A negative difference is clamped to 0 before lookup.
		int differenceScore = Context.ScoreBoardController.ScoreBoard.GetScoringDifference(Context.GameData.isBatFirst);
		if(differenceScore < 0)
		{
			// 勝ち負け時の「0」グループ指定を変える際はここの閾値を変更すること。
			differenceScore = 0;
		}
		if (Master.MatchLiveEmotionGroup == null)
			return 0;
		// Picks the first group whose inclusive range pointDiffFrom..pointDiffTo holds the
		// difference, e.g. 3 matches a 2..4 row; no match gives the default 0.
		return Master.MatchLiveEmotionGroup.Where(a => a.pointDiffFrom <= differenceScore && !(a.pointDiffTo < differenceScore)).Select(a => a.groupId).FirstOrDefault();
	}

	#endregion

	/// <summary>
	/// 試合終了時の処理
	/// </summary>
	private void MatchEnd()
	{
		Context.UIParts.Announcer.SayEndComment();

		// Sets isFinished two seconds after the end comment; AddTo(this) disposes the timer when
		// this component is destroyed, so it never fires on a destroyed object.
		Observable
				.Timer( TimeSpan.FromSeconds( 2.0 ) )
				.Subscribe( _ =>
					{
						isFinished = true;
					} )
				.AddTo( this );
	}

	private void StartSmallCutin(Inning inning, Action callback=null)
	{
		// The callback still runs on bad input, so the caller's isAnimation reset is not lost.
		if( inning == null || inning.animationAtBat == null )
		{
			Debug.LogError( "inning or animationAtBat is null." );
			if( callback != null )
			{
				callback();
			}
			return;
		}

		ulong playerId = 0;
		if( inning.isPlayerTurn )
		{
			playerId = inning.animationAtBat.batter.memberId;
		}
		else
		{
			playerId = inning.animationAtBat.pitcher.memberId;
		}

		Member player = null;
		// The member is looked up only in the player team; if it is not found, the character data
		// is left unchanged and the animation still runs.
		player = Context.GameData.playerTeam.GetMember(playerId);
		if (player != null)
		{
			Context.UIParts.CutinSmall.SetCharaData(player.character);
		}

		// 結果の文字列を設定
		Context.UIParts.CutinString.SetAtBatResult( inning.animationAtBat.result );
		Context.UIParts.CutinSmall.StartAnimation(callback);
	}

	private void StartLargeCutin(Inning inning, Action callback=null)
	{
		if( inning == null || inning.animationAtBat == null )
		{
			Debug.LogError( "inning or animationAtBat is null." );
			if( callback != null )
			{
				callback();
			}
			return;
		}

		ulong playerId = 0;
		if( inning.isPlayerTurn )
		{
			playerId = inning.animationAtBat.batter.memberId;
		}
		else
		{
			playerId = inning.animationAtBat.pitcher.memberId;
		}

		// player may be null here and is passed on unchecked.
		Member player = Context.GameData.playerTeam.GetMember(playerId);

		Context.UIParts.CutinLarge.SetCutinMemberData( player, inning.isPlayerTurn );
		Context.UIParts.CutinLarge.SetGameSituation( inning.animationAtBat );
		Context.UIParts.CutinLarge.StartAnimation(callback);

		PersistentSingleton<AudioManager>.I.PlaySe("se_018"); // PV037
		PersistentSingleton<AudioManager>.I.PlaySe("se_026"); // PUパートからのカットイン入り
	}
	#endregion


	#region Callback
	/// <summary>
	/// 別の画面から戻るタイミングで呼ばれる
	/// </summary>
	public void Resume()
	{
		Debug.Log("[MatchAnimationScoreBoardView] Resume");
		// Clearing isFinished first prevents an earlier finish from being reported after the
		// replay restarts.
		isFinished = false;
		AnimationStart();
	}

	/// <summary>
	/// モードに遷移した時にコールされるメソッド 入場時
	/// </summary>
	public void OnModeEnter()
	{
		// Shows the cameras, announcer, small situation panel, team members and cut-in text, and
		// hides the large situation, player status, today's performance and personal skill panels.
		Context.Cameras.SetActiveAll(true);
		Context.UIParts.Announcer.SetActive(true);
		Context.UIParts.GameSituationLarge.SetActive(false);
		Context.UIParts.GameSituationSmall.SetActive(true);
		Context.UIParts.PlayerStatus.SetActive(false);
		Context.UIParts.TeamMember.SetActive(true);
		Context.UIParts.TodaysPerformance.SetActive(false);
		// 個人技UI
		Context.UIParts.PersonalSkillList.SetActive(false);
		// 1v1対戦用UIを表示する
		Context.UIParts.CutinString.SetActive(true);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// モードに遷移した時にコールされるメソッド 退場時
	/// </summary>
	public void OnModeExit()
	{
		gameObject.SetActive(false);
	}

	public void OnDestroy()
	{
		// Hides the loading screen opened by the tutorial exit in Proceed, if one was shown.
		if (tutorialLoadingScreenHandler != null)
		{
			tutorialLoadingScreenHandler.Hide();
		}
	}
	#endregion
}

}
