/*
 * Builds the level-up setup screen for one target character and a list of selected material ids,
 * both set from outside. UpdateUI shows the target's current name, rarity, level, stats, excesses
 * and budget. It then overlays projected values from the selected materials and fills the material
 * slots. Pressing level-up rechecks materials and budget and may first ask the player to confirm a
 * capped character. It then opens the confirm dialog, optionally a dialog for choosing excess
 * points, and finally sends the level-up request. On success the material list is cleared in
 * place, the local club budget is reduced, and the scene plays the result animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Dialog;

namespace Minerel.Scene
{
    public class LevelupSetupView : MonoBehaviour
    {
        //Buttons
        [SerializeField] private Button changeInfoButton;
        [SerializeField] private Button characterSelectButon;
        [SerializeField] private OmniButton levelupOmniButton;
        [SerializeField] private Button levelupButton;
        //Character
        [SerializeField] private List<CharacterListItemSquareWithLevel> levelupMaterialCharacters;
        //Base Information
        [SerializeField] private Text userClubBudget;
        [SerializeField] private Text requireClubBudget;
        [SerializeField] private Text characterName;
        [SerializeField] private Image rarity;
        [SerializeField] private LevelupField level;
        [SerializeField] private Text exp;
        [SerializeField] private Text expAfter;
        [SerializeField] private LevelupField excesses;
        [SerializeField] private LevelupField meet;
        [SerializeField] private LevelupField power;
        [SerializeField] private LevelupField agility;
        [SerializeField] private LevelupField defence;
        [SerializeField] private LevelupField ballSpeed;
        [SerializeField] private LevelupField accuracy;
        [SerializeField] private LevelupField stamina;
        [SerializeField] private GameObject fielderStatuses;
        [SerializeField] private GameObject pitcherStatuses;
        [SerializeField] private CharacterListItemRectangular characterTargetView;
        //Others
        [SerializeField] private Text levelupSelectedNumber;
        [SerializeField] private Text expForNextLevel;
        [SerializeField] private ProgressBar expBar;
        [SerializeField] private Text upperLimitLevelWarning;

        [SerializeField] private LevelupScene scene;

        /// <summary>
        /// Error codes passed to ShowApiErrorDialog together with a failed level-up response.
        /// </summary>
        private static readonly List<int> HandlingErrorCodes = new List<int>()
        {
            60000,
            60001,
            60002,
            60003,
            61000,
            61001,
            61002,
            90005,
        };

        public CharacterListItemRectangular GetCharacterTargetView()
        {
            return characterTargetView;
        }

        /// <summary>
        /// Read by UpdateUI, Reload and the button handlers without null checks, so it must be set
        /// before they run.
        /// </summary>
        public Character TargetPlayerCharacter { get; set; }
        /// <summary>
        /// Shared list of selected material ids. The same list object goes to the material
        /// selection screen and the confirm dialog, and it is cleared in place after a successful
        /// level-up.
        /// </summary>
        public List<ulong> StuffCharacterId { get; set; }

        //素材キャラ情報の初期化用
        private void Init()
        {
            // Empties every material slot and shows the budget against a required amount of zero.
            levelupMaterialCharacters.ForEach(a => a.SetCharacter(null));
            UpdateClubBadget(0);
        }
        private void Start()
        {
            Init();
            changeInfoButton.OnOneClick(() =>
            {
                // UpdatePlayerBaseInfo keeps the two panels in opposite states, so flipping both
                // swaps which one is visible.
                fielderStatuses.SetActive(!fielderStatuses.activeSelf);
                pitcherStatuses.SetActive(!pitcherStatuses.activeSelf);
            });
            characterSelectButon.OnOneClick(() =>
            {
                CharacterListScene.ChangeLevelupMaterial(TargetPlayerCharacter.id, StuffCharacterId);
            });
            levelupButton.OnOneClick(() =>
            {
                // The handler sits on levelupButton rather than the toggled levelupOmniButton, so
                // materials and budget are rechecked here.
                if (!IsLevelupButtonEnable()) { return; }
                // When the target already has max level, max excesses and max potential, a warning
                // dialog must be accepted first. Declining leaves everything unchanged.
                if (TargetPlayerCharacter.IsMaxLevel() && TargetPlayerCharacter.Excesses.IsMax() && TargetPlayerCharacter.IsMaxPotential())
                {
                    var argument = new OkCancelDialog.Argument
                    {
                        title = NonMonoSingleton<Localize>.I.Get("LevelupConfirm"),
                        description = NonMonoSingleton<Localize>.I.Get("LevelupLimitWarningDescription"),
                        okButton = new OkCancelDialog.ButtonParameter
                        {
                            color = OkCancelDialog.ButtonColor.Yellow,
                            text = NonMonoSingleton<Localize>.I.Get("Levelup"),
                        },
                    };
                    OkCancelDialog.OpenAsObservable(argument, false).Subscribe(result =>
                    {
                        if (!result) { return; }
                        ExecuteLevelup();
                    }
                    );
                }
                else
                {
                    ExecuteLevelup();
                }
            });
        }

        private void ExecuteLevelup()
        {
            // Material characters are resolved now, before the confirm dialog opens; the target is
            // read again inside the callback.
            var stuffCharacters = Player.Character.GetCharacterById(StuffCharacterId);
            System.Action action = () =>
            {
                var targetCharacter = TargetPlayerCharacter;
                //強化ポイントが選択されているかのチェック
                var maxExcessCounts = targetCharacter.excesses.ExcessableCount(SameGroupStuffCount(targetCharacter, stuffCharacters));
                if (maxExcessCounts > 0)
                {
                    // The choice dialog receives the projected level, computed from the target's
                    // current exp plus the exp the materials give.
                    var upExp = targetCharacter.GetTotalLevelupExp(StuffCharacterId);
                    var levelupLevel = targetCharacter.GetLevelFromTotalExp(targetCharacter.exp + upExp);

                    ExcessConfirmDialog.Show(targetCharacter, levelupLevel, maxExcessCounts, param =>
                    {
                        // The dialog's result becomes the excesses dictionary sent with the
                        // request.
                        this.ExecuteLevelup(targetCharacter, stuffCharacters, param);
                    });
                }
                else
                {
                    // No points can be granted, so the request goes out with null excesses.
                    this.ExecuteLevelup(TargetPlayerCharacter, stuffCharacters, null);
                }
            };
            CharacterLevelupConfirmDialog.ShowDialog(
                TargetPlayerCharacter.id,
                StuffCharacterId,
                action);
        }
        /// <summary>
        /// Second stage: optional voice, then the server request. excesses is null when no points
        /// were chosen.
        /// </summary>
        private void ExecuteLevelup(Character targetCharacter, List<Character> stuffs, Dictionary<string, int> excesses)
        {
            // The voice and the BGM pause happen only when no material is marked favorite. The
            // voice id switches when excesses were chosen.
            if (!stuffs.Any(c => c.favorite))
            {
                string voiceId = "voice_050";
                if (excesses != null)
                {
                    voiceId = "voice_023";
                }
                AudioManager.I.PlayVoiceProfile(targetCharacter.CharacterProfileId, voiceId);
                AudioManager.I.PauseBgm();
            }

            var task = new CharactersLevelupTask();
            task.Param.characterId = targetCharacter.id;
            task.Param.stuffs = stuffs.Select(a => a.id).ToList();
            task.Param.excesses = excesses;
            var d = new NetworkManager.TaskListInfo(task);
            // StuffCharacterId is emptied in place, and the budget is reduced locally by the cost
            // for stuffs.Count. stuffs is a separate list, so the Clear does not change its count.
            d.OnSuccess += () =>
            {
                StuffCharacterId.Clear();
                Player.User.Get.user.clubBudget -= (ulong)targetCharacter.GetConsumeClubBudget(stuffs.Count);
                // The animation gets the quality from the task response and whether excess points
                // were part of this level-up.
                scene.PlayAnimation(targetCharacter, stuffs, task.ResponseLevelupQuality, excesses != null);
            };
            d.OnError += error => { NetworkManager.ShowApiErrorDialog(error, HandlingErrorCodes); };
            NetworkManager.I.Connect(d);
        }

        /// <summary>
        /// Refreshes the selected-count label, shown against a fixed 10, and then the whole view.
        /// </summary>
        public void Reload()
        {
            levelupSelectedNumber.text = string.Format("{0}/10", StuffCharacterId.Count);
            UpdateUI();
        }

        public void UpdateUI()
        {
            //ボタンの状態を更新する処理
            levelupOmniButton.enabled = IsLevelupButtonEnable();
            levelupOmniButton.SwitchToggle(IsLevelupButtonEnable());
            // The panel switch button is shown only for pitchers, the only role with both panels.
            changeInfoButton.gameObject.SetActive(TargetPlayerCharacter.IsPitcher());
            UpdatePlayerBaseInfo();
            //合成素材のキャラの状態を更新する
            UpdateLevelupMaterialCharacters();
        }

        /// <summary>
        /// Writes current values for name, rarity, level, excesses and stats, and shows the panel
        /// that matches the role. It then updates the budget, the projection and the target card.
        /// The projection runs after the current values because it hides them and then overwrites
        /// the after-values.
        /// </summary>
        private void UpdatePlayerBaseInfo()
        {
            var target = TargetPlayerCharacter;
            var profile = target.ProfileMaster;
            characterName.text = profile.FullName;
            rarity.sprite = CharacterImageExtension.GetRaritySpriteLarge(target.CharacterMaster);
            // The after-text is empty here; UpdatePlayerEstimateInfo fills it when points can be
            // gained.
            excesses.SetStatus(target.Excesses.Show(), string.Empty);
            upperLimitLevelWarning.gameObject.SetActive(target.IsMaxLevel());
            level.SetStatus(target.level);
            var fielderStatus = target.FielderStatus;
            meet.SetStatus(fielderStatus.meet);
            power.SetStatus(fielderStatus.power);
            agility.SetStatus(fielderStatus.agility);
            defence.SetStatus(fielderStatus.defence);
            if (target.IsPitcher())
            {
                var pitcherStatus = target.PitcherStatus;
                ballSpeed.SetStatus(pitcherStatus.ballSpeed);
                accuracy.SetStatus(pitcherStatus.accuracy);
                stamina.SetStatus(pitcherStatus.stamina);
                fielderStatuses.SetActive(false);
                pitcherStatuses.SetActive(true);
            }
            else
            {
                pitcherStatuses.SetActive(false);
                fielderStatuses.SetActive(true);
            }
            UpdateClubBadget((ulong)target.GetConsumeClubBudget(StuffCharacterId.Count));
            UpdatePlayerEstimateInfo(target);
            UpdateTargetCharacterItem(target);
        }

        /// <summary>
        /// Counts materials whose master is in the same group as the target's master. This count
        /// decides how many excess points a level-up can grant.
        /// </summary>
        private static int SameGroupStuffCount(Character character, List<Character> stuffs)
        {
            var master = character.CharacterMaster;
            return stuffs.Where(a => a.CharacterMaster.IsSameGroup(master)).Count();
        }

        /// <summary>
        /// Shows the required budget and the user's budget, tinting the user's budget red when it
        /// is short. For example, 500 held against 800 required turns red. Returns without changes
        /// when user data is not loaded.
        /// </summary>
        private void UpdateClubBadget(ulong consumeClubBadget)
        {
            if (Player.User.Get == null || Player.User.Get.user == null) { return; }
            requireClubBudget.text = consumeClubBadget.ToString();
            //club予算が足りない場合は文字を赤くする
            var userClubBudgetText = Player.User.Get.user.ClubBudget;
            if (Player.User.Get.user.clubBudget < consumeClubBadget)
            {
                var colorSetting = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Red);
                userClubBudgetText = string.Format(
                    "<color={0}>{1}</color>",
                    CommonUtil.ConvertToColorCode(colorSetting.color),
                    Player.User.Get.user.ClubBudget);
            }
            userClubBudget.text = userClubBudgetText;
        }

        /// <summary>
        /// Projects exp, level, stats and excess points for the current selection. After-values are
        /// hidden first, so shrinking the selection leaves no stale projection.
        /// </summary>
        private void UpdatePlayerEstimateInfo(Character character)
        {
            //level, power 等の見積もり情報の表示をすべて未反映状態に変更する
            level.HideAfterStatus();
            meet.HideAfterStatus();
            power.HideAfterStatus();
            agility.HideAfterStatus();
            defence.HideAfterStatus();
            ballSpeed.HideAfterStatus();
            accuracy.HideAfterStatus();
            stamina.HideAfterStatus();
            excesses.HideAfterStatus();
            //獲得予測経験値の計算を行う
            var stuffs = StuffCharacterId;
            var isSelected = stuffs.Any();
            var totalExp = character.GetTotalLevelupExp(stuffs);
            // With no material selected the plain exp text is shown; once materials are selected,
            // the projected total replaces it.
            exp.gameObject.SetActive(!isSelected);
            expAfter.gameObject.SetActive(isSelected);
            expAfter.text = totalExp.ToString();
            Debug.Log("Get Exp :" + (totalExp - character.exp));
            var levelAfter = character.GetLevelFromTotalExp(character.exp + totalExp);
            //次のレベルまでの経験値を計算する
            var expForNextLevelValue = 0;
            var expRatio = 100;
            // Below max level, the bar shows progress inside the projected level. Example: the
            // level starts at 1000 total exp, the next at 1500, and projected exp is 1200. That
            // leaves 300 remaining in a range of 500, so the ratio is 200*100/500 = 40. At max
            // level the text shows 0 and the bar stays full at 100; integer division truncates.
            if (character.GetMaxLevel() > levelAfter)
            {
                var currentLevelTotalExp = character.GetTotalExpLevelAt(levelAfter);
                var nextLevelTotalExp = character.GetTotalExpLevelAt(levelAfter + 1);
                expForNextLevelValue = nextLevelTotalExp - (character.exp + totalExp);
                var rangeOfBorderTotalExpLevel = nextLevelTotalExp - currentLevelTotalExp;
                expRatio = (rangeOfBorderTotalExpLevel - expForNextLevelValue) * 100 / rangeOfBorderTotalExpLevel;
            }
            expForNextLevel.text = string.Format(NonMonoSingleton<Localize>.I.Get("LevelUpExpForNextLevel"), expForNextLevelValue);
            expBar.SetMaxValue(100);
            expBar.SetCurrentValue(expRatio);
            //強化ポイントの取得数
            var count = character.Excesses.ExcessableCount(SameGroupStuffCount(character, Player.Character.GetCharacterById(stuffs)));
            //強化ポイント取得有無チェック
            if (count > 0)
            {
                // Shows the current excesses next to the projected value after adding the points
                // that can be gained.
                excesses.SetStatus(character.Excesses.Show(), character.Excesses.Show(character.Excesses.Count() + count));
            }
            // Stats are projected only when the level changes. Otherwise the current values set
            // earlier remain and the after-values stay hidden.
            if (levelAfter != character.level)
            {
                this.level.SetStatus(character.level, levelAfter);
                //level, power等が変化した場合は、反映後の値をセットする
                var current = character.FielderStatus;
                var next = character.GetFielderStatusLevelAt(levelAfter);
                meet.SetStatus(current.meet, next.meet);
                Debug.Log("meet :" + current.meet + " to " + next.meet);
                power.SetStatus(current.power, next.power);
                Debug.Log("power :" + current.power + " to " + next.power);
                agility.SetStatus(current.agility, next.agility);
                Debug.Log("agility :" + current.agility + " to " + next.agility);
                defence.SetStatus(current.defence, next.defence);
                Debug.Log("defence :" + current.defence + " to " + next.defence);
                if (character.IsPitcher())
                {
                    var currentPitcher = character.PitcherStatus;
                    var nextPitcher = character.GetPitcherStatusLevelAt(levelAfter);
                    ballSpeed.SetStatus(currentPitcher.ballSpeed, nextPitcher.ballSpeed);
                    Debug.Log("ballspeed :" + currentPitcher.ballSpeed + " to " + nextPitcher.ballSpeed);
                    accuracy.SetStatus(currentPitcher.accuracy, nextPitcher.accuracy);
                    Debug.Log("accuracy :" + currentPitcher.accuracy + " to " + nextPitcher.accuracy);
                    stamina.SetStatus(currentPitcher.stamina, nextPitcher.stamina);
                    Debug.Log("stamina :" + currentPitcher.stamina + " to " + nextPitcher.stamina);
                }
            }
        }

        private void UpdateTargetCharacterItem(Character character)
        {
            characterTargetView.SetCharacter(character);
        }

        /// <summary>
        /// Fills each fixed slot from the selection by index; slots past the end of the list get id
        /// 0 from ElementAtOrDefault.
        /// </summary>
        private void UpdateLevelupMaterialCharacters()
        {

            for (int i = 0; i < levelupMaterialCharacters.Count; i++)
            {
                var materialCharacterId = StuffCharacterId.ElementAtOrDefault(i);
                var materialCharacter = Player.Character.GetCharacterById(materialCharacterId);

                var materialItem = levelupMaterialCharacters[i];
                materialItem.SetCharacter(materialCharacter);
                // Filled slots show the bonus toward the target and support long press. When the
                // lookup gives null, tapping the empty slot opens material selection instead.
                if (materialCharacter != null)
                {
                    materialItem.SetLevelupBonus(materialCharacter, TargetPlayerCharacter);
                    materialItem.SetEnableLongPress();
                }
                else
                {
                    materialItem.button.OnOneClick(() => { CharacterListScene.ChangeLevelupMaterial(TargetPlayerCharacter.id, StuffCharacterId); });
                }
            }
        }

        /// <summary>
        /// True only with at least one material and a club budget at least equal to the cost for
        /// that many materials.
        /// </summary>
        private bool IsLevelupButtonEnable()
        {
            var targetCharacter = TargetPlayerCharacter;
            var consumeClubBudget = (ulong)targetCharacter.GetConsumeClubBudget(StuffCharacterId.Count);
            return StuffCharacterId.Any()
                   && Player.User.Get.user.clubBudget >= consumeClubBudget;
        }
    }
}
