/*
 * Runs the order composition scene, where the player's up-to-12-slot team order is viewed, edited
 * and saved. SceneStart picks one of three modes: the tutorial order with a commentary dialog, a
 * display of an opponent's order padded to 12 slots with some objects hidden, or the player's own
 * order loaded over the network. The shared MyOrder holds the current order together with its
 * origin values from when it was built. Unmask folds in results that other screens leave in
 * TempDataManager. Back and global-menu actions ask for confirmation while edits are unsaved, and
 * SaveOrder sends a pitcher-turn-completed copy of the order to the server.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using Minerel.Tutorial;

namespace Minerel.Scene
{
	[SceneManifest("OrderComposition")]
	public class OrderCompositionScene : SceneBase<OrderCompositionScene, OrderCompositionScene.Argument>
	{
		public class Argument
		{
			public EnemyOrder enemyOrder;
			public FromScene fromSceme;
			public enum FromScene
			{
				OrderOrganiztion, CharacterMenu, MatchConfimation
			}
		}

		[SerializeField]
		private OrderOrganization orderOrganization = null;
		[SerializeField]
		private GameObject orderSaveAnimation = null;
		[SerializeField]
		private GameObject orderSaveRaycastBlocker = null;
		[SerializeField]
		private CommonHeader header = null;
		[SerializeField]
		private List<GameObject> unnecessaryForEnemyOrder = null;
		[SerializeField]
		private List<GameObject> displayForEnemyOrder = null;

		/// <summary>
		/// Passed to ShowApiErrorDialog when saving fails; the value is used as it stands.
		/// </summary>
		static readonly List<int> HandlingErrorCodes = new List<int>() { 70000 };

		/// <summary>
		/// Starts as an empty order with captain 0 until SetOrder, SetTutorialOrder or Unmask
		/// replaces it.
		/// </summary>
		MyOrder myOrder = new MyOrder(new List<TeamCharacter>(), 0);
		public MyOrder MyOrder { get { return this.myOrder; } set { this.myOrder = value; } }

		public override void SceneStart(Argument arg)
		{
			base.SceneStart();

			if (!TutorialData.GetTutorialFinished())
			{
				// チュートリアルオーダー用のデータを設定
				SetTutorialOrder();

				var commentaryArgs = new List<CommentaryData>();
				commentaryArgs.Add(new CommentaryData("order1", CommentaryPattern.String, true));
				commentaryArgs.Add(new CommentaryData(4, CommentaryPattern.Image, true, true));
				commentaryArgs.Add(new CommentaryData("order2", CommentaryPattern.String, true));
				commentaryArgs.Add(new CommentaryData("order3", CommentaryPattern.String, true));
				commentaryArgs.Add(new CommentaryData("order4", CommentaryPattern.String, true));
				commentaryArgs.Add(new CommentaryData("order5", CommentaryPattern.String, true));
				commentaryArgs.Add(new CommentaryData("order6", CommentaryPattern.String, true));
				TutorialCommentaryDialog.OpenAsObservable(commentaryArgs).Subscribe(_ => {
                    this.orderOrganization.TutorialB();
				});
				// Returning here skips the back-button and global-menu overrides below, so the
				// tutorial keeps the header's default handlers.
				return;
			}
			else if (arg != null && arg.enemyOrder != null)
			{
				SetEnemyOrder(arg.enemyOrder);
				if (arg.fromSceme == OrderCompositionScene.Argument.FromScene.MatchConfimation)
				{
					// ローカライズ対応
					this.header.SetTitle("OpponentOrderConfirm");
				}
				// Also returns early, so an opponent's order has no unsaved-change check on
				// leaving.
				return;
			}
			else
			{
				if (arg != null && arg.fromSceme == OrderCompositionScene.Argument.FromScene.MatchConfimation)
				{
					// ローカライズ対応
					this.header.SetTitle("OrderChange");
				}
				// 通常通りオーダーを設定
				var taskList = new List<ApiTask>()
				{
					new UserTask(),
					new CharactersTask(),
					new OrderTask()
				};

				var taskListInfo = new NetworkManager.TaskListInfo(taskList);
				// Runs only after the user, character and order tasks have all succeeded;
				// SetComponent(null) selects the player's own order, unlike SetEnemyOrder, which
				// passes the opponent's.
				taskListInfo.OnSuccess += () =>
				{
					this.SetOrder();
					orderOrganization.SetComponent(null);
				};
				NetworkManager.I.Connect(taskListInfo);
			}

			this.header.CommonBackButton.OverrideBackButtonEvent = CheckBackAction;
			var globaButton = this.header.GlobalMenuButton;
			
			globaButton.OverrideGlobalMenuButtonEvent = () =>
			{
				if (!orderOrganization.GetModified())
					GlobalMenuDialog.Open();
				else
				{
					var argument = SetConfirmDialog();
					OkCancelDialog.OpenAsObservable(argument).Subscribe(result =>
					{
						if (result)
						{
							// 元のデータに戻す
							var order = Player.Team.Get.order;
							// Edits are discarded by writing the origin members back into the
							// player's stored order, filtering out id 0 entries, which are the
							// empty slots this scene pads with.
							order.characters = this.myOrder.GetOriginMemberList().FindAll(
								c => { return c.id != 0; });
							GlobalMenuDialog.Open();
						}
					});
				}
			};
		}

		public override void SceneBackKeyDelegate()
		{
			this.CheckBackAction();
		}

		private void CheckBackAction()
		{
			// While auto composition is running, back input is ignored entirely rather than
			// queued.
			if(this.orderOrganization.AutoCompositionIsCaluculating)
				return;

			if (!orderOrganization.GetModified())
			{
				StartCoroutine(BackScene1f());
			}
			else
			{
				var argument = SetConfirmDialog();
				OkCancelDialog.OpenAsObservable(argument).Subscribe(result =>
				{
					if (result)
					{
						// 元のデータに戻す
						var order = Player.Team.Get.order;
						order.characters = this.myOrder.GetOriginMemberList().FindAll(
							c => { return c.id != 0; });
						StartCoroutine(BackScene1f());
					}
				});
			}
		}

		/// <summary>
		/// 受け取った敵オーダーをを適応し、使用機能を制限する
		/// </summary>
		/// <param name="enemyOrder">Enemy order.</param>
		void SetEnemyOrder(EnemyOrder enemyOrder)
		{
			foreach (var g in unnecessaryForEnemyOrder)
			{
				g.SetActive(false);
			}

			foreach (var g in displayForEnemyOrder)
			{
				g.SetActive(true);
			}

			// Fills missing batting orders with empty id 0 characters at index i-1. For example,
			// slots 1 to 9 present gives inserts at indices 9, 10 and 11, for 12 entries.
			for (int i = 1; i <= 12; i++)
			{
				if (enemyOrder.characters.Select(a => a.battingOrder).Contains(i))
					continue;
				var teamCharacter = new EnemyCharacter();
				teamCharacter.id = 0;
				teamCharacter.battingOrder = i;
				teamCharacter.position = 0;
				teamCharacter.pitcherTurn = 0;
				teamCharacter.characterId = 0;

				enemyOrder.characters.Insert(i - 1, teamCharacter);
			}

			// Anything beyond 12 entries is dropped, keeping the first 12 in list order.
			if (enemyOrder.characters.Count > 12)
			{
				var list = new List<EnemyCharacter>();
				list.AddRange(enemyOrder.characters.GetRange(0, 12));
				enemyOrder.characters = list;
			}

			orderOrganization.SetComponent(enemyOrder);
		}

		void SetTutorialOrder()
		{
			var playerOrder = TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderB);

			// Only logs; execution continues and Player.Team.Set still receives the value.
			if (playerOrder == null)
				Debug.LogError("チュートリアル用オーダーデータがありません");

			// 自分のオーダーとして設定
			Player.Team.Set(playerOrder);
			MyOrder = Player.Team.Get.order.CreateMyOrder();
			// Unlike SetOrder, the tutorial path computes the team grade points immediately.
			MyOrder.CalculateTeamGradePoint();

			orderOrganization.SetComponent(null);
		}

		public override void Mask()
		{
			base.Mask();
			orderOrganization.MemberListMask(false);
		}

		public override void Unmask()
		{
			base.Unmask();
			// doReplace is set by the character replacement screen; a null result means the slot
			// was emptied, so character id 0 is set.
			if (TempDataManager.OrderReplaceData.doReplace)
			{
				var orderReplaceAfterData = TempDataManager.OrderReplaceData.orderReplaceAfterData;
				if (orderReplaceAfterData != null)
				{
					orderOrganization.SetCharacter(TempDataManager.OrderReplaceData.orderReplaceAfterData.id);
				}
				else
				{
					orderOrganization.SetCharacter(0);
				}
			}
			// Cleared unconditionally so a stale replacement is not applied again on the next
			// unmask.
			TempDataManager.OrderReplaceData.Clear();

			if (TempDataManager.OrderSetData.set)
			{
				var overrideOrderData = TempDataManager.OrderSetData.overrideOrderData;
				if (overrideOrderData != null)
				{
					// Pads the override order to 12 slots. With 9 characters, entries for batting
					// orders 10, 11 and 12 are appended with id 0.
					for (int i = overrideOrderData.characters.Count + 1; i <= 12; i++)
					{
						var teamCharacter = new TeamCharacter();
						teamCharacter.id = 0;
						teamCharacter.battingOrder = i;
						teamCharacter.position = 0;
						teamCharacter.pitcherTurn = 0;
						overrideOrderData.characters.Add(teamCharacter);
					}
					// Origin values are read before myOrder is replaced, so the baseline stays the
					// order as first loaded. Back-navigation uses the origin member list to
					// restore the player's order.
					var originTS = this.myOrder.OriginTotalStatusValue;
					var originSE = this.myOrder.OriginStatusEvaluateValue;
					var originISE = this.myOrder.OriginInbornSkillEvaluateValue;
					var originSKE = this.myOrder.OriginSkillEvaluateValue;
					var originTCList = this.myOrder.GetOriginMemberList();

					this.myOrder = new MyOrder(overrideOrderData.characters, overrideOrderData.captainId);
					this.myOrder.OverrideOriginTotalStatusValue(originTS);
					this.myOrder.OverrideOriginStatusEvaluateValue(originSE);
					this.myOrder.OverrideOriginInbornSkillEvaluateValue(originISE);
					this.myOrder.OverrideOriginSkillEvaluateValue(originSKE);
					this.myOrder.OverrideOriginTeamCharacterList(originTCList);

				}
			}
			TempDataManager.OrderSetData.Clear();

			// Runs on every unmask, including when no temp data was applied.
			MyOrder.CalculateTeamSkillMemberList();

			orderOrganization.UnmaskMethod();
		}

		public void SetOrder()
		{
			MyOrder = Player.Team.Get.order.CreateMyOrder();
			// オーダー画面に来た時点では合計ステータスは計算しない
			MyOrder.CalculateTeamSkillMemberList();
		}

		/// <summary>
		/// オーダー保存
		/// ボタンイベント
		/// </summary>
		public void SaveOrder()
		{
			// FillPitcherTurn builds its result from a.Clone() of each entry, so its flag changes
			// go into the request list rather than into the list returned by
			// GetTeamCharacterSaveList.
			var teamCharacterList = FillPitcherTurn(MyOrder.GetTeamCharacterSaveList());
			var orderSaveTask = new OrderSaveTask();
			orderSaveTask.SetRequestParam(teamCharacterList, MyOrder.CaptainId);
			var taskListInfo = new NetworkManager.TaskListInfo(orderSaveTask);
			// Rebuilding MyOrder from its current list makes the saved order the new origin.
			// Clearing IsModified stops back and global-menu actions from asking for confirmation.
			taskListInfo.OnSuccess += () =>
			{
				StartCoroutine(SaveAnimation());
				// サーバで保存したオーダーをセットする
				var myorderList = this.myOrder.TeamCharacterList;
				var captianId = this.myOrder.CaptainId;
				this.myOrder = new MyOrder(myorderList, captianId);
				MyOrder.CalculateTeamSkillMemberList();
				// 表示変更（コールバック）
				this.orderOrganization.RefleshAfterSave();
				orderOrganization.IsModified = false;
			};
			// Error responses go to the shared API error dialog with this scene's handled codes.
			taskListInfo.OnError += (Minerel.Manager.NetworkManager.ErrorResponse response) => { Minerel.Manager.NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes); };
			NetworkManager.I.Connect(taskListInfo);
		}

		/// <summary>
		/// チュートリアルのオーダー確定
		/// </summary>
		public void SaveTutorial()
		{
			// チュートリアル次のポイントにする
			TutorialManager.I.PassageCheckPoint(TutorialProgress.MatchPartBStart_2);

			// 操作をブロックしておく
			this.orderSaveRaycastBlocker.SetActive(true);
			// Together with the raycast blocker and MemberListRaycastIgnore, this stops input
			// during the 1.5 second wait in BackScene.
			gameObject.AddComponent<RaycastIgnorer>();

			this.orderOrganization.MemberListRaycastIgnore();

			this.orderSaveAnimation.SetActive(true);
			StartCoroutine(BackScene());
		}

		private IEnumerator BackScene1f()
		{
			yield return null; // GUITouchBlockerが反応していると上手く遷移しないのでスルー
			SceneManager.I.ChangePrevious();
		}

		private IEnumerator BackScene()
		{
			yield return new WaitForSeconds(1.5f);
			SceneManager.I.ChangePrevious();
		}

		IEnumerator SaveAnimation()
		{
			// タップで保存すると２回動く現象が発生していた。タップと保存が被ったら、タップする前に保存に戻るらしい。
			if (this.orderSaveAnimation.activeSelf) yield break;

			this.orderSaveRaycastBlocker.SetActive(true);
			this.orderSaveAnimation.SetActive(true);

			// The blocker stays active for the whole animation, then both are hidden together.
			yield return new WaitForSeconds(1.5f);

			this.orderSaveRaycastBlocker.SetActive(false);
			this.orderSaveAnimation.SetActive(false);
		}

		/// <summary>
		/// Builds the confirmation shown by both back-navigation and the global menu when edits are
		/// unsaved; OK is the discard choice.
		/// </summary>
		private OkCancelDialog.Argument SetConfirmDialog()
		{
			var argument = new OkCancelDialog.Argument
			{
				title = Localize.I.Get("OrderCompositionBackErrorTitle"),
				description = Localize.I.Get("OrderCompositionBackErrorBody"),
				cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
				okButton = new OkCancelDialog.ButtonParameter()
				{
					color = OkCancelDialog.ButtonColor.Yellow,
					text = Localize.I.Get("OrderCompositionBackErrorOk")
				}
			};
			return argument;
		}

		//ピッチャータイプが不適切だった時に勝手に＋するプログラム
		List<TeamCharacter> FillPitcherTurn(List<TeamCharacter> beforelist)
		{
			// Flags are tested with the PitcherTurn enum and set with the literal bits 1, 2 and 4.
			var list = beforelist.Select(a => a.Clone()).ToList();

			var starter = list.FirstOrDefault(a => ((a.PitcherTurn & Position.PitcherTurn.Starter) == Position.PitcherTurn.Starter));
			var relief = list.FirstOrDefault(a => ((a.PitcherTurn & Position.PitcherTurn.Relief) == Position.PitcherTurn.Relief));
			var stopper = list.FirstOrDefault(a => ((a.PitcherTurn & Position.PitcherTurn.Stopper) == Position.PitcherTurn.Stopper));

			// まず投手で設定してる人を参照、いなければ投手の人からデフォルトのもので設定する。
			if (starter == null)
			{
				// With no character flagged as starter, the first character whose Position is
				// Pitcher becomes starter by setting bit 1.
				starter = list.Find((a) => a.Position == Position.Index.Pitcher);
				starter.pitcherTurn |= 1;
			}

			// Missing roles fall to the starter. If neither relief nor stopper is flagged, the
			// starter gets bits 2 and 4; if only stopper is missing, the relief gets bit 4; if
			// only relief is missing, the starter gets bit 2.
			if (relief == null && stopper == null)
			{
				starter.pitcherTurn |= 2;
				starter.pitcherTurn |= 4;
			}
			else if (stopper == null)
			{
				relief.pitcherTurn |= 4;
			}
			else if (relief == null)
			{
				starter.pitcherTurn |= 2;
			}


			return list;
		}
	}
}
