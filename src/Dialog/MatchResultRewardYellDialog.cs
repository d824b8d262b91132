/*
 * Shows yell rewards after a match, one page at a time. Show stores the scene argument, and
 * SetYellReward fills the message with the highest reward threshold reached. It also fills the
 * notice, draws page zero and wires the button. ShowYellReward then activates the container.
 * yellRewardPage is shared state: each press advances it, and SetYellReward_ draws that page's
 * rewards into the fixed icon positions; a press past the last page closes with true. At one
 * tutorial step, a commentary sequence and a guide finger take over the button and end by hiding
 * the dialog and starting another scene's tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Scene;
using Minerel.Scene.MatchResult;
using Minerel.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Master.Character;
using CinderellaMatchPointReward = Minerel.Model.Master.CinderellaMatchPointReward;
using EventPointReward = Minerel.Model.Master.EventPointReward;
using UniRx;

namespace Minerel.Dialog
{
    /// <summary>
    /// 試合リザルトイエルリワードダイアログ
    /// </summary>
    public class MatchResultRewardYellDialog : DialogBase<MatchResultRewardYellDialog,MatchResultScene.Argument, bool>
	{
		// チュートリアルでコメント表示まで待機するディレイ
		private const float TutorialDelay = 4f;
		
		/// <summary>
		/// ギフトダイアログアイコンのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject prefabGiftableObjectIcon = null;

		/// <summary>
		/// イエルのコンテナーオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject gameObjectYellReward = null;

		/// <summary>
		/// イエルのアイコンの表示ポジション
		/// </summary>
		[SerializeField]
		GameObject[] yellItemPositions = null;

		/// <summary>
		/// イエルの量のテキスト
		/// </summary>
		[SerializeField]
		Text yellRewardMessage = null;      //もっと応援してポイントをあげて

		/// <summary>
		/// イエル理由のテキスト
		/// </summary>
		[SerializeField]
		Text yellRewardNotice = null;       //応援ありがとうございます

		/// <summary>
		/// イエルリワード送り/終了確定ボタン
		/// </summary>
		[SerializeField]
		Button yellRewardButton = null;

		/// <summary>
		/// イエルリワード送り/終了確定ボタンテキスト
		/// </summary>
		[SerializeField]
		Text yellRewardButtonText = null;

		/// <summary>
		/// イエルリワードのページ
		/// </summary>
		int yellRewardPage = 0;

		/// <summary>
		/// 試合リザルトシーン変数
		/// </summary>
		MatchResultScene.Argument argument = null;

		/// <summary>
		/// ダイアログを開く時の引数
		/// </summary>
		/// <param name="arg"></param>
		public override void Show(MatchResultScene.Argument arg)
		{
			this.argument = arg;
			if (this.argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}
            // Runs before the container is shown, so texts and page zero are ready when it
            // appears.
            SetYellReward();                // 勝利した側はイエル表示ダイアログを準備する
            ShowYellReward(true);           // イエルを報酬を表示
		}

		/// <summary>
		/// Android向けのバックキーが推された際の動作を記述する.
		/// </summary>
		public override void OnBackEvent()
		{
			if (TutorialData.GetTutorialFinished() == false)
			{
				// チュートリアル未終了の場合はバックキーで閉じない
				return;
			}
			
			if (yellRewardButton == null)
			{
				Debug.LogError("yellRewardButton is null");
				return;
			}
			// The back key behaves as a button press: it advances a page or closes, and acts only
			// while the button is interactable.
			if (yellRewardButton.interactable) YellRewardButtonClick();
		}

		/// <summary>
		/// マッチリザルトイエル報酬ダイアログの表示/非表示を切り替える
		/// </summary>
		/// <param name="value"></param>
		void ShowYellReward(bool value)
		{
			if (gameObjectYellReward == null)
			{
				Debug.LogError("gameObjectYellReward is null");
			}
			else
			{
				gameObjectYellReward.SetActive(value);
			}

			// Starts the tutorial only when showing, so the hide call made from inside the
			// tutorial does not start it again.
			if (TutorialData.IsTutorialProgress(TutorialProgress.MatchPartBCompleted) == true)
			{
				if (value == true)
				{
					ShowTutorialPartB16();
				}
			}
		}
		
		/// <summary>
		/// Disabling the Button component blocks presses while commentary plays. It is enabled
		/// again only after the commentary dialog emits.
		/// </summary>
		private void ShowTutorialPartB16()
		{
			// PartB16：マッチリザルト（着用効果表示）
            yellRewardButton.enabled = false;
            List<CommentaryData> list = new List<CommentaryData>();
            list.Add(new CommentaryData("match_9b_1"));
            list.Add(new CommentaryData(5, CommentaryPattern.Image));
            list.Add(new CommentaryData("match_9b_2"));
            list.Add(new CommentaryData("match_9b_3"));
            list.Add(new CommentaryData("match_9b_4"));
            list.Add(new CommentaryData("match_9b_5"));
            list.Add(new CommentaryData("match_9b_6", CommentaryPattern.String, false));
            list.Add(new CommentaryData("match_9b_7", CommentaryPattern.String, false));

			// The emitted value is ignored. Completion re-enables the button and opens a guide
			// finger pointing down at it.
			TutorialCommentaryDialog.OpenAsObservableWithDelay(list, MatchResultRewardYellDialog.TutorialDelay).Subscribe(delegate(bool b)
			{
                yellRewardButton.enabled = true;
                GuideFingerData guideFingerData = new GuideFingerData();
                guideFingerData.target = yellRewardButton.gameObject;
                guideFingerData.direction = GuideFingerData.Direction.Down;

                // When the finger dialog emits, the container is hidden and the character
                // awakening tutorial is started.
                TutorialGuideFingerDialog.OpenAsObservable(guideFingerData).Subscribe(delegate (UniRx.Unit onClicked)
                {

                    ShowYellReward(false);
                    CharacterAwakeningScene.ChangeTutorial();

                });

            });
        }


		/// <summary>
		/// 勝利した側はイエル量とイエル理由のテキストを準備する
		/// </summary>
		void SetYellReward()
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}
			if(argument.result == null)
			{
				Debug.LogError("argument.result is null");
				return;
			}
			if (argument.result.yellRewards == null)
			{
				Debug.LogError("argument.result.yellRewards is null");
				return;
			}
			
			// 1試合あたりの応援取得量を表示する.
			string cinderellaMesssage = "MatchResultYellRewardMessageCinderella";
			string eventMessage = "MatchResultYellRewardMessageEvent";
			// The message key follows the match type, while the number shown depends on whether an
			// event id is set.
			string message = argument.matchType == Match.MatchCommon.MatchType.CinderellaMatch ? cinderellaMesssage : eventMessage;

			if (yellRewardMessage == null)
			{
				Debug.LogError("yellRewardMessage is null");
			}
			else
			{
				// 応援のマスターデータ取得より、総ポイント獲得量からリワードを表示する.

				// 全デッキ応援ポイント.
				var list = Minerel.Manager.Master.CinderellaMatchPointReward.Where(a => a.youthRank == Manager.Player.User.Get.user.youthRank)
					.Select(a => a.requireTotalYell)
					.Where(a => a <= Manager.Player.User.Get.user.yell)
					.OrderByDescending(a => a);
				// Takes the thresholds for the player's youth rank that the current yell total has
				// reached, highest first. FirstOrDefault gives the top threshold, or 0 when none
				// is reached. For example, thresholds 100, 300 and 500 with 350 yell give 300.
				int cinderellaPoint = list.FirstOrDefault();// 全デッキ着用した獲得者の応援ポイント.

				// バトル応援ポイント.
				int eventPoint = 0;
				if (argument.eventId != null)
				{
					// The cast truncates the pre-match total before the gain is added. For
					// example, 1200.7 plus a gain of 150 compares thresholds against 1350.
					var battleList = Minerel.Manager.Master.EventPointReward
						.Where(a => a.eventId == argument.eventId)
						.Select(a => a.requireTotalYell)
						.Where(a => a <= ((int) argument.preEventTotalEvaluationPoint + argument.result.gainYell)) //  試合前の合計ポイント + 今回の獲得x応援ポイント
						.OrderByDescending(a => a);
					// Stays 0 when no event threshold has been reached yet.
					eventPoint = battleList.FirstOrDefault();// バトル応援ポイントのリワード.
				}

				int viewPoint = argument.eventId != null ? eventPoint : cinderellaPoint;    // 表示する応援ポイント.

				yellRewardMessage.text = string.Format(Localize.I.Get(message), viewPoint);
			}

			if (yellRewardNotice == null)
			{
				Debug.LogError("yellRewardNotice is null");
			}
			else
			{
				yellRewardNotice.text = string.Format(Localize.I.Get("MatchResultYellRewardNotice"));
			}
			// yellRewardPage is still 0 at this point, so this draws the first page.
			SetYellReward_();
			if (yellRewardButton == null)
			{
				Debug.LogError("yellRewardButton is null");
				return;
			}
			yellRewardButton.OnOneClick(() => YellRewardButtonClick());
		}

		/// <summary>
		/// ボタンクリック時
		/// </summary>
		void YellRewardButtonClick()
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}
			// The page advances first, and the new value decides whether to draw or close. With 3
			// positions and 7 rewards, presses go to pages 1 and 2; the third press sets page 3,
			// and since 9 is not below 7, the dialog closes with true.
			yellRewardPage++;
			if(yellItemPositions == null)
			{
				Debug.LogError("yellItemPositions is null");
			}
			// When the positions are missing, a press closes straight away.
			if (yellItemPositions != null && yellRewardPage * yellItemPositions.Length < argument.result.yellRewards.Count)
			{
				foreach(GameObject yellItemPosition in yellItemPositions)
				{
					// Removes the first child of each position, which is the icon from
					// SetRewardIcon when the position holds nothing else.
					Transform target = yellItemPosition.transform.GetChild(0);
					if(target == null)
					{
						Debug.LogError("target is null");
						continue;
					}
					GameObjectUtil.Destroy(target.gameObject);
				}
				// Redraws with the advanced page; the button text is updated there as well.
				SetYellReward_();
			}
			else
			{
				Close(true);
			}
		}

		/// <summary>
		/// イエルリワード送りアイコン設定
		/// </summary>
		void SetYellReward_()
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}
			if (argument.result == null)
			{
				Debug.LogError("argument.result is null");
				return;
			}
			if (argument.result.yellRewards == null)
			{
				Debug.LogError("argument.result.yellRewards is null");
				return;
			}
			if (yellItemPositions == null)
			{
				Debug.LogError("yellItemPositions is null");
				return;
			}
			// Keeps the rewards whose list index lies in the current page. For example, page 1
			// with 3 positions keeps indices 3 to 5.
			List<MatchReward> rewards = argument.result.yellRewards
				.Where((MatchReward item, int index) =>
				{
					return IsYellRewardTarget(index, yellRewardPage, yellItemPositions.Length);
				}
				)
				.ToList();
			SetRewardIcon(rewards, yellItemPositions);
			YellRewardButtonTextSet(yellRewardPage, yellItemPositions.Length);
		}

		/// <summary>
		/// yellReward対象かの判定
		/// </summary>
		/// <param name="index"></param>
		/// <param name="page"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		private static bool IsYellRewardTarget(int index, int page, int length)
		{
			// Half-open range from page × length up to (page + 1) × length; a length of 0 selects
			// nothing.
			return page * length <= index && index < (page + 1) * length;
		}

		/// <summary>
		/// yellReward送りボタン文字列設定
		/// </summary>
		void YellRewardButtonTextSet(int page, int length)
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}
			if (argument.result == null)
			{
				Debug.LogError("argument.result is null");
				return;
			}
			if (argument.result.yellRewards == null)
			{
				Debug.LogError("argument.result.yellRewards is null");
				return;
			}
			// Shows Next while rewards remain beyond this page. With 3 positions and 7 rewards,
			// pages 0 and 1 say Next, and page 2 says OK because 9 is not below 7.
			if ((page + 1) * length < argument.result.yellRewards.Count)
			{
				if (yellRewardButtonText == null)
				{
					Debug.LogError("yellRewardButtonText is null");
					return;
				}
				yellRewardButtonText.text = string.Format(Localize.I.Get("MatchResultYellRewardButtonNext"));
			}
			else
			{
				if (yellRewardButtonText == null)
				{
					Debug.LogError("yellRewardButtonText is null");
					return;
				}

				yellRewardButtonText.text = string.Format(Localize.I.Get("MatchResultYellRewardButtonOk"));
			}

		}

		/// <summary>
		/// リワードのアイコンを設置
		/// </summary>
		/// <param name="rewards"></param>
		/// <param name="positions"></param>
		void SetRewardIcon(List<MatchReward> rewards, GameObject[] positions)
		{
            if (positions == null)
            {
                Debug.LogError("positions is null");
                return;
            }
			if(this.prefabGiftableObjectIcon == null)
			{
				Debug.LogError("prefabGiftableObjectIcon is null");
				return;
			}
			if (rewards == null)
			{
				Debug.LogError("rewards is null");
				return;
			}
			int rewardCount = rewards.Count;
			int index = 0;
			foreach(GameObject position in positions)
			{
				// A missing position stops placement, so later positions stay empty.
				if (position == null) break;
				// A short last page leaves the remaining positions empty.
				if (rewardCount <= index) break;
				// index is below rewardCount here, so the modulo leaves it unchanged.
				MatchReward reward = rewards[index % rewardCount];

				GameObject icon = GameObjectUtil.Instantiate(prefabGiftableObjectIcon, position.transform);
				icon.GetComponent<GiftableObjectIcon>().Set(reward.giftableType, reward.giftableId, reward.quantity, false);
				icon.SetActive(true);
				index++;
			}
		}
	}
}
