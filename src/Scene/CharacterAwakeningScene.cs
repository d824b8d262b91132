/*
 * Shows a character's next awakening step and runs it: the current and post-awakening level cap,
 * rarity, skill slots and stats, the club-budget, item and character-material requirements, and
 * then the awakening sequence itself. SceneStart looks up the character, returning to the
 * character list if it is missing. It fills the fixed labels and wires the full-screen button,
 * then branches into either the tutorial flow or the normal flow. The normal flow waits for an
 * items request before drawing requirements and enabling the awaken button. The tutorial flow
 * builds the result locally and shows every requirement as met. Both flows open
 * AwakeningConfirmDialog, whose submit sets resultCharacter and downloads its assets; closing the
 * dialog plays the animation, and a full-screen tap then leads through the awakening episode to
 * the result scene.
 */
using System;
using System.Linq;
using Minerel.Dialog;
using UnityEngine.UI;
using Minerel.Model;
using UnityEngine;
using Minerel.Model.Master;
using System.Collections.Generic;
using Minerel.Network;
using Minerel.Manager;
using Minerel.GUI;
using UniRx;

namespace Minerel.Scene
{
    [TipsTag("character")]
    [SceneManifest("CharacterAwakening", ClearHistory = true)]
    public class CharacterAwakeningScene : SceneBase<CharacterAwakeningScene, CharacterAwakeningScene.Argument>
    {
        [SerializeField] AwakeningAnimation awakeningAnimation;
        [SerializeField] RawImage characterImage;
        [SerializeField] Image rarity;
        [SerializeField] Text characterName;
        [SerializeField] LevelupField level;
        [SerializeField] LevelupImageField rarityUp;
        [SerializeField] AwakeningSituation awakeningSituation;
        [SerializeField] LevelupField skillSlotNum;
        [SerializeField] PitcherStatusChange pitcherStatus;
        [SerializeField] FielderStatusChange fielderStatus;
        /// <summary>
        /// Reference animator whose playback time SyncArrowAnimation copies onto each active entry
        /// of arrows, so all arrows pulse in step.
        /// </summary>
        [SerializeField] Animator rootArrow;
        [SerializeField] List<Animator> arrows;
        [SerializeField] Text userClubBadget;
        [SerializeField] Text requireClubBadget;
        [SerializeField] GameObject awakeningLimitMessage;
        [SerializeField] GameObject insufficientMessage;
        [SerializeField] Button changeButton;
        [SerializeField] Button awakeningButton;
        [SerializeField] Button characterButton;
        [SerializeField] OmniButton awakeningOmniButton;
        /// <summary>
        /// Fixed UI rows: rows past the number of master requirements are cleared with null rather
        /// than hidden.
        /// </summary>
        [SerializeField] List<MaterialRequirementListItem> materialRequirementList;
        [SerializeField] List<CharacterRequirementListItem> characterRequirementList;
        [SerializeField] Button fullScreenButton;
        [SerializeField] GameObject backGround;
        [SerializeField] GameObject awakeningView;

        bool isAnimationPlaying = false;
        /// <summary>
        /// Showing the full-screen button only while this is true means the tap that leads to the
        /// result scene exists only during the animation; the back key is also ignored while it is
        /// true.
        /// </summary>
        bool IsAnimationPlaying
        {
            get { return isAnimationPlaying; }
            set
            {
                isAnimationPlaying = value;
                fullScreenButton.gameObject.SetActive(isAnimationPlaying);
            }
        }

        /// <summary>
        /// Codes passed to NetworkManager.ShowApiErrorDialog when the awaken request fails; their
        /// handling is decided there.
        /// </summary>
        static readonly List<int> HandlingErrorCodes = new List<int>
        {
            90005,
            100003,
            100004,
            100005,
        };

        /// <summary>
        /// Next awakening step for the character, or null when it has none. InitButtons uses the
        /// null case to show the limit message.
        /// </summary>
        Awakening awakening;
        Model.Character character;
        /// <summary>
        /// Set only after a confirmed submit: built locally in the tutorial, taken from the server
        /// response otherwise. The full-screen tap and GotoResultScene read it.
        /// </summary>
        Model.Character resultCharacter;

