/*
 * Shows the win badge when any gained yell detail maps to a master grade-evaluate entry whose play
 * type counts as a win. Details without a master entry are skipped.
 */
using System.Collections.Generic;
using Minerel.Model;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
	public class Badge : MonoBehaviour
	{
		[SerializeField] private Image win;

		public void ShowBadge(List<MatchYellDetail> gainYellDetails)
		{
			var existWin = false;
			foreach (var yellDetail in gainYellDetails)
			{
				var matchGradeEvaluate = Minerel.Manager.Master.MatchGradeEvaluate.Get(yellDetail.id);
				if (matchGradeEvaluate == null)
				{
					continue;
				}

				// バッジの勝ち演出は「最初に勝ったもの」という仕様
				if (existWin == false && ButtonYellDetail.IsPlayTypeWin(matchGradeEvaluate.playType))
				{
					SetActiveWin(true);
					existWin = true;
				}

				else if (existWin == true)
				{
					break;
				}
			}
		}

		private void SetActiveWin(bool isActive)
		{
            if (win == null)
            {
				Debug.LogError("win is null");
				return;
			}

			win.gameObject.SetActive(isActive);
			return;
		}
	}
}
