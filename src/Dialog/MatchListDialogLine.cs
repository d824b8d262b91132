using UnityEngine;
using UnityEngine.UI;
namespace Minerel.Dialog
{
	/// <summary>
	/// One row of a point list, with text columns, an alternating background and an acquired
	/// marker.
	/// </summary>
	public class MatchListDialogLine :MonoBehaviour
	{
		/// <summary> 行記述テキスト </summary>
		[SerializeField]
		private Text[] column;
		/// <summary> 行背景イメージ </summary>
		[SerializeField]
		private Image background;
		/// <summary> 獲得済みアイコン </summary>
		[SerializeField]
		private GameObject acquiredIcon;
		/// <summary> 背景変更画像 </summary>
		[SerializeField]
		private Sprite[] backgroundImageList;

		/// <summary>
		/// テキスト設定
		/// </summary>
		/// <param name="textList">文字列リスト（0...ポイント、1...説明）</param>
		public void SetText(string[] textList)
		{
			var columnIndex = 0;
			foreach (var item in textList)
			{
				// Extra strings beyond the number of columns are ignored, and columns without a
				// matching string keep their old text.
				if (column.Length <= columnIndex)
				{
					break;
				}

				this.column [columnIndex].text = item;
				columnIndex++;
			}
		}
		/// <summary>
		/// 背景設定
		/// </summary>
		/// <param name="indexNum">最後尾から並べた時のif文で色分け（index % 2 == 0 是 背景①）</param>
		public void SetColor(int indexNum)
		{
			// Even indices use the first sprite and odd indices the second, so the list needs at
			// least two sprites. A negative index gives a negative remainder and therefore falls
			// to the second sprite.
			var target = indexNum % 2;

			if(target == 0)
			{
				this.background.sprite = backgroundImageList [0];
			}
			else
			{
				this.background.sprite = backgroundImageList [1];
			}
		}

		/// <summary>
		/// 獲得済みアイコン表示を反映
		/// </summary>
		/// <param name="value"></param>
		public void SetAcquiredIconActive(bool value)
		{
			this.acquiredIcon.SetActive(value);
		}
	}
}
