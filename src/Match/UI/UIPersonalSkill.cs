/*
 * Shows one skill entry in the player's skill list. SetSkill fills the name, the level and the
 * inactive and max-level markers from a Skill, and picks a sound effect by skill type. SetActive
 * shows or hides the entry and plays that sound. SetTriggerReady starts the entry's "Ready"
 * animation when the list asks for a given skill colour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using Minerel.Match.Data;
using Minerel.Manager;

namespace Minerel.Match.UI
{
    public class UIPersonalSkill : MonoBehaviour
    {
        [SerializeField]
        private Text skillName;
        [SerializeField]
        private Text skillLevel;

        // レベルが最大の時表示する固定テキストのゲームオブジェクト
        [SerializeField]
        private GameObject skillLevelMax;
        [SerializeField]
        private GameObject unActive;
        [SerializeField]
        private GameObject unActiveSkillLevelMax;

        [SerializeField]
        protected Animator animator = null;

        private bool isLevelMax = false;

        private string seId;
        private Skill.SkillColor skillColor;
        /// <summary>
        /// Copied from the skill in SetSkill; an inactive entry never plays its Ready animation.
        /// </summary>
        private bool inActive = false;

        /// <summary>
        /// スキル一つのゲームオブジェクトの表示変更
        /// </summary>
        public void SetActive(bool val)
        {
            gameObject.SetActive(val);
            // The sound plays on both show and hide. Its id is set in SetSkill, so SetSkill has to
            // run first for the sound to match the skill.
            PersistentSingleton<AudioManager>.I.PlaySe(seId);
        }

        /// <summary>
        /// スキルのセット
        /// </summary>
        public void SetSkill(Skill skill)
        {
            if(skill == null)
            {
                Debug.LogError("skill is null.");
                return;
            }

            this.skillColor = skill.skillColor;
            this.inActive = skill.inActive;

            if(skillName != null)
            {
                skillName.text = skill.skillName;
            }
            else
            {
                Debug.LogError("skillName is null.");
            }

            // A missing level text is skipped without a log, unlike the name.
            if(skillLevel != null)
            {
                skillLevel.text = skill.skillLevel;
            }

            isLevelMax = skill.isLevelMax;

            // Inactive skills show the greyed overlay and, at max level, its own max marker;
            // active skills show only the normal max marker. These markers are only ever switched
            // on here, never off.
            if(skill.inActive)
            {
                if(isLevelMax && unActiveSkillLevelMax != null)
                {
                    unActiveSkillLevelMax.SetActive(true);
                }
                if(unActive != null)
                {
                    unActive.SetActive(true);
                }
            }
            else
            {
                if(isLevelMax && skillLevelMax != null)
                {
                    skillLevelMax.SetActive(true);
                }
            }
            
            seId = GetSe(skill);
        }

        private string GetSe(Skill skill)
        {
            // Normal and Talent share one sound and Rare and TalentRare another; any type without
            // a case, such as UnMaster, falls back to the normal sound.
            switch(skill.type)
            {
                case Skill.Type.Normal:
                case Skill.Type.Talent:
                    return "se_016";
                case Skill.Type.Rare:
                case Skill.Type.TalentRare:
                    return "se_018";
                case Skill.Type.Bad:
                    return "se_012";
                default:
                    return "se_016";
            }
        }

        public void SetTriggerReady(Skill.SkillColor skillColor)
        {
            if(animator == null)
            {
                return;
            }

            // Fires only when the colour matches the one stored by SetSkill and the skill is not
            // inactive.
            if(this.skillColor == skillColor && !inActive)
            {
                animator.SetTrigger("Ready");
            }
        }
    }
}
