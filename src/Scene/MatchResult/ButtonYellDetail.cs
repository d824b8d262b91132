/*
 * Handles the yell-breakdown button. On click it turns the match's gainYellDetails into rows using
 * master records, keeps the win bonus apart, and opens a breakdown dialog only when at least one
 * row remains. Set also sets the button label through ButtonYellDetailText according to matchType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Match;
using Minerel.Dialog;
using Minerel.Model.Master;

namespace Minerel.Scene.MatchResult
{
	public class ButtonYellDetail : ButtonCommon
	{
		/// <summary>
		/// Placeholder in master titles that is replaced by each detail's count.
		/// </summary>
		const string TitlePlaceholder = "@unit";

		[SerializeField] private ButtonYellDetailText buttonYellDetailText;

		const int playTypeWin = 4001;
		const int playTypeDraw = 4002;
		const int playTypeLose = 4003;

		public void Set(MatchResultScene.Argument argument)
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

			if (this.button == null)
			{
				Debug.LogError("button is null");
			}
			else
			{
				// ボタン押下時処理
				this.button.OnOneClick(() =>
				{
					string totalPoint = argument.result.gainYell.ToString();
					var dataList = new List<string[]>();
					int bonusWin = 0;
					// Each row is {title, value}; rows with a null title are dropped, which covers
					// win-type records, zero percentages and missing master data.
					foreach (MatchYellDetail source in argument.result.gainYellDetails)
					{
						var row = GetYellDetailString(source, ref bonusWin);
						if (row[0] != null)
						{
							dataList.Add(row);
						}
					}

					// If every row was dropped nothing opens, even when bonusWin is non-zero.
					if (dataList.Count > 0)
					{
						var param = new MatchGetPtBreakdownListDialog.Argument();
						param.matchType = argument.matchType;
						param.totalPoint = totalPoint;
						param.itemList = dataList;
						param.bonusWin = bonusWin; // 得たエール
						param.bonusOpponent = argument.result.enemyGradeBonus;
						MatchGetPtBreakdownListDialog.Open(param);
					}
				});
			}

			// The label is still set when the button is missing, because the null button check
			// above only logs.
			if (this.buttonYellDetailText == null)
			{
				Debug.LogError("buttonYellDetailText is null");
				return;
			}

			this.buttonYellDetailText.SetText(argument.matchType);
		}

		private string[] GetYellDetailString(MatchYellDetail source, ref int bonusWin)
		{
			// source.idからMatchGradeEvaluate.csを元に、表記を出し分ける。
			string title = null, resultValue = null;
			var record = Minerel.Manager.Master.MatchGradeEvaluate.GetById(source.id);

			if (record == null)
			{
				Debug.LogError("record is null");
			}
			else
			{
				if (record.title == null)
				{
					Debug.LogError("record.title is null");
				}
				else
				{
					bool isNoData = !ButtonYellDetail.IsPlayTypeWin(record.playType);
					bool isEqualZero = false;

					switch ((MatchYellDetailUnitType)record.unitType)
					{
						case MatchYellDetailUnitType.Percent:
							int percent = source.count * record.coefficient;

							// A zero percentage leaves both title and value null, so the caller
							// skips the row.
							if (percent == 0)
							{
								isEqualZero = true;
							}

							if (!isEqualZero)
							{
								if (isNoData)
								{
									resultValue = MatchCommon.GetPercentString(percent);
								}
								else if (ButtonYellDetail.IsPlayTypeWin(record.playType)) // 得たエール
								{
									bonusWin = percent;
								}
							}

							break;

						default:
							resultValue = (source.count * record.coefficient).ToString();
							break;
					}

					if (isNoData && !isEqualZero)
					{
						title = record.title.Replace(TitlePlaceholder, source.count.ToString());
					}
				}
			}

			return new[] {title, resultValue};
		}

		public static bool IsPlayTypeWin(int playType)
		{
			return playType == playTypeWin;
		}

		public static bool IsPlayTypeDraw(int playType)
		{
			return playType == playTypeDraw;
		}

		public static bool IsPlayTypeLose(int playType)
		{
			return playType == playTypeLose;
		}
	}
}
