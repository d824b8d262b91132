using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	[RequireComponent(typeof(Text))]
	public class TextPreset : MonoBehaviour
	{
		public enum EffectType
		{
			Shadow,
			Outline
		}

		public TextSetting.FontType fontType;
		public int fontSize;
		public FontStyle fontStyle;
		public TextSetting.FontColor fontColor;
		public TextSetting.EffectColor outlineColor;
		public float outlineThick;
		public TextSetting.EffectColor shadowColor;

		public Vector2 shadowDistance = Vector2.zero;

		public Text Text
		{
			get
			{
				if (text == null)
				{
					text = GetComponent<Text>();
				}
				return text;
			}
		}

		Text text;

		void Awake()
		{
			Refresh();
		}

		void SetEffect(TextOutlineEX outline)
		{
			SetOutline(outline);
			SetShadow(outline);
		}

		void SetOutline(TextOutlineEX outline)
		{
			if (!EnableOutline())
			{
				// Zero thickness and transparent color clear any outline left from an earlier
				// preset.
				outline.OutlineThick = 0;
				outline.OutlineColor = new Color(0, 0, 0, 0);
				return;
			}

			outline.OutlineColor = TextSetting.I.GetEffectColorSetting(outlineColor).color;
			outline.OutlineThick = outlineThick;
		}

		void SetShadow(TextOutlineEX outline)
		{
			if (!EnableShadow())
			{
				outline.IsShadow = false;
				return;
			}

			outline.IsShadow = true;
			outline.ShadowColor = TextSetting.I.GetEffectColorSetting(shadowColor).color;
			outline.ShadowDistance = shadowDistance;
		}

		bool EnableShadow()
		{
			return shadowDistance != Vector2.zero;
		}

		bool EnableOutline()
		{
			return outlineThick != 0;
		}

		public void Refresh()
		{
			Text text = this.Text;
			text.font = TextSetting.I.GetFontTypeSetting(fontType).font;
			text.fontSize = fontSize;
			text.fontStyle = fontStyle;
			text.color = TextSetting.I.GetFontColorSetting(fontColor).color;

			TextOutlineEX outline = gameObject.GetComponent<TextOutlineEX>();
			if (outline == null)
			{
				// The outline component is added on demand, so every preset text ends up with one
				// even when effects are off.
				outline = gameObject.AddComponent<TextOutlineEX>();
			}
			
			if (!EnableOutline() && !EnableShadow())
			{
				// skip effect making process if there is no need to set effect to text.
				outline.enabled = false;
				return;
			}

			// Unity5 suddenly stop making text effects at the second time to set new effect after detach/attach TextOutlineEx component to gameObject
			// so that after once deactivate that component, at the end re-activate that component
			outline.enabled = false;
			SetEffect(outline);
			outline.enabled = true;
		}

		public void SetOutlineColor(TextSetting.EffectColor outlineColor)
		{
			this.outlineColor = outlineColor;
			this.Refresh();
		}

		public void SetFontColor(TextSetting.FontColor fontColor)
		{
			this.fontColor = fontColor;
			this.Refresh();
		}

		public void OnValidate()
		{
			// Prefab assets outside a scene are skipped; Refresh would add components to the asset
			// itself.
			if (!gameObject.scene.IsValid())
			{
				// 此方法只支持曾经被加入到场景中，
				// 而不是在项目录(Project Window)中选中的预置物体(Prefab Asset)
				// 也不是未被加入过场景的预置物体(Prefab Asset)
				return;
			}

			this.Refresh();
		}

	}
}
