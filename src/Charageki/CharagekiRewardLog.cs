/*
 * Turns a reward into coloured log lines and queues them as one entry on CharagekiManager. Append
 * joins the lines for stat points, bonds evidence and treasure boxes, in that order. Each helper
 * builds its lines with GetLogString, which looks up a localized format string and wraps the
 * result in a colour tag ending in a newline.
 */
using Minerel.GUI;
using UnityEngine;
using System.Text;
using Minerel.SuccessCardGame;

namespace Minerel.Charageki
{
	public class CharagekiRewardLog : MonoBehaviour
	{
		public void Append(SuccessRewardData rewardData)
		{
			// A null reward, or one that produces no lines, enqueues nothing.
			if (rewardData == null)
			{
				return;
			}
			string text = LogPoint(rewardData) + LogBondsEvidence(rewardData) + LogTreasureBox(rewardData);
			if (!string.IsNullOrEmpty(text))
			{
				// Every line ends with a newline, so only the last one is trimmed: two lines
				// become "a\nb".
				text = text.TrimEnd('\n');
				CharagekiManager.I.EnqueueLog(text);
			}
		}

		string GetLogString(string key, int value, bool crlf = true)
		{
			string text = Minerel.GUI.Localize.I.Get(key);
			// The format receives the absolute value, so the key chooses the wording for a loss:
			// -5 with a Down key fills in 5. Positive values are orange; zero or negative values
			// are cyan.
			text = string.Format(text, Mathf.Abs(value));
			if (value > 0)
			{
				return "<color=#ffa500>" + text + "</color>\n";
			}
			return "<color=#00ffff>" + text + "</color>\n";
		}

		string LogPoint(SuccessRewardData rewardData)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Zero adds no line; the sign picks the Up or Down key.
			if (rewardData.RewardPoints.Power > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointUpPower", rewardData.RewardPoints.Power));
			}
			else if (rewardData.RewardPoints.Power < 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointDownPower", rewardData.RewardPoints.Power));
			}
			if (rewardData.RewardPoints.Speed > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointUpSpeed", rewardData.RewardPoints.Speed));
			}
			else if (rewardData.RewardPoints.Speed < 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointDownSpeed", rewardData.RewardPoints.Speed));
			}
			if (rewardData.RewardPoints.Technique > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointUpTechnique", rewardData.RewardPoints.Technique));
			}
			else if (rewardData.RewardPoints.Technique < 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogPointDownTechnique", rewardData.RewardPoints.Technique));
			}
			if (stringBuilder.Length > 0)
			{
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		string LogBondsEvidence(SuccessRewardData rewardData)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Only positive amounts are logged here, unlike the points, which also log losses.
			if (rewardData.BondsEvidenceAmount.Power > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogBondsEvidencePower", rewardData.BondsEvidenceAmount.Power));
			}
			if (rewardData.BondsEvidenceAmount.Speed > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogBondsEvidenceSpeed", rewardData.BondsEvidenceAmount.Speed));
			}
			if (rewardData.BondsEvidenceAmount.Technique > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogBondsEvidenceTechnique", rewardData.BondsEvidenceAmount.Technique));
			}
			if (stringBuilder.Length > 0)
			{
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		string LogTreasureBox(SuccessRewardData rewardData)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The same rule applies to each box grade: a positive count adds one line.
			if (rewardData.TreasureBoxAmount.Gold > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogTreasureBoxGold", rewardData.TreasureBoxAmount.Gold));
			}
			if (rewardData.TreasureBoxAmount.Silver > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogTreasureBoxSilver", rewardData.TreasureBoxAmount.Silver));
			}
			if (rewardData.TreasureBoxAmount.Bronze > 0)
			{
				stringBuilder.Append(GetLogString("CharagekiLogTreasureBoxBronze", rewardData.TreasureBoxAmount.Bronze));
			}
			if (stringBuilder.Length > 0)
			{
				return stringBuilder.ToString();
			}
			return string.Empty;
		}
	}
}