        /// <summary>
        /// Background and main view are hidden together while the animation covers the screen, and
        /// restored before leaving for the result.
        /// </summary>
        void SceneViewSetActive(bool active)
        {
            backGround.SetActive(active);
            awakeningView.SetActive(active);
        }

        public override void SceneBackKeyDelegate()
        {
            // Leaving during the animation would skip the episode and result scene, so the back
            // key does nothing then.
            if (IsAnimationPlaying) return;

            CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect);
        }

        public class Argument
        {
            public ulong targetCharacterId;
            public AwakeningMaterialSelectModeFooter.Selected materials;
            public bool isTutorial = false;
        }

        public static void ChangeScene(ulong targetCharacterId, AwakeningMaterialSelectModeFooter.Selected materials)
        {
            CharacterAwakeningScene.ChangeScene(
                new Argument { targetCharacterId = targetCharacterId, materials = materials, },
                SceneOption.None);
        }

        /// <summary>
        /// チュートリアル用限界突破画面へ遷移
        /// </summary>
        public static void ChangeTutorial()
        {
            // Sets the player's item data to null and the club budget to 0 before entering the
            // tutorial; the tutorial screen takes its displayed amounts from master data, not from
            // these values.
            Player.Item.Set(null);
            Player.User.Get.user.clubBudget = 0;

            CharacterAwakeningScene.ChangeScene(
                new Argument {
                    targetCharacterId = TutorialManager.I.GachaResult.id,
                    materials = new AwakeningMaterialSelectModeFooter.Selected(),
                    isTutorial = true,
                },
                SceneOption.None);
        }

        public override void SceneStart(Argument arg)
        {
            // Every later step dereferences character, so a missing id sends the player back to
            // the selection list and stops here.
            character = Player.Character.GetCharacterById(arg.targetCharacterId);
            if (character == null) {
                CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect);
                return;
            }
            awakening = character.GetAwakening();

            characterName.text = character.ProfileMaster.FullName;
            characterImage.texture = character.CharacterMaster.GetCharacterSmallTexture();

            int awakeningMaxNum = Master.Awakening.GetLimitAwakeningNum(character.characterId);
            int currentAwakeningNum = Master.Awakening.GetCurrentAwakeningNum(character.characterId);
            awakeningSituation.SetNum(awakeningMaxNum, currentAwakeningNum, false);
            rarity.sprite = character.CharacterMaster.GetRaritySpriteLarge();
            userClubBadget.text = Player.User.Get.user.ClubBudget;
            // Starts on the fielder panel; ShowStatusParameter switches pitchers to the pitcher
            // panel once the status values are known.
            SetPitcherStatusEnable(false);
            awakeningOmniButton.SwitchToggle(false);

            fullScreenButton.OnOneClick(() => {
                // Both characters must exist and the animation must be running, so a stray tap
                // before submit or after leaving does nothing.
                if (!IsAnimationPlaying || character == null || resultCharacter == null) return;

                GotoResultScene(arg.isTutorial);
            });

            if (arg.isTutorial) {
                TutorialAwake(arg.materials);
            } else {
                InitButtons(arg.materials);
            }

