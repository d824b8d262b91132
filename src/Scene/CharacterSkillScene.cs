/*
 * Runs the character skill screen. SceneStart records the character and its skills, fixes the list
 * order by skill tree and fills the header. Two per-frame observables then react to changes. When
 * the player's stored copy of this character changes, the icons for up to four inborn skills are
 * rebuilt and a skill is selected again. When the user object changes, the soul stone display is
 * refreshed. Selecting a skill highlights its icon and shows the worrying panel or the flowering
 * panel according to the skill's isWorry flag. The static Animating flag, set by the panels, makes
 * the back key do nothing during an effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
    [TipsTag("character")]
    [SceneManifest("CharacterSkill", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class CharacterSkillScene : SceneBase<CharacterSkillScene, Character>
    {   
        // 技の数
        private const int MaxSkillCount = 4;

        [SerializeField]
        Text characterName;

        [SerializeField]
        RawImage characterImage;

        [SerializeField]
        Image rarityImage;

        [SerializeField]
        List<RectTransform> iconLocators = new List<RectTransform>();
        
        [SerializeField]
        SoulStoneDisplayController possessionSouls;

        [SerializeField]
        FloweringModeContents floweringModeContents;

        [SerializeField]
        WorryingModeContents worryingModeContents;
    
        Character character;
        List<GameObject> skillIcons = new List<GameObject>();
        List<Skill> skills = new List<Skill>();
        /// <summary>
        /// Skill tree ID of the selected skill, 0 when there is none. It is read by
        /// SetDefaultSelectedItem after icons are rebuilt.
        /// </summary>
        int selectedSkillId;

        /// <summary>スキル一覧の表示順。keyはスキルツリーID</summary>
        Dictionary<int, int> skillSiblingIndex = new Dictionary<int, int>();

        /// <summary>演出の最中はボタンによる別の操作を受け付けないようにする必要があるフラグ。</summary>
        public static bool Animating { get; set; }

        /// <summary>花開く演出のタイプ</summary>
        public enum FloweringAnimarionType
        {
            ResolveWorry,

            LevelUp,
        }

        // タイトル
        [SerializeField]
        GameObject skillTitlePrefab;

        void Awake()
        {
            // The character image and both panels stay hidden until SceneStart or a skill
            // selection turns them on.
            characterImage.gameObject.SetActive(false);
            floweringModeContents.gameObject.SetActive(false);
            worryingModeContents.gameObject.SetActive(false);
        }

        public override void SceneStart(Character argument)
        {
            this.character = argument;
            this.skills = argument.Skills;
            // Sibling order is fixed once from the initial skill list, and later icon rebuilds
            // reuse these indices by tree ID.
            InitSkillSiblingIndex(this.skills);

            floweringModeContents.Character = this.character;
            worryingModeContents.Character = this.character;

            characterImage.gameObject.SetActive(true);
            characterImage.texture = character.CharacterMaster.GetCharacterSmallTexture();
            // キャラ名に敬称略や姓名を表示させるように、ProfileMasterのFullNameを使う
            characterName.text = character.ProfileMaster.FullName;
            rarityImage.sprite = character.CharacterMaster.GetRaritySpriteLarge();

            // Emits on the first frame the character is found. It emits again whenever the
            // looked-up object is not equal to the previous one under default equality, and each
            // emission destroys and rebuilds the icons.
            this.UpdateAsObservable()
                .Where(_ => !Player.Character.IsNull())
                .Where(_ => Player.Character.GetCharacterById(character.id) != null)
                .Select(_ => Player.Character.GetCharacterById(character.id))
                .DistinctUntilChanged()
                .Subscribe(updated => {
                    if (updated == null) { return; }
                    this.character = updated;
                    floweringModeContents.Character = updated;
                    worryingModeContents.Character = updated;

                    this.skills = updated.Skills;

                    // スキルアイコンの再生成
                    DestroySkillIcons();
                    CreateSkillIcons(skills);
                    if (this.skills != null && this.skills.Count > 0)
                    {
                        SetDefaultSelectedItem();
                    }
                    else
                    {
                        Debug.Log("[CharacterSkillScene] no skill");
                        DisableSkillContents();
                    }
                })
                .AddTo(gameObject);

            this.UpdateAsObservable()
                .Where(_ => !Player.User.IsNull())
                .Select(_ => Player.User.Get.user)
                .DistinctUntilChanged()
                .Subscribe(user => {
                    this.possessionSouls.SetPoints(user.skillPoints, null, true);
                })
                .AddTo(gameObject);

            // The flag is static, so it is reset here to drop any value left from an earlier
            // instance of this scene.
            Animating = false;
        }

        public override void SceneBackKeyDelegate()
        {
            if (Animating) { return; }
            CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Talent);
        }

        #region スキル一覧表示関係
        void InitSkillSiblingIndex(List<Skill> skills)
        {
            selectedSkillId = 0;
            if (skills == null) { return; }
            for (int i = 0; i < skills.Count; i++)
            {
                // Dictionary.Add throws on a repeated tree ID, so each skill in the list must
                // belong to a different tree. For example, trees 7, 3, 9 map to indices 0, 1, 2,
                // and 7 becomes the default selection.
                skillSiblingIndex.Add(skills[i].SkillMaster.skillTreeId, i);
                if (i == 0)
                {
                    selectedSkillId = skills[i].SkillMaster.skillTreeId;
                }
            }
        }

        void CreateSkillIcons(List<Skill> skills)
        {
            if (skills == null) { return; }
            int count = 0;
            foreach (var sk in skills) {
                // count advances only when an icon is created, so at most MaxSkillCount inborn
                // skills appear. Each icon goes on the locator matching its position among the
                // shown icons, and non-inborn skills do not use up a locator.
                if (MaxSkillCount <= count) { break; }
                // 固有の技だけを一覧に表示する
                if (!sk.isInborn) { continue; }
                var obj = GameObjectUtil.Instantiate(skillTitlePrefab, iconLocators[count], "SkillItem");
                obj.SetActive(true);

                var item = obj.GetComponent<SkillTitleListItem>();
                if (item == null) { continue; }
                item.SetSkill(sk);
                item.SetOnClick(() => {
                    PersistentSingleton<AudioManager>.I.PlaySe("se_006");
                    OnSelectedSkill(item.Skill);
                });
                // Sorting by descending level makes First the tree's top level. The max-level mark
                // shows only when the held skill is that top entry and is not a worry skill.
                IEnumerable<Model.Master.Skill> maxLevelSkillMasters = Manager.Master.Skill.Where(a => a.skillTreeId == sk.SkillMaster.skillTreeId).OrderByDescending(a => a.level);

                Model.Master.Skill maxLevelSkillMaster = maxLevelSkillMasters.First();

                item.SetMaxLevelIcon(sk.SkillMaster.id == maxLevelSkillMaster.id && !sk.SkillMaster.isWorry);

                skillIcons.Add(obj);

                // Uses the position from InitSkillSiblingIndex. A tree ID absent from that
                // dictionary makes the indexer throw KeyNotFoundException.
                obj.transform.SetSiblingIndex(skillSiblingIndex[sk.SkillMaster.skillTreeId]);
                count++;
            }
            if (skillIcons.Count == 0) { return; }
            var firstItem = skillIcons[0].GetComponent<SkillTitleListItem>();
            // Selecting the first icon here also sets selectedSkillId through UpdateSelectedSkill,
            // before SetDefaultSelectedItem reads that field.
            OnSelectedSkill(firstItem.Skill);
        }

        void DestroySkillIcons()
        {
            foreach (var icon in skillIcons)
            {
                Destroy(icon);
            }
            skillIcons.Clear();
        }

        void SetDefaultSelectedItem()
        {
            if (skills == null || skills.Count == 0) { return; }
            if (selectedSkillId != 0) //技を強化した時は、選択中の技をそのまま選択する
            {
                // Requires a skill from the remembered tree to still be in the list, since
                // SkillMaster is read straight from the FirstOrDefault result.
                var sk = skills.Where(a => a.SkillMaster.skillTreeId == selectedSkillId).FirstOrDefault().SkillMaster;
                if (sk != null)
                {
                    OnSelectedSkill(sk);
                }
                return;
            }

            // 描画時に一番上の要素を選択している
            var default_selected_skill = skills.FirstOrDefault().SkillMaster;
            OnSelectedSkill(default_selected_skill);
        }

        public void OnSelectedSkill(Model.Master.Skill selectedSkill)
        {
            if (selectedSkill == null) { return; }
            UpdateSelectedSkill(selectedSkill);
            SwitchSkillContents(selectedSkill);
        }

        void UpdateSelectedSkill(Model.Master.Skill selectedSkill)
        {
            foreach (var skill in skillIcons)
            {
                var item = skill.GetComponent<SkillTitleListItem>();
                if (item == null || item.Skill == null)
                {
                    item.SetSelected(false);
                    continue;
                }
                item.SetSelected(item.Skill.id == selectedSkill.id);
                // This assignment sits inside the loop, so the tree ID is stored only when at
                // least one icon exists.
                selectedSkillId = selectedSkill.skillTreeId;
            }
        }

        public void SwitchSkillContents(Model.Master.Skill selectedSkill)
        {
            if (selectedSkill == null) {
                Debug.LogError("[CharacterSkillScene] skill master not found");
                return;
            }
            // The shown panel receives the chosen master plus the held skill of the same tree as
            // its current skill. That tree must be among the character's skills for
            // skill.SkillMaster to be read.
            var skill = skills.Find(a => a.SkillMaster.skillTreeId == selectedSkill.skillTreeId);

            // どっちのモードが表示されているかを適宜切り替える
            if (selectedSkill.isWorry) {
                // The other panel is deactivated in each branch, so only one mode is visible at a
                // time.
                floweringModeContents.gameObject.SetActive(false);
                worryingModeContents.gameObject.SetActive(true);
                worryingModeContents.SetSkill(selectedSkill, skill.SkillMaster);
            }
            else {
                worryingModeContents.gameObject.SetActive(false);
                floweringModeContents.gameObject.SetActive(true);
                floweringModeContents.SetSkill(selectedSkill, skill.SkillMaster);
            }
        }

        void DisableSkillContents()
        {
            // Called when the updated character has no skills, leaving the header and the emptied
            // icon list visible.
            floweringModeContents.gameObject.SetActive(false);
            worryingModeContents.gameObject.SetActive(false);
        }
#endregion
    }
}
