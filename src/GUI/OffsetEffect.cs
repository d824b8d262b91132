/*
 * Post effect that redraws the camera image shifted by a pixel offset through the
 * Hidden/OffsetEffect shader.
 */
using UnityEngine;

namespace Minerel.GUI {
	// 同じオブジェクトに複数付けられないようにする
	[DisallowMultipleComponent]

	// 実行なしでScene上に表示する
	[ExecuteInEditMode]
	public class OffsetEffect : MonoBehaviour {

		// Shader名称
		private const string ShaderName = "Hidden/OffsetEffect";

		private Material material;

		// 画面表示座標移動量
		[SerializeField]
		private Vector2 offset;

		public Vector2 Offset {
			get { return offset; }
			set { offset = value; }
		}

		// Shaderに渡すマテリアルを作成
		private void Start() {
			var shader = Shader.Find(ShaderName);
			if (shader == null) {
				Debug.LogError("Shader is missing. name = " + ShaderName);
				return;
			}
			material = new Material(shader);
		}

		// ポストエフェクト
		private void OnRenderImage(RenderTexture source, RenderTexture destination) {

			// 移動量を渡してシェーダを実行
			if (material == null) {
				// If Start found no shader, material stays null and the image is copied unchanged.
				Graphics.Blit(source, destination);
			} else {
				// Pixels become a fraction of the source size: an offset of (32, 0) on a 1280-wide
				// image gives 0.025.
				Vector4 vVector4 = new Vector4(offset.x / source.width, offset.y / source.height, 0.0f, 0.0f);
				material.SetVector("_Offset", vVector4);

				Graphics.Blit(source, destination, material);
			}
		}
	}
}
