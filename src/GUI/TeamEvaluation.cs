/*
 * Displays a team grade icon and optional point value, mapping points to a grade through the
 * TeamGradeScore master table and building the sprite name from a prefix plus the enum name. With
 * setPlayerTeamEvaluation on, it watches the player's team order every frame and redraws only when
 * the order changes.
 */
using System;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class TeamEvaluation : MonoBehaviour
	{
		public const string teamEvaluatePath = "league_rank_";
		public const string teamEvaluateSmallPath = "leaguerank_small_";

		[SerializeField] private Image valueImage;

		[SerializeField] private Text valueText;

		[SerializeField] private bool setPlayerTeamEvaluation = false;

		public void SetImage(int teamGradePoint)
		{
			TeamEvaluateEnum evalEnum = ConvertPointToTeamEvaluateEnum(teamGradePoint);
			// The enum's name is appended to the prefix, e.g. hyphen gives "league_rank_hyphen".
			valueImage.sprite = PersistentSingleton<IconAtlasManager>.I.GetLeagueRankIcon(teamEvaluatePath + evalEnum);
			if(valueText != null)
			{
				valueText.text = teamGradePoint.ToString();
			}
		}

		public void SetScaling(float magnification = 1f)
		{
			if(valueImage != null)
			{
				valueImage.ScalingRectTransformForImage(magnification);
			}
		}
		public void SetSmallImage(int teamGradePoint)
		{
			TeamEvaluateEnum evalEnum = ConvertPointToTeamEvaluateEnum(teamGradePoint);
			valueImage.sprite = PersistentSingleton<IconAtlasManager>.I.GetLeagueRankIcon(teamEvaluateSmallPath + evalEnum);
		}

		public void Start()
		{
			// UpdateAsObservable ties the subscription to this component, so it ends when the
			// component is destroyed.
			if(setPlayerTeamEvaluation)
			{
				// チーム評価が変化したかをUpdate関数を使って常時チェックする
				this.UpdateAsObservable()
					// ignore empty team data
					.Where(_ => !Player.Team.IsNull())
					.Select(_ => Player.Team.Get.order)
					// 変更されない限りイベントを発火させない
					.DistinctUntilChanged()
					.Subscribe(a =>
				           	{
				           		MyOrder myOrder = a.CreateMyOrder();

				           		int evalPoint = myOrder.CalculateTeamGradePoint();
				           		TeamEvaluateEnum evalEnum = ConvertPointToTeamEvaluateEnum(myOrder.TeamGradePoint);
				           		if(valueText != null)
				           		{
					           		valueText.text = evalPoint.ToString();
					           	}
				           		if(valueImage != null)
				           		{
					           		this.valueImage.sprite = PersistentSingleton<IconAtlasManager>.I.GetLeagueRankIcon(teamEvaluatePath + evalEnum);
					           		valueImage.ScalingRectTransformForImage(0.57f);
					           	}
				           	});
				
			}
		}

		/// <summary>
		/// Zero means no score and shows a hyphen; scores at or below the first table row's minimum
		/// map to g1; otherwise the row with the highest minimum not above the score wins, e.g.
		/// minimums 0, 100 and 200 with a score of 150 pick the 100 row.
		/// </summary>
		public static TeamEvaluateEnum ConvertPointToTeamEvaluateEnum(int teamGradePoint)
		{
			//点数が無かったらハイフンするよ
			if(teamGradePoint == 0)
			{
				return TeamEvaluateEnum.hyphen;
			}
			
			//点数が最小値以下だったらG
			if(teamGradePoint <= Master.TeamGradeScore.First().minimumGradeScore)
			{
				return TeamEvaluateEnum.g1;
			}
			//閾値判定するよ。該当した中で一番高い最低点のもの
			Model.Master.TeamGradeScore teamGradeScore =
				Master.TeamGradeScore
					.Where(a => a.minimumGradeScore <= teamGradePoint)
					.OrderByDescending(a => a.minimumGradeScore)
					.FirstOrDefault();
			return (TeamEvaluateEnum)teamGradeScore.teamGrade;
		}
	}
}
