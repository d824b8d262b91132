/*
 * Draws one skill badge: title and level text, background and star sprites and outline colors,
 * chosen from the skill's worry flag, rarity and inborn state. Setters only store values and raise
 * a dirty flag, and LateUpdate redraws once per frame at most, so several setter calls in one
 * frame cost one redraw. Active only tints the background gray.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using SkillMasterModel = Minerel.Model.Master.Skill;

namespace Minerel.GUI
{
	public class SkillTitle : MonoBehaviour
	{

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private Image baseImage;

		[SerializeField]
		private Sprite pink;

		[SerializeField]
		private Sprite blue;

		[SerializeField]
		private Sprite lightBlue;

		[SerializeField]
		private Sprite red;

		[SerializeField]
		private Image starImage;

		[SerializeField]
		private Sprite blueBackWithStar;

		[SerializeField]
		private Sprite pinkBackWithStar;

		[SerializeField]
		private Sprite blueBack;

		[SerializeField]
		private Sprite pinkBack;

		public SkillMasterModel Skill
		{
			get; private set;
		}

		public bool Inborn
		{
			get; private set;
		}

		/// <summary>
		/// Raised by every setter and cleared at the end of LateUpdate; nothing is redrawn while it
		/// is false.
		/// </summary>
		private bool isDirty;

		public bool Active
		{
			get; private set;
		}

		/// <summary>
		/// These defaults do not raise the dirty flag, so the badge keeps its authored look until a
		/// setter runs.
		/// </summary>
		void Awake()
		{
			Inborn	= false;
			Active	= true;
		}
		
		public void SetSkill(SkillMasterModel skill)
		{
			this.Skill = skill;
			this.isDirty = true;
		}
		
		public void SetSkill(Model.Skill skill)
		{
			SetSkill(skill.SkillMaster);
			// Inborn is set after the dirty flag is raised, which still works because drawing
			// waits for LateUpdate.
			this.Inborn	= skill.isInborn;
		}
		public void SetActive(bool active)
		{
			this.Active	= active;
			this.isDirty = true;
		}
		public void SetInborn(bool inborn)
		{
			this.Inborn	= inborn;
			this.isDirty = true;
		}

		void LateUpdate()
		{
			if(isDirty == false)
			{
				return;
			}

			// With no skill the texts are cleared and the background falls back to blue; star and
			// outlines keep their previous state.
			if(Skill != null)
			{
				this.titleText.text	= this.Skill.title;
				this.levelText.text = this.Skill.level.ToString();

				this.baseImage.enabled		= true;
				this.starImage.enabled		= true;
			
				//背景
				this.baseImage.sprite		= this.GetSprite(this.Skill);
				//星
				{
					Sprite starSprite		= this.GetStarSprite(this.Skill);
					if(starSprite == null)
					{
						starImage.gameObject.SetActive(false);
					}
					else
					{
						starImage.sprite	= starSprite;
					}
				}
				//縁取り
				TextOutlineEX titleOutline = titleText.gameObject.GetComponent<TextOutlineEX>();
				if(titleOutline != null)
				{
					titleOutline.OutlineColor = this.GetColor(this.Skill);
				}
				TextOutlineEX levelOutline = levelText.gameObject.GetComponent<TextOutlineEX>();
				if(levelOutline != null)
				{
					levelOutline.OutlineColor = this.GetColor(this.Skill);
				}
			}
			else
			{
				this.titleText.text			= string.Empty;
				this.levelText.text			= string.Empty;
				this.baseImage.sprite		= this.blue;
			}
			//お悩みスキルは、LV表記もしないので
			levelText.gameObject.SetActive(
					Inborn								//所持スキル
				&&	Skill != null
				&&	Skill.isWorry == false	//お悩みじゃない
				);
			// 非表示中
			baseImage.color = Active ? Color.white : Color.gray;
			
			isDirty = false;
		}

		/// <summary>
		/// Worry skills are always red; otherwise rarity above zero gives pink, and rarity zero or
		/// below gives blue when inborn and light blue when not, e.g. a non-inborn rarity 0 skill
		/// gets lightBlue.
		/// </summary>
		private Sprite GetSprite(SkillMasterModel skill)
		{
			if(skill.isWorry == true)
			{
				return red;
			}
			else if(Inborn == true)
			{
				if(skill.rarity > 0)
				{
					return pink;
				}
				else
				{
					return blue;
				}
			}
			else
			{
				if(skill.rarity > 0)
				{
					return pink;
				}
				else
				{
					return lightBlue;
				}
			}
		}

		/// <summary>
		/// Returns null for worry skills, which makes LateUpdate hide the star object; non-inborn
		/// skills get the variants with a star, inborn ones the plain backs.
		/// </summary>
		private Sprite GetStarSprite(SkillMasterModel skill)
		{
			if(skill.isWorry == true)
			{
				return null;
			}
			else if(Inborn == true)
			{
				if(skill.rarity > 0)
				{
					return pinkBack;
				}
				else
				{
					return blueBack;
				}
			}
			else
			{
				if(skill.rarity > 0)
				{
					return pinkBackWithStar;
				}
				else
				{
					return blueBackWithStar;
				}
			}
		}

		/// <summary>
		/// Checks rarity before Inborn, unlike the sprite choice: a rare skill is Pink1 either way,
		/// and only common skills split into Blue when inborn and LightBlue otherwise.
		/// </summary>
		Color GetColor(SkillMasterModel skill)
		{
			if(skill.isWorry == true)
			{
				return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.Red).color;
			}
			else if(skill.rarity > 0)
			{
				return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.Pink1).color;
			}
			else if(Inborn == true)
			{
				return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.Blue).color;
			}
			else
			{
				return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.LightBlue).color;
			}
			
		}
		
	}
}
