/*
 * Fills a pickup detail panel for one drawn character: rarity, element and position sprites, name,
 * alias, voice actor, pitcher or fielder stats, and the tabs in GachaPickupViewTab. SetCharacter
 * is the entry point. An SSR is shown as it is. A lower rarity also builds its next form from the
 * master and lets the user switch between the before-awakening and after-awakening forms. Both
 * forms share the isDisplayAfterAwakening flag: SetCharacter resets it, and the button handler
 * from Awake flips it before SetCharacterView redraws. Textures are cached by character id in two
 * dictionaries that are never cleared here, and each image change fades the image in.
 */
using System.Collections.Generic;
using DG.Tweening;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class GachaPickupViewStatus : MonoBehaviour
    {
        [SerializeField]
        private Image rarity;

        [SerializeField]
        private Image element;

        [SerializeField]
        private Image position;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private RawImage characterImage;

        /// <summary>
        /// Small textures of drawn lower-rarity forms, keyed by characterId; fetched on first
        /// display and reused afterwards.
        /// </summary>
        private Dictionary<int, Texture2D> beforeAwakeningTexture = new Dictionary<int, Texture2D>();

        /// <summary>
        /// Textures of SSR characters and of awakened forms, keyed by the id of the character they
        /// depict, so both paths share this map.
        /// </summary>
        private Dictionary<int, Texture2D> afterAwakeningTexture = new Dictionary<int, Texture2D>();

        /// <summary>
        /// True while the awakened form is shown.
        /// </summary>
        private bool isDisplayAfterAwakening = false;

        [SerializeField]
        private GameObject afterAwakeningWarning;

        [SerializeField]
        private Text characterName;

        [SerializeField]
        private Text characterAka;

        [SerializeField]
        private Text voiceActor;

        [SerializeField]
        private PitcherStatus pitcherStatus;

        [SerializeField]
        private FielderStatus fielderStatus;

        [SerializeField]
        private GameObject awakeningChangeObject;

        [SerializeField]
        private Button awakeningChange;

        [SerializeField]
        private Text awakeningChangeText;

        /// <summary>
        /// The drawn character on the lower-rarity path; it is not cleared when an SSR is set
        /// afterwards.
        /// </summary>
        private Character lowerRarityCharacter;

        /// <summary>
        /// On the SSR path this is the drawn character itself; on the lower-rarity path it is the
        /// built next form, or null when none exists.
        /// </summary>
        private Character upperRarityCharacter;

        [SerializeField]
        private GachaPickupViewTab tabView;

        /// <summary>
        /// The handler is registered once. Each click flips the flag and redraws every part of the
        /// panel through SetCharacterView.
        /// </summary>
        private void Awake()
        {
            awakeningChange.OnOneClick(delegate
            {
                isDisplayAfterAwakening = !isDisplayAfterAwakening;
                SetCharacterView();
            });
        }

        /// <summary>
        /// Resetting the flag first makes each newly set character open on its drawn form.
        /// </summary>
        public void SetCharacter(Character character)
        {
            isDisplayAfterAwakening = false;
            if (character.Rarity == RarityEnum.SSR)
            {
                SetUpperRarityCharacter(character);
            }
            else
            {
                SetLowerRarityCharacter(character);
            }

            // The new badge follows the drawn character, whichever form is being displayed.
            newIcon.gameObject.SetActive(character.isNew);
        }

        /// <summary>
        /// Exactly one of the two stat groups is active, chosen by IsPitcher. The values shown are
        /// talent-applied, not raw.
        /// </summary>
        private void SetCharacterStatuses(Character character)
        {
            rarity.sprite = character.CharacterMaster.GetRaritySpriteLarge();
            element.sprite = character.CharacterMaster.GetElementSprite();
            position.sprite = Position.GetPositionSprite(character.GetSuitablestPositionIndex());
            characterName.text = character.ProfileMaster.FullName;
            voiceActor.text = "cv." + character.CharacterMaster.GetCharacterProfile().cvActor;
            characterAka.text = character.CharacterMaster.asKnownAs;
            pitcherStatus.root.SetActive(character.IsPitcher());
            fielderStatus.root.SetActive(!character.IsPitcher());
            if (character.IsPitcher())
            {
                Minerel.Model.PitcherStatus talentAppliedPitcherStatus = character.GetTalentAppliedPitcherStatus();
                pitcherStatus.ballSpeed.text = talentAppliedPitcherStatus.ballSpeed.ToString();
                pitcherStatus.accuracy.text = talentAppliedPitcherStatus.accuracy.ToString();
                pitcherStatus.stamina.text = talentAppliedPitcherStatus.stamina.ToString();
            }
            else
            {
                Minerel.Model.FielderStatus talentAppliedFielderStatus = character.GetTalentAppliedFielderStatus();
                fielderStatus.meet.text = talentAppliedFielderStatus.meet.ToString();
                fielderStatus.power.text = talentAppliedFielderStatus.power.ToString();
                fielderStatus.agility.text = talentAppliedFielderStatus.agility.ToString();
                fielderStatus.defence.text = talentAppliedFielderStatus.defence.ToString();
            }
        }

        /// <summary>
        /// An SSR has no next form, so the toggle and the warning are hidden and only this
        /// character is drawn.
        /// </summary>
        private void SetUpperRarityCharacter(Character character)
        {
            upperRarityCharacter = character;
            awakeningChangeObject.SetActive(false);
            afterAwakeningWarning.SetActive(false);
            // A null texture is not cached, so the lookup is tried again the next time this
            // character is shown.
            if (!afterAwakeningTexture.IsContainsKey(upperRarityCharacter.characterId))
            {
                Texture2D characterSmallTexture = upperRarityCharacter.CharacterMaster.GetCharacterSmallTexture();
                if (characterSmallTexture != null)
                {
                    afterAwakeningTexture.Cache(upperRarityCharacter.characterId, characterSmallTexture);
                }
            }

            SetCharacterImage(afterAwakeningTexture.Get(upperRarityCharacter.characterId));
            SetCharacterStatuses(upperRarityCharacter);
            tabView.SetCharacter(upperRarityCharacter);
        }

        /// <summary>
        /// Maps the drawn rarity to the level cap of the next rarity: N uses the R cap, R uses the
        /// SR cap, and SR or any other value uses the SSR cap. The result is passed as the level
        /// when the next form is built.
        /// </summary>
        private int GetUpperRarityLevel(RarityEnum lowerRarity)
        {
            switch (lowerRarity)
            {
                case RarityEnum.N:
                    {
                        return SharedConstants.I.character.levelMax.r;
                    }
                case RarityEnum.R:
                    {
                        return SharedConstants.I.character.levelMax.sr;
                    }
                case RarityEnum.SR:
                    {
                        return SharedConstants.I.character.levelMax.ssr;
                    }
                default:
                    {
                        return SharedConstants.I.character.levelMax.ssr;
                    }
            }
        }

        private void SetLowerRarityCharacter(Character character)
        {
            lowerRarityCharacter = character;
            // The next form is looked up at characterId + 1. For example, an R with id 1001 builds
            // id 1002 at the SR level cap.
            upperRarityCharacter = Master.Character.CreateCharacterByCharacterId(character.characterId + 1, GetUpperRarityLevel(character.Rarity));
            if (!beforeAwakeningTexture.IsContainsKey(lowerRarityCharacter.characterId))
            {
                Texture2D characterSmallTexture = lowerRarityCharacter.CharacterMaster.GetCharacterSmallTexture();
                if (characterSmallTexture != null)
                {
                    beforeAwakeningTexture.Cache(lowerRarityCharacter.characterId, characterSmallTexture);
                }
            }
            // When no awakened form exists, only the drawn form is shown and the toggle and
            // warning are hidden.
            if (upperRarityCharacter == null)
            {
                awakeningChangeObject.SetActive(false);
                afterAwakeningWarning.SetActive(false);
                SetCharacterImage(beforeAwakeningTexture.Get(lowerRarityCharacter.characterId));
                SetCharacterStatuses(lowerRarityCharacter);
                tabView.SetCharacter(lowerRarityCharacter);
                return;
            }

            // The awakened texture is fetched from the lower character's master by the upper
            // rarity, but it is cached under the upper character's id, which is where
            // SetCharacterView reads it.
            if (!afterAwakeningTexture.IsContainsKey(upperRarityCharacter.characterId))
            {
                Texture2D characterSmallTextureByRarity = lowerRarityCharacter.CharacterMaster.GetCharacterSmallTextureByRarity((int)upperRarityCharacter.Rarity);
                if (characterSmallTextureByRarity != null)
                {
                    afterAwakeningTexture.Cache(upperRarityCharacter.characterId, characterSmallTextureByRarity);
                }
            }

            // SetCharacterView then draws the stats, tabs, label and image for the form chosen by
            // the flag. SetCharacter has just reset that flag to false.
            SetCharacterImage(beforeAwakeningTexture.Get(lowerRarityCharacter.characterId));
            SetCharacterView();
            // The toggle is only shown on this path, after both lower and upper characters exist.
            awakeningChangeObject.SetActive(true);
        }

        /// <summary>
        /// Redraws stats, tabs, warning, label and image for one form, both during setup and on
        /// each toggle click. It reads both lowerRarityCharacter and upperRarityCharacter, which
        /// the lower-rarity path sets before showing the toggle.
        /// </summary>
        private void SetCharacterView()
        {
            if (isDisplayAfterAwakening)
            {
                SetCharacterStatuses(upperRarityCharacter);
                tabView.SetCharacter(upperRarityCharacter);
                afterAwakeningWarning.SetActive(true);
                awakeningChangeText.text = Localize.I.Get("AfterAwakening");
                SetCharacterImage(afterAwakeningTexture.Get(upperRarityCharacter.characterId));
                isDisplayAfterAwakening = true;
            }
            else
            {
                SetCharacterStatuses(lowerRarityCharacter);
                tabView.SetCharacter(lowerRarityCharacter);
                afterAwakeningWarning.SetActive(false);
                awakeningChangeText.text = Localize.I.Get("BeforeAwakening");
                SetCharacterImage(beforeAwakeningTexture.Get(lowerRarityCharacter.characterId));
                isDisplayAfterAwakening = false;
            }
        }

        /// <summary>
        /// Keeps a white tint, sets alpha to 0, then tweens alpha to 1 over 0.4 seconds. Each call
        /// starts a new tween.
        /// </summary>
        private void SetCharacterImage(Texture setTexture)
        {
            characterImage.texture = setTexture;
            Color color = Color.white;
            color.a = 0f;
            characterImage.color = color;
            DOTween.ToAlpha(() => characterImage.color, delegate (Color value)
            {
                characterImage.color = value;
            }, 1f, 0.4f);
        }

        /// <summary>
        /// Serializable so the inspector can assign the group's root and text fields.
        /// SetCharacterStatuses toggles the root against the fielder group.
        /// </summary>
        [System.Serializable]
        private struct PitcherStatus
        {
            public GameObject root;

            public Text ballSpeed;

            public Text accuracy;

            public Text stamina;
        }

        [System.Serializable]
        private struct FielderStatus
        {
            public GameObject root;

            public Text meet;

            public Text power;

            public Text agility;

            public Text defence;
        }
    }
}
