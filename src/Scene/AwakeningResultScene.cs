/*
 * Shows the outcome of an awakening by comparing the character before and after. SceneStart fills
 * the header, the level and skill-slot limits, the awakening stars, and the status and ability
 * panels. In the tutorial it replaces the normal awaken button with a guided one and returns
 * before wiring any other input. Otherwise the awaken button and the back key both return to
 * awakening character selection, and a long press opens the character's detail. The star effect
 * plays right away when the success card ids are unchanged, or after the power-up dialog emits
 * when they changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Scene
{
    [SceneManifest("AwakeningResult", IgnoreHistory = true,
        LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class AwakeningResultScene : SceneBase<AwakeningResultScene, AwakeningResultScene.Argument>
    {
        /// <summary>
        /// Data passed in by the caller: the character before and after awakening, and whether the
        /// scene is shown in the tutorial.
        /// </summary>
        public class Argument
        {
            public Character baseCharacter;
            public Character resultCharacter;
            public bool isTutorial;
        }
        [SerializeField] private Image rarity;
        [SerializeField] private Text characterName;
        [SerializeField] private RawImage characterPhoto;
        [SerializeField] private Button characterButton;
        [SerializeField] private Text levelText;
        [SerializeField] private Text levelUpText;
        [SerializeField] private Text skillSlotText;
        [SerializeField] private Text skillSlotUpText;
        [SerializeField] private LevelupImageField rarityUp;
        [SerializeField] private AwakeningSituation awakeningSituation;
        [SerializeField] private LevelupResultStatus resultStatus;
        [SerializeField] private LevelupResultAbility resultAbility;
        [SerializeField] private Button awakeButton;
        [SerializeField] private Button tutorialAwakeButton;
        public override void SceneStart(Argument arg)
        {
            PersistentSingleton<AudioManager>.I.ResumeBgm();

            var baseCharacter = arg.baseCharacter;
            var resultCharacter = arg.resultCharacter;
            
            rarity.sprite = resultCharacter.CharacterMaster.GetRaritySpriteLarge();
            characterName.text = resultCharacter.ProfileMaster.FullName;
            characterPhoto.texture = resultCharacter.CharacterMaster.GetCharacterSmallTexture();
            
            // ShowAwakeResult must run before any PlayStarAnimation call below, because its SetNum
            // stores the current count that the animation uses to pick a star.
            ShowAwakeResult(baseCharacter, resultCharacter);
            ShowResult(baseCharacter, resultCharacter);
            
            if (arg.isTutorial)
            {
                TutorialDialog();
                return;
            }
            awakeButton.OnOneClick(() => { CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect); });
            characterButton.OnLongPress(() => { CharacterDetailScene.ChangeScene(resultCharacter, true); });
            if (!IsSuccessCardEqual(baseCharacter, resultCharacter))
            {
                var characters = new List<Character>
                {
                    baseCharacter, resultCharacter
                };
                // Both characters go to the dialog, and the star effect waits until the dialog's
                // observable emits.
                TrainingMenuPowerupDialog.OpenAsObservable(characters).Subscribe(_ =>
                {
                    awakeningSituation.PlayStarAnimation();
                });
            }
            else
            {
                awakeningSituation.PlayStarAnimation();
            }
        }
        public override void SceneBackKeyDelegate () 
        {
            CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect);
        }

        private void TutorialDialog()
        {
            awakeButton.gameObject.SetActive(false);
            tutorialAwakeButton.gameObject.SetActive(true);
            
            var guideFingerData = new GuideFingerData();
            guideFingerData.target = tutorialAwakeButton.gameObject;
            guideFingerData.direction = GuideFingerData.Direction.Down;
            // Once the guide dialog emits, control goes to the tutorial scene with progress set to
            // Awakening, so the tutorial path never reaches the normal buttons.
            TutorialGuideFingerDialog.OpenAsObservable(guideFingerData).Subscribe(_ =>
            {
                TutorialScene.Argument arg = new TutorialScene.Argument();
                arg.progress = Tutorial.TutorialProgress.Awakening;
                TutorialScene.ChangeScene(arg, SceneOption.None);
            });
        }
        private void ShowAwakeResult(Character before, Character after)
        {
            // The level line shows the current level next to the new maximum level, which is
            // wrapped in the shared up-string format.
            levelText.text = string.Format(Localize.I.Get("LevelFormat"), after.level,
                string.Format(global::LevelupField.UpstringFormat, after.GetMaxLevel()));
            // The "up" markers appear only when the value strictly grew, so an equal maximum level
            // or slot count leaves them hidden.
            levelUpText.gameObject.SetActive(after.GetMaxLevel() > before.GetMaxLevel());

            // Inborn skills are not counted, so the text shows learned skills against the total
            // slots. For example, 2 learned skills and 4 slots give "2/" followed by the formatted
            // 4.
            var skillNum = after.Skills.Count(a => !a.isInborn);
            skillSlotText.text = string.Concat(skillNum, "/", string.Format(global::LevelupField.UpstringFormat, after.SkillSlots));
            skillSlotUpText.gameObject.SetActive(after.SkillSlots > before.SkillSlots);
            rarityUp.SetStatus(before.CharacterMaster.GetRaritySpriteLarge(), after.CharacterMaster.GetRaritySpriteLarge());
            // The awakening counts are looked up from master data by the character id, not read
            // from the after object. The stars are drawn here without animation, which SceneStart
            // triggers later.
            var limitNum = Master.Awakening.GetLimitAwakeningNum(after.characterId);
            var currentNum = Master.Awakening.GetCurrentAwakeningNum(after.characterId);
            awakeningSituation.SetNum(limitNum, currentNum, false);
        }
        private void ShowResult(Character before, Character after)
        {
            // The pitcher panels are switched on or off from the result character. Fielder values
            // are always filled, while pitcher values are filled only when the result is a
            // pitcher.
            resultStatus.TogglePitcherStatus(after.IsPitcher());
            resultAbility.TogglePitcher(after.IsPitcher());

            var baseStatus = before.Potential;
            var afterStatus = after.Potential;

            this.resultStatus.AfterFielder(before.FielderStatus, after.FielderStatus);
            resultAbility.AfterFielder(baseStatus, afterStatus);

            if (after.IsPitcher())
            {
                this.resultStatus.AfterPitcher(before.PitcherStatus, after.PitcherStatus);
                resultAbility.AfterPitcher(baseStatus, afterStatus);
            }
        }
	    
        /// <summary>
        /// Returns the after value, and adds a colored signed difference when the value changed.
        /// For example, 10 to 13 gives "13(&lt;color=…&gt;+3&lt;/color&gt;)" in green, 13 to 10
        /// gives "10(…-3…)" in red, and equal values give just "13". The format string wraps only
        /// the after value.
        /// </summary>
        private string GetParameterText(int before, int after, string format = "{0}")
        {
            var diff = after - before;
            if (diff == 0)
            {
                return after.ToString();
            }

            // The difference is never zero at this point, so a result of 0 or more here means a
            // positive change.
            var color = diff >= 0 ? TextSetting.FontColor.Green : TextSetting.FontColor.Red;
            var colorCode = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(color).color);
            var diffString = diff >= 0 ? "+" + diff : diff.ToString();
            return $"{string.Format(format, after.ToString())}(<color={colorCode}>{diffString}</color>)";
        }

        /// <summary>
        /// Builds an id list for each character, with the deck card first and then any shop cards.
        /// A null shop list adds nothing.
        /// </summary>
        private bool IsSuccessCardEqual(Character before, Character after)
        {
            var beforeIds = new List<int>
            {
                before.GetSuccessDeckCard().id
            };
            if (before.GetSuccessShopCards() != null)
            {
                beforeIds.AddRange(before.GetSuccessShopCards().Select(a => a.id).ToList());
            }

            var afterIds = new List<int>
            {
                after.GetSuccessDeckCard().id
            };
            if (after.GetSuccessShopCards() != null)
            {
                afterIds.AddRange(after.GetSuccessShopCards().Select(a => a.id).ToList());
            }
            
            // SequenceEqual also compares order, so the same ids in a different order count as a
            // change.
            return beforeIds.SequenceEqual(afterIds);
        }
    }
}
