/*
 * Fills a point-breakdown dialog. The titles and the header label switch between a normal and an
 * event wording by match type, and the total point string is shown as given. Each entry of the
 * argument's item list becomes one MatchListDialogLine row under the scroll content, with
 * alternating backgrounds and the acquired icon hidden. Two bonus values, when non-zero, reveal
 * their icon and a percentage text. A missing serialized reference is logged and only its own part
 * is skipped, so the rest of the dialog still fills.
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
namespace Minerel.Dialog
{
    public class MatchGetPtBreakdownListDialog : DialogBase<MatchGetPtBreakdownListDialog, MatchGetPtBreakdownListDialog.Argument, bool>
	{
		/// <summary> タイトルテキスト </summary>
		[SerializeField]
		private Text titleText;

		/// <summary> タイトル説明テキスト </summary>
		[SerializeField]
		private Text titleSubText;

		/// <summary> 合計ポイントテキスト </summary>
		[SerializeField]
		private Text totalPointText;

		/// <summary> ヘッター報酬テキスト </summary>
		[SerializeField]
		private Text headerRewardText;

		/// <summary> 閉じるボタン </summary>
		[SerializeField]
		private Button closeButton;

		/// <summary> リストスクロールコンテント </summary>
		[SerializeField]
		private Transform scrollContent;

		/// <summary> 行オブジェクト </summary>
		[SerializeField]
		private GameObject matchPtRewardListLineObject;

		/// <summary> ボーナスアイコン（スイッチ） </summary>
		[SerializeField]
		private GameObject iconBonusWin;

		/// <summary> ボーナスアイコン（スキル効果） </summary>
		[SerializeField]
		private GameObject iconBonusOpponent;

		/// <summary> ボーナスポイント数値（スイッチ） </summary>
		[SerializeField]
		private Text textBonusWin;

		/// <summary> ボーナスポイント数値（スキル効果） </summary>
		[SerializeField]
		private Text textBonusOpponent;

		/// <summary>
		/// Holds the list last used to build rows. While it is empty, Show builds rows and bonuses;
		/// once it holds items, later Show calls only refresh the texts.
		/// </summary>
		private List<string[]> itemList = new List<string[]>();

		public class Argument
		{
			/// <summary> マッチタイプ </summary>
			public MatchCommon.MatchType matchType;

			/// <summary> 合計ポイント </summary>
			public string totalPoint;

			/// <summary> 内訳リスト </summary>
			public List<string[]> itemList;

			/// <summary> ボーナスポイント（スイッチ） </summary>
			public int bonusWin;

			/// <summary> ボーナスポイント（スキル効果） </summary>
			public int bonusOpponent;
		}

		private void Awake()
		{
			// 閉じるボタン
			closeButton.OnOneClick(() => {
				Close(true);
			});
		}
		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="argument">引数クラス</param>
		public override void Show(Argument argument)
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}

			// タイトル設定
			if (this.titleText == null)
			{
				Debug.LogError("titleText is null");
			}
			else
			{
				this.titleText.text = NonMonoSingleton<Localize>.I.Get("getPointBreakdownList");

				// Any matchType other than 0 replaces the default key with the event variant.
				if (argument.matchType != 0)
				{
					this.titleText.text = NonMonoSingleton<Localize>.I.Get("getPointBreakdownListEvent");
				}
			}

			// タイトル説明設定
			if (this.titleSubText == null)
			{
				Debug.LogError("titleSubText is null");
			}
			else
			{
				this.titleSubText.text = NonMonoSingleton<Localize>.I.Get("getPointThisTime");

				if (argument.matchType != 0)
				{
					this.titleSubText.text = NonMonoSingleton<Localize>.I.Get("getPointThisTimeEvent");
				}
			}

			// 合計ポイント設定
			if (this.totalPointText == null)
			{
				Debug.LogError("totalPointText is null");
			}
			else
			{
				this.totalPointText.text = (string.IsNullOrEmpty (argument.totalPoint)) ? string.Empty : argument.totalPoint;
			}

			// ヘッダー報酬設定
			if (this.headerRewardText == null)
			{
				Debug.LogError("headerRewardText is null");
			}
			else
			{
				var headerRewardTarget = new string[] { "getPoint", "getPointEvent" };
				var typeNum = (int)argument.matchType;
				// Values below 0, or 2 and above, have no entry in the array: the error is logged
				// and the header keeps its previous text. Value 0 picks getPoint and 1 picks
				// getPointEvent.
				if (typeNum < 0 || headerRewardTarget.Length <= typeNum)
				{
					Debug.LogError("matchType is wrong: " + argument.matchType);
				}
				else
				{
					this.headerRewardText.text = NonMonoSingleton<Localize>.I.Get(headerRewardTarget[typeNum]);
				}
			}

			// A null or empty list stops here, after the texts are set, so no rows and no bonus
			// display are produced.
			if (argument.itemList == null || argument.itemList.Count == 0)
			{
				return;
			}

			if (this.itemList.Count == 0)
			{
				this.itemList = argument.itemList;

				// Row counter for SetColor: rows 0, 2 and 4 get the first background sprite, and
				// rows 1, 3 and 5 get the second.
				var colorNo = 0;

				foreach (var item in itemList)
				{
					// 行生成
					var newRewardLine = GameObjectUtil.Instantiate(matchPtRewardListLineObject, scrollContent);
					// SetText fills the row's columns in array order and drops any strings beyond
					// the column count.
					newRewardLine.GetComponent<MatchListDialogLine> ().SetText (item);
					newRewardLine.GetComponent<MatchListDialogLine> ().SetColor (colorNo);
					colorNo++;

					newRewardLine.GetComponent<MatchListDialogLine> ().SetAcquiredIconActive (false);

				}

				// ボーナス（スイッチ）
				if (argument.bonusWin != default(int))
				{
					if (this.iconBonusWin == null)
					{
						Debug.LogError ("iconBonusWin is null");
					}
					else
					{
						this.iconBonusWin.SetActive (true);
					}

					if (this.textBonusWin == null)
					{
						Debug.LogError ("textBonusWin is null");
					}
					else
					{
						// 小数点第一位まで計算するためにToString(0.0)は使わない
						this.textBonusWin.text = MatchCommon.GetPercentString(argument.bonusWin);
					}
				}

				// ボーナス（スキル効果）
				if (argument.bonusOpponent != default(int))
				{
					if(this.iconBonusOpponent == null)
					{
						Debug.LogError ("iconBonusOpponent is null");
					}
					else
					{
						this.iconBonusOpponent.SetActive (true);
					}

					if(this.textBonusOpponent == null)
					{
						Debug.LogError ("textBonusOpponent is null");
					}
					else
					{
						// Only values of zero or more get an explicit plus; negative values
						// already carry a minus from ToString.
						string numberSign = (0 <= argument.bonusOpponent) ? "+" : null;
						// The value is in tenths of a percent. For example, 125 becomes 12.5 after
						// dividing by 10 and rounding to one decimal, giving "+12.5%", and -30
						// gives "-3.0%".
						textBonusOpponent.text = numberSign + System.Math.Round(argument.bonusOpponent / 10f, 1, System.MidpointRounding.ToEven).ToString("#.0") + "%";
					}
				}
			}
		}

		/// <summary>
		/// Back navigation closes with true, the same as the close button.
		/// </summary>
		public override void OnBackEvent()
		{
			Close(true);
		}
    }
}
