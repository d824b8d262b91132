/*
 * Fills one row of a character's batting record. Each stat goes into its Text through a generic
 * helper that skips unset fields. Bench members get a localized role label in place of a batting
 * order, and the batting average is formatted. The method then sets the character icon through the
 * presenter, instantiates the icon for the character's condition and toggles the MVP mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// 戦績詳細情報を表示するコンポーネント
	/// </summary>
	public class IndividualRecordComponent : MonoBehaviour
	{
		/// <summary>
		/// Decimal places used for rounding: two for RC and for a perfect average, three for any
		/// other average.
		/// </summary>
		const int roundingDigitNumTwo   = 2;
		const int roundingDigitNumThree = 3;

		[SerializeField]
		PrefabPresenter characterIconPresenter;
		[SerializeField]
		GameObject conditionIcon;
		[SerializeField]
		GameObject[] conditionIconArray;
		[SerializeField]
		Image mvpIcon;
		[SerializeField]
		Text battingOrderText;
		[SerializeField]
		Text plateAppearancesText;
		[SerializeField]
		Text totalBasesText;
		[SerializeField]
		Text hitsText;
		[SerializeField]
		Text homeRunText;
		[SerializeField]
		Text rbiText;
		[SerializeField]
		Text rcText;
		[SerializeField]
		Text levelText;
		[SerializeField]
		Text battingAverageText;

		/// <summary>
		/// コンポーネントの初期化処理
		/// </summary>
		/// <param name="record">対象となる戦績情報</param>
		/// <param name="isVictoryAndMvp">対象がMVPであり、かつ勝利したチームに属しているか</param>
		public void Set(Match.Data.RecordCalculator.Record record, bool isVictoryAndMvp)
		{
			// 打順
			if (record.teamCharacter.IsBenchMember)
			{
				// A bench member has no batting slot, so a label is shown instead: the "FollowUp"
				// key for pitchers and the "PinchHitting" key for fielders.
				SetScoreText(battingOrderText, record.teamCharacter.Character.IsPitcher() ?
					Localize.I.Get("FollowUp") : // 投手は「中継ぎ」
					Localize.I.Get("PinchHitting")); // 野手は「代打」
			}
			else
			{
				SetScoreText(battingOrderText, record.teamCharacter.battingOrder);
			}

			// 打席
			SetScoreText(plateAppearancesText, record.PlateAppearances);

			// 塁打
			SetScoreText(totalBasesText, record.TotalBases);

			// ヒット
			SetScoreText(hitsText,  record.Hits);

			// ホームラン
			SetScoreText(homeRunText, record.HomeRun);

			// 打点
			SetScoreText(rbiText, record.Rbi);

			// RC
			SetScoreText(rcText, Math.Round(record.RC, roundingDigitNumTwo));

			// レベル
			SetScoreText(levelText, record.teamCharacter.Character.level);

			// 打率
			string battingAverage = string.Empty;
			// A perfect average prints as "1.00". Any other average uses ".000", which drops the
			// leading zero, so 0.3125 rounds to 0.313 and shows ".313".
			if (record.BattingAverage == 1)
			{
				battingAverage = Math.Round(record.BattingAverage, roundingDigitNumTwo).ToString("0.00");
			}
			else
			{
				battingAverage = Math.Round(record.BattingAverage, roundingDigitNumThree).ToString(".000");
			}
			SetScoreText(battingAverageText, battingAverage);

			// キャラクターアイコン
			SetCharacterIcon(record.teamCharacter.Character);

			// コンディションアイコン
			SetConditionIcon(record.teamCharacter.Character);

			// MVPアイコン
			mvpIcon.gameObject.SetActive(isVictoryAndMvp);
		}

		void SetCharacterIcon(Model.Character character)
		{
			// Compared with false, so an unassigned presenter makes the method return and leaves
			// the icon unset.
			if (characterIconPresenter == false)
			{
				return;
			}

			characterIconPresenter.GetContent<CharacterListItem>(icon => {
				icon.SetCharacter(character);
			});
		}

		/// <summary>
		/// condition is a 1-based index into conditionIconArray. Values of 0 or below, or above the
		/// array length, show no icon. For example, condition 3 instantiates element 2.
		/// </summary>
		void SetConditionIcon(Model.Character character)
		{
			// コンディションが取れてない、定義外の値
			if (character.condition <= 0 || conditionIconArray.Length < character.condition)
			{
				return;
			}

			// The field is replaced by the returned object, so a later call would pass that new
			// object's transform, not the original's.
			conditionIcon = GameObjectUtil.Instantiate(conditionIconArray[character.condition - 1], conditionIcon.transform, null);
		}

		#region Util

		/// <summary>
		/// Writes param.ToString() into the text. When IsNull reports the Text missing, nothing is
		/// written and no error is raised.
		/// </summary>
		void SetScoreText<T>(Text textObj, T param)
		{
			if (textObj.IsNull()) return;

			textObj.text = param.ToString();
		}

		void SetImageSprite(Image imageObj, Sprite sprite)
		{
			if (imageObj.IsNull()) return;

			imageObj.sprite = sprite;
		}

		#endregion
	}
}
