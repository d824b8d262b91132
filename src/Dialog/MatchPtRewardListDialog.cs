/*
 * Shows a point-reward table. Four title texts pick a localized wording by view type, and the
 * total point string is displayed. Reward entries are grouped by point threshold, so each distinct
 * point value becomes one MatchListDialogLine row listing every reward at that value. A row whose
 * threshold is at or below the total points shows the acquired icon. Show builds everything in one
 * pass from the Argument, and Awake only wires the close button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Minerel;
using Minerel.Scene;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Match;
using Object = UnityEngine.Object;
using Minerel.Manager;
using DG.Tweening;
using static Minerel.Scene.MatchTopScene;
namespace Minerel.Dialog
{
    public class MatchPtRewardListDialog : DialogBase<MatchPtRewardListDialog, MatchPtRewardListDialog.Argument, bool> {

		[SerializeField]
		private Text dialogTitle;

		[SerializeField]
		private Text totalPointTitle;

		[SerializeField]
		private Text pointTitle;

		[SerializeField]
		private Text contentTitle;

		[SerializeField]
		private Text totalPointText;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Transform scrollContent;

		[SerializeField]
		private GameObject matchPtRewardListLineObject;

		/// <summary>
		/// Reward entries used by the last Show. After Show this is not null, because a missing or
		/// empty argument list is replaced by a new empty list.
		/// </summary>
		private List<RewardData> rewardDataList;

		public class RewardData
		{
			public string title;
			public int point;
			public int giftableId;
			public string giftableType;
			public int quantity;
		}


        private void Awake()
        {
			if (this.closeButton == null)
			{
				Debug.LogError("closeButton is null");
			}
			else
			{
				closeButton.OnOneClick(() =>
				{
					Close(true);
				});
			}

        }

        public override void Show(Argument argument)
        {
			// ダイアログタイトル
			if (this.dialogTitle == null)
			{
				Debug.LogError("dialogTitle is nulll");
			}
			else
			{
				// Type value 0 selects the Yell keys, EventTop selects the Evaluate keys, and any
				// other type blanks the text. The same three-way choice repeats for each of the
				// four titles.
				if (argument.type == 0)
				{
					dialogTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogYellDialogTitle");
				}
				else if (argument.type == MatchViewType.EventTop)
				{
					dialogTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogEvaluateDialogTitle");
				}
				else
				{
					dialogTitle.text = null;
				}
			}

			// 獲得済ポイントのタイトル
			if (this.totalPointTitle == null)
			{
				Debug.LogError("totalPointTitle is nulll");
			}
			else
			{
				if (argument.type == 0)
				{
					totalPointTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogYellTotalPointTitle");
				}
				else if (argument.type == MatchViewType.EventTop)
				{
					totalPointTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogEvaluateTotalPointTitle");
				}
				else
				{
					totalPointTitle.text = null;
				}
			}


			// ポイントのタイトル
			if (this.pointTitle == null)
			{
				Debug.LogError("pointTitle is nulll");
			}
			else
			{
				if (argument.type == 0)
				{
					pointTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogYellPointTitle");
				}
				else if (argument.type == MatchViewType.EventTop)
				{
					pointTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogEvaluatePointTitle");
				}
				else
				{
					pointTitle.text = null;
				}
			}

			// 報酬内容のタイトル
			if (this.contentTitle == null)
			{
				Debug.LogError("contentTitle is nulll");
			}
			else
			{
				if (argument.type == 0)
				{
					contentTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogYellContentTitle");
				}
				else if (argument.type == MatchViewType.EventTop)
				{
					contentTitle.text = NonMonoSingleton<Localize>.I.Format("MatchPtRewardListDialogEvaluateContentTitle");
				}
				else
				{
					contentTitle.text = null;
				}
			}

			// 獲得済ポイント
			if (this.totalPointText == null)
			{
				Debug.LogError("totalPointText is nulll");
			}
			else
			{
				// An empty total becomes null here, and the empty total also leaves every acquired
				// icon hidden further down.
				totalPointText.text = (string.IsNullOrEmpty(argument.totalPoint)) ? null : argument.totalPoint;
			}

			// 報酬リストリストを作成
			if (argument.rewardDataList == null || argument.rewardDataList.Count == 0)
			{
				rewardDataList = new List<RewardData>();
			}
			else
			{
				rewardDataList = argument.rewardDataList;
			}

			// Maps each point threshold to the text of every reward that shares it, one reward per
			// line.
			Dictionary<int, string> pointAndRewardTitleList = new Dictionary<int, string>();

			foreach (var reward in rewardDataList)
			{
				if (reward == null)
				{
					Debug.LogError("reward is null");
					continue;
				}

				// Section rewards get no quantity suffix. Other rewards append " x " and the
				// quantity, so title Gem with quantity 50 becomes "Gem x 50".
				var quantityString = (reward.giftableType.Equals("MainStory::Section") || reward.giftableType.Equals("EventStory::Section"))
							? null : " x " + reward.quantity;

				if (pointAndRewardTitleList.ContainsKey(reward.point))
				{
					// A later reward at an existing point is joined after a newline. For example,
					// "A x 1" and "B x 3", both at 100 points, become one row with the two titles
					// on separate lines.
					pointAndRewardTitleList[reward.point] = pointAndRewardTitleList[reward.point] + "\n" + reward.title + quantityString;
				}
				else
				{
					pointAndRewardTitleList.Add(reward.point, reward.title + quantityString);
				}
			}

			// Row index for SetColor, which alternates the backgrounds. Rows follow the
			// dictionary's enumeration order.
			var typeNum = 0;
			foreach (KeyValuePair<int, string> pair in pointAndRewardTitleList)
			{
				// 行生成
				var newRewardLine = GameObjectUtil.Instantiate(matchPtRewardListLineObject, scrollContent);
				var lineManager = newRewardLine.GetComponent<MatchListDialogLine>();
				// Column 0 gets the threshold as text, and column 1 gets the grouped reward lines.
				lineManager.SetText(new string[2] { pair.Key.ToString(), pair.Value });
				lineManager.SetColor(typeNum);

				// 獲得済ポイントを判定して獲得済アイコンの表示をコントロール
				if (!string.IsNullOrEmpty(argument.totalPoint) && pair.Key <= int.Parse(argument.totalPoint))
				{
					lineManager.SetAcquiredIconActive(true);
				}

				typeNum++;
			}
		}

        /// <summary>
        /// ダイアログで行えるバックイベントを定義する
        /// </summary>
        public override void OnBackEvent()
        {
			// Back navigation closes with true, the same as the close button.
			Close(true);
        }

		public class Argument
		{
			public MatchViewType type;
			public string totalPoint;
			public List<RewardData> rewardDataList;
		}
	}
}
