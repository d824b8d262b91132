/*
 * Swaps the sibling Graphic's material for a copy that uses the UI/MakeupEffect shader, then feeds
 * that copy the inner-texture, outline and mask settings. OnEnable and OnDisable mark the
 * Graphic's material dirty, so its rebuild calls GetModifiedMaterial and the copy is applied or
 * dropped. LateUpdate pushes the serialized values into the copy every frame, so edits show
 * without a rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Minerel.GUI {
	[ExecuteInEditMode]
	[RequireComponent(typeof(Graphic))]
	public class MakeupEffect : UIBehaviour, IMaterialModifier {

		private const string ShaderName = "UI/MakeupEffect";

		[SerializeField]
		private Texture2D innerTexture;
		[SerializeField]
		private Vector2 innerTextureOffset;
		[SerializeField]
		private Vector2 innerTextureScale = Vector2.one;

		[SerializeField]
		private float outlineTickness = 3f;
		[SerializeField]
		private Color outlineColor = Color.white;

		[SerializeField]
		private bool rectMaskEnabled = false;

		private Graphic siblingGraphic;
		/// <summary>
		/// Owned here: it is replaced on every material rebuild and destroyed on teardown.
		/// </summary>
		private Material silhouetteMaterial;

		public Material GetModifiedMaterial(Material baseMaterial) {
			if (!IsActive()) {
				return baseMaterial;
			}

			// Each rebuild makes a fresh copy, so the previous one is destroyed first and copies
			// do not pile up.
			DestroyMaterial();
			silhouetteMaterial = new Material(baseMaterial);
			silhouetteMaterial.shader = Shader.Find(ShaderName);

			LateUpdate();

			return silhouetteMaterial;
		}

		#region UIBehaviour

		protected override void Awake() {
			base.Awake();
			siblingGraphic = this.GetComponent<Graphic>();
		}

		protected override void OnEnable() {
			base.OnEnable();
			if (siblingGraphic) {
				siblingGraphic.SetMaterialDirty();
			}
		}
		protected override void OnDisable() {
			base.OnDisable();
			if (siblingGraphic) {
				siblingGraphic.SetMaterialDirty();
			}
		}
		protected override void OnDestroy() {
			base.OnDestroy();
			siblingGraphic = null;
			DestroyMaterial();
			silhouetteMaterial = null;
		}

		private void DestroyMaterial() {
			if (!silhouetteMaterial) {
				return;
			}
			// Destroy is not allowed outside play mode, so edit-mode runs under ExecuteInEditMode
			// use DestroyImmediate.
			if (Application.isPlaying) {
				Destroy(silhouetteMaterial);
			} else {
				DestroyImmediate(silhouetteMaterial);
			}
			silhouetteMaterial = null;
		}

		#endregion

		private void LateUpdate() {
			if (!silhouetteMaterial) {
				return;
			}

			var texSize = new Vector2();
			var uvOffset = 0f;
			var uvTickness = 0f;
			var uvScale = 0f;
			var uvScaleY = 0f;

			// Example: a 256x128 texture with offset (28,14) and scale (2,1) gives (100/256,
			// 50/128, 1/512, 1/128). With no texture all four stay 0, and a zero scale axis gives
			// 0 instead of dividing.
			if (innerTexture) {
				texSize = innerTexture.texelSize;
				uvOffset = (innerTexture.width / 2f - innerTextureOffset.x) * texSize.x;
				uvTickness = (innerTexture.height / 2f - innerTextureOffset.y) * texSize.y;
				uvScale = innerTextureScale.x != 0f ? texSize.x / innerTextureScale.x : 0f;
				uvScaleY = innerTextureScale.y != 0f ? texSize.y / innerTextureScale.y : 0f;
			}

			var innerTexParam = new Vector4(uvOffset, uvTickness, uvScale, uvScaleY);

			var outlineTickX = 0f;
			var outlineTickY = 0f;
			// Thickness is in pixels of the Graphic's texture, so 3 on a 512-wide texture gives
			// 3/512 in UV. Without a texture it stays 0.
			if (siblingGraphic && siblingGraphic.mainTexture) {
				outlineTickX = outlineTickness / siblingGraphic.mainTexture.width;
				outlineTickY = outlineTickness / siblingGraphic.mainTexture.height;
			}
			var outlineTickParam = new Vector4(outlineTickX, outlineTickY, outlineTickX * 0.7f, outlineTickY * 0.7f);

			silhouetteMaterial.SetTexture("_InnerTex", innerTexture);
			silhouetteMaterial.SetVector("_InnerTransform", innerTexParam);
			silhouetteMaterial.SetVector("_OutlineTickness", outlineTickParam);
			silhouetteMaterial.SetColor("_OutlineColor", outlineColor);

			if (rectMaskEnabled) {
				silhouetteMaterial.EnableKeyword("USE_UNITY_UI_MASK");
			} else {
				silhouetteMaterial.DisableKeyword("USE_UNITY_UI_MASK");
			}
		}
	}
}
