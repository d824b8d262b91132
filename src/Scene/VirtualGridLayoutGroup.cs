/*
 * Lays out a grid with no child objects: it works out only where each cell would go for a given
 * item count. SetItemCount stores the count and resizes the height. GetPositions then derives each
 * cell's top-left position from that same count, so SetItemCount must be called first.
 */
using UnityEngine;

namespace Minerel.Scene
{
	/// <summary>
	/// 子を持たずに、件数分のセル位置だけを計算するグリッドレイアウト。
	/// 位置は左上基準 (下方向が負)、左から columnCount 個ずつ並べる
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class VirtualGridLayoutGroup : MonoBehaviour
	{
		[SerializeField]
		private Vector2 cellSize = new Vector2(100f, 100f);

		[SerializeField]
		private Vector2 spacing = Vector2.zero;

		[SerializeField]
		private int columnCount = 1;

		private int itemCount;

		/// <summary>
		/// 件数を設定し、全行が収まる高さに広げる
		/// </summary>
		public void SetItemCount(int count)
		{
			// A negative count is treated as zero.
			itemCount = Mathf.Max(0, count);

			var rectTransform = GetComponent<RectTransform>();
			// This is ceiling division, e.g. 7 items in 3 columns gives (7+2)/3 = 3 rows.
			int rows = (itemCount + Columns - 1) / Columns;
			var size = rectTransform.sizeDelta;
			// With a cell height of 100 and a spacing of 10, 3 rows give 300 + 20 = 320; no
			// spacing follows the last row. Only the height changes; the width is left as it is.
			size.y = rows == 0 ? 0f : rows * cellSize.y + (rows - 1) * spacing.y;
			rectTransform.sizeDelta = size;
		}

		/// <summary>
		/// 各セルの左上の位置。件数が 0 なら空
		/// </summary>
		public Vector2[] GetPositions()
		{
			var positions = new Vector2[itemCount];
			for (int i = 0; i < itemCount; i++)
			{
				int column = i % Columns;
				int row = i / Columns;
				// The item at index 4 with 3 columns lands at column 1, row 1; with a cell size of
				// 100 and a spacing of 10 its position is (110, -110).
				positions[i] = new Vector2(column * (cellSize.x + spacing.x), -row * (cellSize.y + spacing.y));
			}
			return positions;
		}

		/// <summary>
		/// Clamping to at least 1 keeps the divisions and modulo above from dividing by zero when
		/// columnCount is 0 or negative.
		/// </summary>
		private int Columns { get { return Mathf.Max(1, columnCount); } }
	}
}
