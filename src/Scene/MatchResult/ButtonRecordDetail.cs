/*
 * Makes the button open the individual-record dialog. The dialog receives the match's record
 * calculator and a win flag derived from the inning scores and the bat-first flag.
 */
using UnityEngine;
using Minerel.GUI;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 個別戦績を見るボタンのUIロジック
	/// </summary>
	public class ButtonRecordDetail : ButtonCommon
	{
		/// <summary>
		/// 初期設定
		/// </summary>
		/// <param name="argument"></param>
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

			// A missing button is only logged, and no handler is registered.
			if (button == null)
			{
				Debug.LogError("button is null");
			}
			else
			{
				// The win flag and dialog argument are built on each click from the argument
				// captured at Set time.
				button.OnOneClick(() => {
					var dialogArgument = new Dialog.MatchIndividualRecordDialog.Argument {
						recordCalculator = argument.characterRecord,
						isVictory = MatchCommon.IsVictory(argument.inningScores, argument.bat1st),
					};
					Dialog.MatchIndividualRecordDialog.Open(dialogArgument);
				});
			}
		}
	}
}
