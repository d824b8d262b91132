/*
 * Shrinks a UI graphic's quad so it never extends past its RectTransform rect, inset by padding.
 * It also moves each corner's UV by the same fraction, so the visible texture keeps its scale and
 * is cropped instead of squashed. The UI system hands the generated vertices to this
 * IMeshModifier, and only four-vertex quads are changed, written back in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// UIの描画範囲を、テクスチャの可視部分に押し合わせます。
	/// </summary>
	public class ImageTrimmer : MonoBehaviour, IMeshModifier
	{
		/// <summary>
		/// Inset applied to each side of the rect before clamping; left and right act on x, bottom
		/// and top act on y.
		/// </summary>
		[SerializeField]
		private RectOffset padding;

		private RectTransform rectTransform;

		public void ModifyMesh(Mesh mesh)
		{
			// 旧式のModifyMeshは未使用。
		}

		public void ModifyMesh(VertexHelper verts)
		{
			// 簡単にメッシュの形状をold_verts -> new_verts と表記します。
			// Vertexの格納順序は4角形の場合、[左下->左上->右上->右下]で格納されていると仮定して扱います。
			// 各バーテックスのUVは、テクスチャの左下を(0.0, 0.0)、右上を(1.0, 1.0)とする直線的なUVマッピングと仮定して扱います。

			// 4頂点でない場合、四角形とはみなしません。
			if (verts.currentVertCount != 4)
				return;

			// キャッシュしている RectTransform が無い場合、自分自身から取得を試みる。
			if (rectTransform == null) {
				rectTransform = GetComponent<RectTransform>();
				if (rectTransform == null)
					return;
			}

			// 頂点を保持する配列
			var new_verts = new UIVertex[4];

			// 現在の頂点を取得します。
			for (int i = 0; i < 4; ++i)
				verts.PopulateUIVertex(ref new_verts[i], i);

			var rect = rectTransform.rect;

			// 実際の頂点位置の範囲と、UVとしてマッピングされている範囲が必要です。
			var old_x_min = new_verts[0].position.x;
			// Bounds come from fixed corners: index 0 gives the minimum x and y, index 3 the
			// maximum x, and index 1 the maximum y.
			var old_x_max = new_verts[3].position.x;
			var old_y_min = new_verts[0].position.y;
			var old_y_max = new_verts[1].position.y;

			// 頂点位置の範囲を押さえ込みます。
			var new_x_min = Mathf.Max(old_x_min, rect.xMin + padding.left);
			var new_x_max = Mathf.Min(old_x_max, rect.xMax - padding.right);
			var new_y_min = Mathf.Max(old_y_min, rect.yMin + padding.bottom);
			var new_y_max = Mathf.Min(old_y_max, rect.yMax - padding.top);

			// 新しい、押さえ込まれた状態での、頂点の範囲を把握します。
			var x_min_perc = Mathf.InverseLerp(old_x_min, old_x_max, new_x_min);
			var x_max_perc = Mathf.InverseLerp(old_x_min, old_x_max, new_x_max);
			var y_min_perc = Mathf.InverseLerp(old_y_min, old_y_max, new_y_min);
			var y_max_perc = Mathf.InverseLerp(old_y_min, old_y_max, new_y_max);

			// 新しい頂点位置に対応する必要があるUVを把握します。
			var new_x_min_uv = Mathf.LerpUnclamped(new_verts[0].uv0.x, new_verts[3].uv0.x, x_min_perc); 
			var new_x_max_uv = Mathf.LerpUnclamped(new_verts[0].uv0.x, new_verts[3].uv0.x, x_max_perc);
			var new_y_min_uv = Mathf.LerpUnclamped(new_verts[0].uv0.y, new_verts[1].uv0.y, y_min_perc);
			var new_y_max_uv = Mathf.LerpUnclamped(new_verts[0].uv0.y, new_verts[1].uv0.y, y_max_perc);

			// UV
			new_verts[0].uv0 = new Vector2(new_x_min_uv, new_y_min_uv);
			new_verts[1].uv0 = new Vector2(new_x_min_uv, new_y_max_uv);
			new_verts[2].uv0 = new Vector2(new_x_max_uv, new_y_max_uv);
			new_verts[3].uv0 = new Vector2(new_x_max_uv, new_y_min_uv);

			// vertex
			new_verts[0].position = new Vector3(new_x_min, new_y_min);
			new_verts[1].position = new Vector3(new_x_min, new_y_max);
			new_verts[2].position = new Vector3(new_x_max, new_y_max);
			new_verts[3].position = new Vector3(new_x_max, new_y_min);

			// The rebuilt corners keep the assumed order, so the quad's winding stays as
			// generated; z is reset to 0.
			for (int i = 0; i < 4; ++i)
				verts.SetUIVertex(new_verts[i], i);
		}
	}
}
