/*
 * Drives the result screen shown after a level-up. SetResult is the entry point: it fills the
 * header from the after character and shows the pitcher rows only for pitchers. It writes the
 * before values and starts the exp gauge animation. While the gauge runs, each filled segment
 * raises the displayed level and replays the flash animations. When the gauge completes,
 * AfterResult writes the after values, level and excess gains, and plays a voice. Start wires
 * three controls: returning to the setup view, skipping the gauge, and a long press that opens the
 * character detail.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class LevelupResultView : MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private Text levelText;

        [UnityEngine.SerializeField]
        private Text maxLevelText;

        [UnityEngine.SerializeField]
        private Text upLevel;

        [UnityEngine.SerializeField]
        private Text excesses;

        [UnityEngine.SerializeField]
        private Text upExcesses;

        [UnityEngine.SerializeField]
        private Image rarity;

        [UnityEngine.SerializeField]
        private Text characterName;

        [UnityEngine.SerializeField]
        private RawImage characterPhoto;

        [UnityEngine.SerializeField]
        private Button characterButton;     

        [UnityEngine.SerializeField]
        private Animator levelupTextAnime;

        [UnityEngine.SerializeField]
        private Animator levelupGaugeAnime;

        [UnityEngine.SerializeField]
        private LevelupResultStatus resultStatus;

        [UnityEngine.SerializeField]
        private LevelupResultAbility resultAbility;

        [UnityEngine.SerializeField]
        private Button levelupButton;

        [UnityEngine.SerializeField]
        private ExpGaugeAnimation expBar;

        [UnityEngine.SerializeField]
        private Text expForNextLevel;

        [UnityEngine.SerializeField]
        private GameObject backButton;

        [UnityEngine.SerializeField]
        private Button skipAnimation;

        [UnityEngine.SerializeField]
        private LevelupScene scene;

        /// <summary>
        /// Set by SetResult. Until then it is null, and the long press does nothing.
        /// </summary>
        private Character afterCharacter;

        /// <summary>
        /// Hashed once so Animator.Play can take integer state ids.
        /// </summary>
        private static readonly int gaugeFlashAnime = Animator.StringToHash("Ani_LevelupGaugeAnimation");

        private static readonly int textAnime = Animator.StringToHash("Ani_LevelupTextAnimation");

        public void Start()
        {
            levelupButton.OnOneClick(() =>
            {
                scene.ChangeViewMode(LevelupScene.ViewMode.Default);
            });

            skipAnimation.OnOneClick(() =>
            {
                // Only tells the gauge to complete. The after values are written solely by the
                // completion callback passed to expBar.Play.
                expBar.Complete();
            });

            characterButton.OnLongPress(() =>
            {
                if (afterCharacter == null)
                {
                    return;
                }

                CharacterDetailScene.ChangeScene(afterCharacter, true);
            });
        }

        /// <summary>
        /// Order matters: the before values must be on screen before Exp starts the gauge, whose
        /// completion callback overwrites them. Pitcher rows follow the after character's role.
        /// </summary>
        public void SetResult(Character before, Character after)
        {
            afterCharacter = after;
            SetCharacter(after);
            resultStatus.TogglePitcherStatus(after.IsPitcher());
            resultAbility.TogglePitcher(after.IsPitcher());
            BeforeLevel(before);
            BeforeResult(before, after, before.Potential);
            Exp(before, after);
        }

        private void BeforeResult(Character before, Character after, Potential beforePotential)
        {
            resultStatus.BeforeFielder(before.FielderStatus);
            resultAbility.BeforeFielder(beforePotential);
            // Pitcher stats are only filled when the after character is a pitcher, matching the
            // rows enabled by TogglePitcherStatus.
            if (after.IsPitcher())
            {
                resultStatus.BeforePitcher(before.PitcherStatus);
                resultAbility.BeforePitcher(beforePotential);
            }
        }

        private void AfterResult(Character before, Character after, Potential beforePotential)
        {
            // Gain in excess count. For example, 1 before and 3 after gives 2, which shows "(+2)"
            // and selects "voice_025".
            int diff = after.Excesses.Count() - before.Excesses.Count();
            AfterLevel(before, after, diff);
            Potential afterPotential = after.Potential;
            resultStatus.AfterFielder(before.FielderStatus, after.FielderStatus);
            resultAbility.AfterFielder(beforePotential, afterPotential);
            if (after.IsPitcher())
            {
                resultStatus.AfterPitcher(before.PitcherStatus, after.PitcherStatus);
                resultAbility.AfterPitcher(beforePotential, afterPotential);
            }
            string voice = "voice_024";
            if (diff > 0)
            {
                voice = "voice_025";
            }
            // "voice_024" plays by default, and "voice_025" only when the excess count rose.
            AudioManager.I.PlayVoiceProfile(after.CharacterProfileId, voice);
        }

        private void SetCharacter(Character character)
        {
            characterName.text = character.ProfileMaster.FullName;
            rarity.sprite = character.CharacterMaster.GetRaritySpriteLarge();
            characterPhoto.texture = character.CharacterMaster.GetCharacterSmallTexture();
            // Shows the after character's maximum level as "/N" beside the level text.
            maxLevelText.text = string.Format("/{0}", character.GetMaxLevel());
        }

        private void Exp(Character before, Character after)
        {
            skipAnimation.gameObject.SetActive(true);
            levelupTextAnime.gameObject.SetActive(false);
            // A local counter starting at the before level. It only feeds the text during the
            // animation; AfterLevel later writes after.level directly.
            int levelValue = before.level;
            // Starts true and is cleared after the first play, so "voice_020" plays at most once
            // per Exp call, however many levels are gained.
            var isVoicePlayed = true;
            Action<int, int, bool> completeAnime = (start, end, isLast) =>
            {
                // A segment that ends at GaugeMax and is not the last one counts as one gained
                // level. From level 5, two such segments show 6 and then 7.
                if (end == ExpGaugeAnimation.GaugeMax && !isLast)
                {
                    levelupGaugeAnime.gameObject.SetActive(true);
                    // Layer 0 with normalized time 0 restarts the animation from its start, so
                    // consecutive level-ups each replay it.
                    levelupGaugeAnime.Play(gaugeFlashAnime, 0, 0f);
                    levelupTextAnime.gameObject.SetActive(true);
                    levelupTextAnime.Play(textAnime, 0, 0f);
                    levelText.text = string.Format(LevelupField.UpstringFormat, ++levelValue);

                    if (isVoicePlayed)
                    {
                        AudioManager.I.PlayVoiceProfile(after.CharacterProfileId, "voice_020");
                        isVoicePlayed = false;
                    }
                }
            };

            // Runs once the gauge finishes. It writes all after values and hides the skip button,
            // since there is nothing left to skip.
            Action completeLevelup = () =>
            {
                AfterResult(before, after, before.Potential);
                skipAnimation.gameObject.SetActive(false);
            };
            expBar.Play(before, after, completeAnime, completeLevelup);
        }

        private void BeforeLevel(Character before)
        {
            levelText.text = before.level.ToString();
            excesses.text = before.Excesses.Show();
            expForNextLevel.gameObject.SetActive(false);
            upLevel.gameObject.SetActive(false);
            upExcesses.gameObject.SetActive(false);

            // At maximum level the gauge is preset to 100 before playing.
            if (before.IsMaxLevel())
            {
                expBar.SetCurrentValue(100);
            }
        }

        private void AfterLevel(Character before, Character after, int excessCount)
        {
            levelText.text = after.level.ToString();
            var resultLevel = after.level - before.level;
            // The level gain label is shown only for a positive gain; ResultString would return
            // empty otherwise.
            upLevel.gameObject.SetActive(resultLevel > 0);
            upLevel.text = LevelupResultStatus.ResultString(resultLevel);

            excesses.text = after.Excesses.Show();
            upExcesses.gameObject.SetActive(excessCount > 0);
            upExcesses.text = LevelupResultStatus.ResultString(excessCount);
            expForNextLevel.gameObject.SetActive(true);
            // The exp text stays hidden during the animation and appears only here, filled from
            // the after character.
            expForNextLevel.text = string.Format(Localize.I.Get("LevelUpExpForNextLevel"), after.GetNextLevelExp());
        }
    }
}
