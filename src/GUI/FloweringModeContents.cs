/*
 * Fills the flowering-mode panel for one skill tree. SetSkill clears the grid, shows the user's
 * skill points and collects every master skill in the same tree with a level above 0. Whether the
 * skill's rarity is above 0 decides the header sprite and the outline colour of the title and
 * level texts. Level-1 entries only supply explanation text. Each higher level becomes a grid
 * item: an upgraded item for levels up to the shown skill's level, and an upgradable item wired to
 * the shared animation creator for levels above it. PlayAnimation sets the scene-wide Animating
 * flag and clears it from the creator's finish callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Scene;

namespace Minerel.GUI
{
    public class FloweringModeContents : MonoBehaviour, ICharacterSkillContents
    {
        [SerializeField]
        Text skillExplanationText;
        [SerializeField]
        Text currentSkillTitle;
        [SerializeField]
        Text currentLevelText;
        [SerializeField]
        SoulStoneDisplayController soulStones;

        [SerializeField]
        Image headerImage;
        [SerializeField]
        Sprite nomalHeaderSprite;
        [SerializeField]
        Sprite rareHeaderSprite;

        [SerializeField]
        GameObject floweringItemUpgradablePrefab;
        [SerializeField]
        GameObject floweringItemUpgradedPrefab;

        [SerializeField]
        GridViewController gridView;

        [SerializeField]
        FloweringAnimationCreator floweringAnimationCreator;

        public Character Character { get; set; }

        public void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill)
        {
            // Clearing comes before the null check, so a null skill leaves an empty grid rather
            // than the previous tree's items.
            gridView.DeleteAllNode();
            if (skill == null) {
                Debug.LogError("[FloweringModeContents] skill is null");
                return;
            }

            soulStones.SetPoints(Player.User.Get.user.skillPoints, null, false);
            // maxLevel below takes the level of the last match in master order, and falls back to
            // the skill's own level when nothing matches. For example, with tree levels 1, 2, 3
            // and a level-2 skill, the label is formatted with 2 and 3.
            List<Model.Master.Skill> sameKindSkills = Manager.Master.Skill.Where(a => a.skillTreeId == skill.skillTreeId && a.level > 0).ToList();

            //最大レベルの取得
            int maxLevel = (sameKindSkills == null || sameKindSkills.Count <= 0) ? skill.level : sameKindSkills.LastOrDefault().level;

            currentSkillTitle.text = skill.title;
            currentLevelText.text = NonMonoSingleton<Localize>.I.Format("SkillLevelInTree", skill.level, maxLevel);
            headerImage.sprite = skill.rarity > 0 ? rareHeaderSprite : nomalHeaderSprite;

            TextOutlineEX title_TextOutline = currentSkillTitle.gameObject.GetComponent<TextOutlineEX>();
            if (title_TextOutline != null)
            {
                title_TextOutline.OutlineColor = GetColor(skill);
            }
            TextOutlineEX level_TextOutline = currentLevelText.gameObject.GetComponent<TextOutlineEX>();
            if (level_TextOutline != null)
            {
                level_TextOutline.OutlineColor = GetColor(skill);
            }

            foreach (var item in sameKindSkills)
            {
                // Items are visited in master order, so the explanation ends as the description of
                // the last entry at or below the current level. The level-1 entry covers a skill
                // with no upgrades yet.
                if (1 == item.level)
                {
                    skillExplanationText.text = item.description;
                }
                else
                {
                    SkillFloweringItem newItem = null;
                    if (item.level <= skill.level) //現在のレベルよりも低い場合
                    {
                        newItem = GameObjectUtil.InstantiateWith<SkillFloweringItemUpgraded>(floweringItemUpgradedPrefab, null, null);
                        skillExplanationText.text = item.description;
                    }
                    else //現在のレベルより高い場合
                    {
                        var itemUpgradable = GameObjectUtil.InstantiateWith<SkillFloweringItemUpgradable>(floweringItemUpgradablePrefab, null, null);
                        // Upgradable items get this panel's animation creator, so their effects
                        // are instantiated under that creator's transform.
                        itemUpgradable.floweringAnimationCreator = floweringAnimationCreator;


                        newItem = itemUpgradable;
                    }

                    if (newItem != null)
                    {
                        newItem.SetSkill(item, currentSkill, null);
                        gridView.AddNode(newItem.gameObject);
                        newItem.Character = Character;

                        // Each node's sibling index is set from its level, so nodes are ordered by
                        // level among the grid's children.
                        newItem.transform.SetSiblingIndex(item.level); //レベル順に並べる
                    }
                }                    
            }
        }

        void PlayAnimation()
        {
            // The static flag makes the scene ignore the back key until the finish callback clears
            // it, after a 0-second delay and a 3-second lifetime.
            CharacterSkillScene.Animating = true;
            // 演出再生の大まかな流れを作る
            var param = new FloweringAnimationCreator.Argument
            {
                characterProfileId = Character.CharacterProfileId,
                delayTime = 0,
                timeToDestroy = 3f,
                onFinishEvent = () =>
                {
                    CharacterSkillScene.Animating = false;
                }
            };

            floweringAnimationCreator.PlayAnimationWith(param);

        }

        /// <summary>
        /// Returns pink for rare skills (rarity above 0) and light blue otherwise, the same split
        /// as the header sprite choice in SetSkill.
        /// </summary>
        private Color GetColor(Model.Master.Skill skill)
        {
            if (skill.rarity > 0)
            {
                return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.Pink1).color;
            }
            else
            {
                return TextSetting.I.GetEffectColorSetting(TextSetting.EffectColor.LightBlue).color;
            }
        }
    }
}