            // Aligns the arrow animations once the initial panel visibility has been set.
            SyncArrowAnimation();
        }

        #region Tutorial用

        /// <summary>
        /// チュートリアル用限界突破
        /// </summary>
        void TutorialAwake(AwakeningMaterialSelectModeFooter.Selected materials)
        {
            // No server call in the tutorial: the post-awakening character is created locally from
            // awakening.resultCharacterId.
            var awakedCharacter = character.CreateCharacter(awakening.resultCharacterId);

            ShowAwakeningParameter(this.character, awakedCharacter);
            ShowStatusParameter(this.character, awakedCharacter);
            // Passing the requirement itself as the current budget makes the comparison equal, so
            // the requirement is drawn gray rather than red, and the user's budget label shows the
            // same number.
            SetClubBadgetRequirement(awakening, (ulong)awakening.clubBudgetRequirement);
            userClubBadget.text = awakening.clubBudgetRequirement.ToString();
            // A null item source makes SetMaterialRequirements report each required amount as
            // already held.
            SetMaterialRequirements(awakening, null);
            SetCharacterRequirements(awakening, materials);
            awakeningOmniButton.SwitchToggle(true);

            var commentaryList = new List<CommentaryData>() {
                new CommentaryData("awakening1", CommentaryPattern.String, true, false),
                new CommentaryData("awakening2", CommentaryPattern.String, true, false),
                new CommentaryData("awakening3", CommentaryPattern.String, true, false),
                new CommentaryData("awakening4", CommentaryPattern.String, true, false),
                new CommentaryData(6, CommentaryPattern.Image, true, true),
                new CommentaryData("awakening5", CommentaryPattern.String, true, false),
                new CommentaryData("awakening6", CommentaryPattern.String, true, false),
            };
            // Runs in strict order: the commentary dialog, then the guide finger pointing at the
            // awaken button, then the confirm dialog. Each step opens only when the previous
            // observable emits.
            TutorialCommentaryDialog.OpenAsObservable(commentaryList, false)
                .Subscribe(_ =>
                {
                    var data = new GuideFingerData()
                    {
                        target = awakeningButton.gameObject,
                        direction = GuideFingerData.Direction.Down,
                    };
                    TutorialGuideFingerDialog.OpenAsObservable(data, false)
                        .Subscribe(unit =>
                        {
                            var argument = new AwakeningConfirmDialog.Argument
                            {
                                awakeningId = awakening.id,
                                characterMaterials = materials,
                                playerItem = null,
                                OnSubmit = (successCallback) =>
                                {
                                    // Assigned before the download and the animation, so
                                    // PlayAnimation and the full-screen tap have a result to show.
                                    resultCharacter = awakedCharacter;
                                    PlayVoice(this.character);
                                    SceneViewSetActive(false);
                                    //アセットバンドル変更の可能性があるのでDL走らせる。 変更無ければすぐに完了するので原理的に問題はないはず
                                    DownloadAssetBundle(awakedCharacter, successCallback);
                                },
                                OnDialogClose = () =>
                                {
                                    PlayAnimation();
                                }
                            };
                            AwakeningConfirmDialog.Open(argument);
                        });
                });
        }

        #endregion

        /// <summary>
        /// ボタンの処理を追加する
        /// </summary>
        /// <param name="materials"></param>
        void InitButtons(AwakeningMaterialSelectModeFooter.Selected materials)
        {
            // Each requirement row opens the character list to choose a material for that
            // requirement id. The current selection is passed along so earlier picks are kept;
            // rows holding no requirement ignore the click.
            foreach (var item in characterRequirementList)
            {
                item.OnClick = requirement =>
                {
                    if (requirement == null) return;
                    CharacterListScene.ChangeAwakeningMaterial(character.id, requirement.id, materials);
                };
            }

            characterButton.OnLongPress(() => CharacterDetailScene.ChangeScene(character, true));
            characterButton.OnOneClick(() => CharacterListScene.ChangeScene(CharacterListScene.ViewMode.AwakeningCharacterSelect));

            // Toggles between the pitcher and fielder panels; the button is visible only for
            // pitchers, since only they have a pitcher panel.
            changeButton.OnOneClick(() => SetPitcherStatusEnable(!pitcherStatus.gameObject.activeSelf));
            changeButton.gameObject.SetActive(character.IsPitcher());

            var itemTask = new NetworkManager.TaskListInfo(new ItemsTask());
            // Requirement rows and button state are drawn only after the items request succeeds,
            // because material amounts are read from Player.Item.Get here.
            itemTask.OnSuccess += () =>
            {
                if (awakening != null)
                {
                    var resultCharacter = character.CreateCharacter(awakening.resultCharacterId);
                    ShowAwakeningParameter(this.character, resultCharacter);
                    ShowStatusParameter(this.character, resultCharacter);
                }
                else
                {
                    // No further awakening: shows the limit message, leaves the result column
                    // empty, and compares the status with itself.
                    awakeningLimitMessage.SetActive(true);
                    ShowAwakeningParameter(this.character, null);
                    ShowStatusParameter(this.character, this.character);
                }
                SetClubBadgetRequirement(awakening, Player.User.Get.user.clubBudget);
                SetMaterialRequirements(awakening, Player.Item.Get);
                SetCharacterRequirements(awakening, materials);
                // Any failing check turns the button off, hides the limit message and shows the
                // insufficient message instead. The toggle and the button's enabled flag follow
                // the same result.
                var isCanExecute = CanExecuteAwakening(character, materials);
                awakeningOmniButton.SwitchToggle(isCanExecute);
                if (!isCanExecute)
                {
                    awakeningLimitMessage.SetActive(false);
                    insufficientMessage.SetActive(true);
                }
                awakeningButton.enabled = isCanExecute;
            };
            itemTask.OnError += (response) => NetworkManager.ShowApiErrorDialog(response);
            NetworkManager.I.Connect(itemTask);

            awakeningButton.OnOneClick(() =>
            {
                // Conditions are checked again at click time against the current player data, not
                // the value computed when items loaded.
                if (!CanExecuteAwakening(character, materials)) return;

                var argument = new AwakeningConfirmDialog.Argument
                {
                    awakeningId = awakening.id,
                    characterMaterials = materials,
                    OnSubmit = (successCallback) => Execute(materials, successCallback),
                    playerItem = Player.Item.Get,
                    OnDialogClose = () => PlayAnimation()
                };
                AwakeningConfirmDialog.Open(argument);
            });
        }

        /// <summary>
        /// 限界突破通信部
        /// </summary>
        void Execute(AwakeningMaterialSelectModeFooter.Selected materials, Action successCallback)
        {
            PlayVoice(this.character);
            // The character id and the awakening id go in as string arguments, and the selected
            // material characters go in the body parameter.
            var task = new CharactersAwakeTask(new[] { character.id.ToString(), awakening.id.ToString() });
            task.Param.characterStuffs = materials.CharacterIds();
            var taskInfo = new NetworkManager.TaskListInfo(task);
            taskInfo.OnSuccess += () =>
            {
                // The server's returned character becomes the result, and its assets are fetched
                // before successCallback so the animation can show it.
                resultCharacter = task.Character;
                DownloadAssetBundle(resultCharacter, successCallback);
            };
            taskInfo.OnError += (response) => NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes);
            NetworkManager.I.Connect(taskInfo);
        }

        static void PlayVoice(Model.Character character)
        {
            AudioManager.I.PlayVoiceProfile(character.CharacterProfileId, "voice_052");
        }

        /// <summary>
        /// Downloads the assets for the character's master id behind a transparent loading screen,
        /// then logs and calls callback from the completion delegate.
        /// </summary>
        static void DownloadAssetBundle(Model.Character character, Action callback)
        {
            var characterIds = new[] { character.CharacterMaster.id };
            AssetBundleManager.DownloadCharacterAssetsByCharacterIds(
                characterIds,
                () =>
                {
                    Debug.Log("[CharacterAwakeningView] Download card assets : " + characterIds.DebugDump());
                    callback();
                },
                null,
                LoadingScreen.ScreenType.Transparent);
        }

        void GotoResultScene(bool isTutorial)
        {
            // Clearing the flag hides the full-screen button so further taps do nothing, and the
            // main view returns while the animation object is hidden.
            IsAnimationPlaying = false;
            SceneViewSetActive(true);
            awakeningAnimation.gameObject.SetActive(false);

            // Plays the result character's awakening episode first; the change to the result scene
            // with base and result characters happens in its completion callback.
            StoryListReward.Charageki.Play(resultCharacter.CharacterMaster.awakeningEpisodeId, () =>
            {
                AwakeningResultScene.ChangeScene(
                    new AwakeningResultScene.Argument {
                        baseCharacter = character, 
                        resultCharacter = resultCharacter,
                        isTutorial = isTutorial
                    }, SceneOption.None);
            });
        }

        void PlayAnimation()
        {
            AudioManager.I.PauseBgm();
            awakeningAnimation.gameObject.SetActive(true);
            SceneViewSetActive(false);

            // Requirement lists come from master data for this awakening id, not from the player's
            // selection.
            var characterRequirements = Master.AwakeningCharacterRequirement.GetByAwakeningId(awakening.id);
            var materialRequirements = Master.AwakeningMaterialRequirement.GetByAwakeningId(awakening.id);

            awakeningAnimation.SetCharacter(resultCharacter);
            // One star per requirement of either kind: for example, 2 character requirements and 3
            // material requirements give 5 stars.
            awakeningAnimation.SetStarNum(characterRequirements.Count + materialRequirements.Count);
            awakeningAnimation.Play();

            // Set last, so the full-screen button appears only once the animation has started.
            IsAnimationPlaying = true;
        }

        void ShowAwakeningParameter(Model.Character character, Model.Character resultCharacter)
        {
            var resultSkillSlot = string.Empty;
            var resultLevel     = string.Empty;
            Sprite resultGradeSprite = null;
            // Used skill slots are counted as the skills that are not inborn; inborn skills take
            // no slot.
            var currentSkillSlot = character.Skills.Count(a => !a.isInborn);

            if (resultCharacter != null)
            {
                // For example, 2 used slots and a result with 4 slots produce LevelFormat filled
                // with 2 and UpstringFormat filled with 4. The level line works the same way with
                // the current level and the result's max level.
                resultSkillSlot = string.Format(Localize.I.Get("LevelFormat"), currentSkillSlot, string.Format(LevelupField.UpstringFormat, resultCharacter.SkillSlots));
                resultLevel     = string.Format(Localize.I.Get("LevelFormat"), character.level, string.Format(LevelupField.UpstringFormat, resultCharacter.GetMaxLevel()));
                resultGradeSprite = resultCharacter.CharacterMaster.GetRaritySpriteLarge();
            }

            var currentkillSlot = string.Format(Localize.I.Get("LevelFormat"), currentSkillSlot, character.SkillSlots);
            skillSlotNum.SetStatusString(currentkillSlot, resultSkillSlot);

            var level = character.level.ToString();
            // A level below the cap is wrapped in a color tag using the Red font color, so a level
            // 40 of 50 shows 40 in red.
            if (!character.IsMaxLevel())
            {
                // 限界レベルに達していない場合には赤色で表現する
                var red = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Red).color;
                level = string.Format("<color={0}>{1}</color>", CommonUtil.ConvertToColorCode(red), level);
            }
            this.level.SetStatusString(string.Format(Localize.I.Get("LevelFormat"), level, character.GetMaxLevel()), resultLevel);
            rarityUp.SetStatus(character.CharacterMaster.GetRaritySpriteLarge(), resultGradeSprite);
        }

        void ShowStatusParameter(Model.Character character, Model.Character resultCharacter)
        {
            // resultCharacter must be non-null here; the limit path passes the character itself so
            // the comparison shows no change. Fielder values are always set, even when the pitcher
            // panel is the one shown.
            if (character.IsPitcher())
            {
                pitcherStatus.SetParameter(character.PitcherStatus, resultCharacter.PitcherStatus);
                SetPitcherStatusEnable(true);
            }

            fielderStatus.SetParameter(character.FielderStatus, resultCharacter.FielderStatus);
        }

        bool CanAwakening(Model.Character character)
        {
            return character.GetAwakening() != null;
        }

        // 表示後に確定後処理を呼んでよいかどうか判定
        bool CanExecuteAwakening(Model.Character character, AwakeningMaterialSelectModeFooter.Selected materials)
        {
            // 限界突破条件を満たしているか
            if (!CanAwakening(character)) return false;
            // Awakening also needs the character to be at its current level cap.
            if (!character.IsMaxLevel()) return false;
            var awakening = character.GetAwakening();

            // クラブバッジ消費が足りない
            if ((ulong)awakening.clubBudgetRequirement > Player.User.Get.user.clubBudget) return false;

            // キャラクターが足りない
            var characterRequirements = Master.AwakeningCharacterRequirement.GetByAwakeningId(awakening.id);
            // Every character requirement needs a selected character that exists and has the
            // required characterId. A selection mapped to a character of another characterId
            // fails.
            foreach (var requirement in characterRequirements)
            {
                if (!materials.ContainsRequirement(requirement.id)) return false;
                var characterCandidate = Player.Character.GetCharacterById(materials.GetCharacterId(requirement.id));
                if (characterCandidate == null || characterCandidate.characterId != requirement.characterId) return false;
            }

            // マテリアルが足りない
            var materialRequirements = Master.AwakeningMaterialRequirement.GetByAwakeningId(awakening.id);
            foreach (var requirement in materialRequirements)
            {
                // Each material requirement needs an AwakeningMaterial item with at least the
                // required amount; a missing item fails the check.
                var item = Player.Item.Get.GetByItemId(ItemType.AwakeningMaterial, requirement.awakeningMaterialId);
                if (item == null || item.amount < requirement.amount) return false;
            }

            return true;
        }

        void SetPitcherStatusEnable(bool enable)
        {
            // The two panels are exclusive. Arrows are resynced because only active arrows are
            // synced and the visible set just changed.
            pitcherStatus.gameObject.SetActive(enable);
            fielderStatus.gameObject.SetActive(!enable);
            SyncArrowAnimation();
        }

        void SetClubBadgetRequirement(Awakening awakening, ulong currentBudget)
        {
            // No awakening shows "-" in gray; otherwise the requirement is red only when it
            // exceeds the budget passed in.
            requireClubBadget.text = awakening != null ? awakening.clubBudgetRequirement.ToString() : "-";
            if (awakening != null && (ulong)awakening.clubBudgetRequirement > currentBudget)
            {
                requireClubBadget.GetComponent<TextPreset>().SetFontColor(TextSetting.FontColor.Red);
            }
            else
            {
                requireClubBadget.GetComponent<TextPreset>().SetFontColor(TextSetting.FontColor.Gray2);
            }
        }

        void SetCharacterRequirements(Awakening awakening, AwakeningMaterialSelectModeFooter.Selected materials)
        {
            List<AwakeningCharacterRequirement> requirements = null;
            if (awakening != null)
            {
                requirements = Master.AwakeningCharacterRequirement.GetByAwakeningId(awakening.id);
            }
            // Walks the fixed UI rows. Rows past the requirement count, or rows whose setup throws
            // (the exception is logged), are reset with (null, null, 0).
            for (int i = 0; i < characterRequirementList.Count; i++)
            {
                if (requirements != null && i < requirements.Count)
                {
                    try
                    {
                        var requirement = requirements[i];
                        // The character the player picked for this requirement, or null when
                        // nothing is selected for it.
                        var character = materials.ContainsRequirement(requirement.id)
                            ? Player.Character.GetCharacterById(materials.GetCharacterId(requirement.id))
                            : null;

                        var currentCharacterCount = GetUserCharacterNum(requirement.characterId, materials);

                        characterRequirementList[i].SetCharacterRequirement(requirement, character, currentCharacterCount);
                        continue;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                characterRequirementList[i].SetCharacterRequirement(null, null, 0);
            }
        }

        int GetUserCharacterNum(int characterId, AwakeningMaterialSelectModeFooter.Selected materials)
        {
            // Owned characters with this characterId, plus one for each selected material
            // character with it. For example, owning 3 with id 10 and selecting 1 of them gives 4.
            var count = Player.Character.Characters.Count(c => c.characterId == characterId);
            foreach (var charaId in materials.CharacterIds())
            {
                var chara = Player.Character.GetCharacterById(charaId); 
                if (chara.characterId == characterId)
                {
                    count++;
                }
            }
            return count;
        }

        void SetMaterialRequirements(Awakening awakening, PlayerItem playerItem)
        {
            // A null awakening or a null master result becomes an empty list, so every row is
            // cleared.
            var requirements = (awakening != null ? Master.AwakeningMaterialRequirement.GetByAwakeningId(awakening.id) : null) ?? new List<AwakeningMaterialRequirement>();
            for (int i = 0; i < materialRequirementList.Count; i++)
            {
                // ElementAtOrDefault returns null past the end, which sends the extra rows to the
                // clear branch.
                var requirement = requirements.ElementAtOrDefault(i);
                if (requirement != null)
                {
                    var userAmount = 0;
                    if (playerItem != null)
                    {
                        var item = playerItem.GetByItemId(ItemType.AwakeningMaterial, requirement.awakeningMaterialId);
                        userAmount = (item != null ? item.amount : 0);
                    }
                    else
                    {
                        // With no item source, the held amount equals the requirement, which the
                        // tutorial uses to show it as satisfied.
                        userAmount = requirement.amount;
                    }
                    materialRequirementList[i].SetMaterialRequirement(requirement, userAmount);
                }
                else
                {
                    materialRequirementList[i].SetMaterialRequirement(null, 0);
                }
            }
        }

        void SyncArrowAnimation()
        {
            // Copies the root animator's current time onto each active arrow so they animate in
            // step; inactive arrows are skipped.
            var time = rootArrow.GetTime();
            foreach (var arrow in arrows)
            {
                if (arrow.gameObject.activeSelf)
                {
                    arrow.SetTime(time);
                }
            }
        }
    }
}
