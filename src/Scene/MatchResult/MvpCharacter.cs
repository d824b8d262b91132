/*
 * Chooses between a single-MVP layout and a paired layout. It hides all three panels, fills one or
 * two of them from the leading records, and then shows the MVP caption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Scene.MatchResult
{
	public class MvpCharacter : MonoBehaviour
	{
		[SerializeField]
		private GameObject textObject;
		[SerializeField]
		private CharacterPerformance mvpAlone;
		[SerializeField]
		private CharacterPerformance mvp1;
		[SerializeField]
		private CharacterPerformance mvp2;


		public void SetData(List<Match.Data.RecordCalculator.Record> records)
		{
			try
			{
				// 一旦非表示にする
				mvpAlone.gameObject.SetActive(false);
				mvp1.gameObject.SetActive(false);
				mvp2.gameObject.SetActive(false);

				// ひとりの場合
				if (BattingResultSum(records[1]) == 0)
				{
					// When the second record has zero hits, zero total bases and zero home runs,
					// the first record is shown alone. Otherwise the first two are shown side by
					// side. With fewer than two records the index throws, the error is logged and
					// the caption stays hidden.
					mvpAlone.SetData(records[0]);
				}
				else
				{
					mvp1.SetData(records[0]);
					mvp2.SetData(records[1]);
				}

				// MVPの文言
				textObject.SetActive(true);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Used only as a zero/non-zero test of whether the record shows any batting output.
		/// </summary>
		private int BattingResultSum(Match.Data.RecordCalculator.Record record)
		{
			return record.Hits + record.TotalBases + record.HomeRun;
		}
	}
}
