using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;

namespace Minerel.GUI
{
	/// <summary>
	/// スキルレアを表示する
	/// </summary>
	public class SkillGradeStatusList : MonoBehaviour
	{
		//アイコン
		[SerializeField]
		Image rankIcon;

		/// <summary>
		/// 選手の評価を表示
		/// </summary>
		/// <param name="character">選手</param>
		public void SetCharacter(Character character)
		{
			if(rankIcon != null)
			{
				// The character must not be null; only a missing icon reference is guarded.
				this.rankIcon.sprite = RankIcon.GetSprite(character.GetSkillGrade());
			}
		}
	}
}
