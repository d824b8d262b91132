/*
 * Drives the order-editing panel of a team composition screen. SetComponent builds one list item
 * per order slot, either as a read-only view of an enemy order or as an editable view of the
 * MyOrder held by orderCompositionScene, and wires the buttons. Drag and drop handlers first
 * change MyOrder, then redraw the affected items, the captain marker, the three pitcher slots and
 * the team grade figures. Items are looked up by batting order minus one, so orderMemberList must
 * follow MyOrder's slot numbering, and the dragged slot and drag type must be set before a drop
 * handler runs. statusMode holds the display mode that every redraw applies again.
 */
namespace Minerel.Scene
{
    using Match;
    using Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Minerel.Dialog;
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Tutorial;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using PitcherTurn = Minerel.Model.Position.PitcherTurn;

    public partial class OrderOrganization : MonoBehaviour
    {
        /// <summary>
        /// Scale passed to teamEvaluate.SetScaling right after each SetImage call, in both the
        /// enemy view and DisplayTeamGrade.
        /// </summary>
        private const float teamEvaluateImageScale = 1f;
        private const int orderMemberLimit = 12;
        /// <summary>
        /// Delay in milliseconds, used through Observable.Timer, before the first team skill count
        /// effect plays after the player order is laid out.
        /// </summary>
        private const int teamSkillDelayMillSec = 750;

        /// <summary>
        /// Owner of MyOrder; every read and write of the player's order in this class goes through
        /// this reference.
        /// </summary>
        [SerializeField]
        private OrderCompositionScene orderCompositionScene;

        [SerializeField]
        private GameObject startingMemberTemplate;

        [SerializeField]
        private GameObject benchMemberTemplate;

        [SerializeField]
        private GameObject startingMemberList;

        [SerializeField]
        private GameObject benchMemberList;

        [SerializeField]
        private Button orderSavebutton;

        [SerializeField]
        private Button pitcherButton;

        [SerializeField]
        private Button battingOrderButton;

        [SerializeField]
        private Button displaySwitchButton;

        [SerializeField]
        private GameObject pitcherSetting;

        [SerializeField]
        private GameObject battingOrderSetting;

        [SerializeField]
        private Button teamEffectButton;

        [SerializeField]
        private GameObject teamEffectObject;

        [SerializeField]
        private Button captainChangeButton;

        [SerializeField]
        private Button orderClearButton;

        [SerializeField]
        private Button orderRecordButton;

        [SerializeField]
        private Button orderRecommendButton;

        [SerializeField]
        private Text beforeTeamGradePointText;

        [SerializeField]
        private Text afterTeamGradePointText;

        [SerializeField]
        private Image teamGradeChangeArrow;

        [SerializeField]
        private TeamEvaluation teamEvaluate;

        [SerializeField]
        private Text teamSkillCountText;

        [SerializeField]
        private Text statusEvaluateText;

        [SerializeField]
        private Image statusEvaluateChangeArrow;

        [SerializeField]
        private Text inbornSkillEvaluateText;

        [SerializeField]
        private Image inbornSkillEvaluateChangeArrow;

        [SerializeField]
        private Text skillEvaluateText;

        [SerializeField]
        private Image skillEvaluateChangeArrow;

        [SerializeField]
        private Button displaySwitchEnemyButton;

        [SerializeField]
        private Button enemyConfirmButton;

        [SerializeField]
        private Sprite upArrow;

        [SerializeField]
        private Sprite stayArrow;

        [SerializeField]
        private Sprite downArrow;

        [SerializeField]
        private Sprite upEvaluate;

        [SerializeField]
        private Sprite downEvaluate;

        [SerializeField]
        private PitcherList pitcherList;

        /// <summary>
        /// One-based batting order of the slot being dragged, with 0 meaning none; SwapCharacter
        /// and SwapPosition return early on 0, and orderMemberList is indexed with this value minus
        /// one.
        /// </summary>
        private int draggingCharacterBattingOrder;
        /// <summary>
        /// Display modes cycled by the switch buttons; the enemy setup can replace this with a
        /// two-entry list, and UnmaskMethod maps a stored mode to a position here by modulo over
        /// the count.
        /// </summary>
        private List<CharacterStatusList.Mode> flipModes = new List<CharacterStatusList.Mode>() { CharacterStatusList.Mode.Normal, CharacterStatusList.Mode.Status, CharacterStatusList.Mode.SkillGrade, CharacterStatusList.Mode.SuccessCard, CharacterStatusList.Mode.SuccessShopCard1, CharacterStatusList.Mode.SuccessShopCard2 };
        /// <summary>
        /// Position in flipModes of the current mode; the click handlers wrap it with modulo, so
        /// with six modes index 5 steps to 0.
        /// </summary>
        private int flipModeIndex;
        /// <summary>
        /// Mode most recently applied to the items; batting order, pitcher, swap and recommend
        /// redraws all apply this value again so new content matches the chosen view.
        /// </summary>
        private CharacterStatusList.Mode statusMode;
        /// <summary>
        /// Kind of drag in progress; SwapCharacter acts only on Character and SwapPosition only on
        /// Position, so a drop of the wrong kind changes nothing.
        /// </summary>
        private DraggingType draggingType;
        /// <summary>
        /// True while CalculateRecommendMember runs; it blocks a second run and is written by the
        /// progress callback of the recommendation coroutine.
        /// </summary>
        private bool autoCompositionIsCaluculating;
        /// <summary>
        /// Set true by every DisplayTeamGrade call, even when no value changed, and set back to
        /// false at the end of the normal player setup.
        /// </summary>
        private bool isModified;

        /// <summary>
        /// Items for the starting members first, then the bench, in the order MyOrder lists them;
        /// lookups use batting order minus one as the index, so this order must match the batting
        /// order numbering.
        /// </summary>
        private List<IMemberList> orderMemberList = new List<IMemberList>();

        public bool AutoCompositionIsCaluculating
        {
            get { return this.autoCompositionIsCaluculating; }
        }

        public bool IsModified
        {
            get { return this.isModified; }
            set { this.isModified = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void SetComponent(EnemyOrder enemyOrder = null)
        {
            // A non-null enemy order builds a read-only view and returns before any player handler
            // is wired; otherwise the player's MyOrder is laid out, with a reduced variant while
            // the tutorial is unfinished.
            if (enemyOrder != null)
            {
                // All three pitcher slots start hidden; only roles that a member below passes to
                // DisplayEnemy get content.
                pitcherList.starter.CharacterListItemRectangular.gameObject.SetActive(false);
                pitcherList.reseiver.CharacterListItemRectangular.gameObject.SetActive(false);
                pitcherList.closer.CharacterListItemRectangular.gameObject.SetActive(false);

                foreach (var member in enemyOrder.characters)
                {
                    GameObject memberObject;
                    IMemberList memberScript;

                    // A characterId of 0 marks an empty slot; it always becomes a bench item
                    // showing a blank EnemyCharacter and never gets a batting order, whatever its
                    // Position.
                    if (member.characterId == 0)
                    {
                        memberObject = GameObjectUtil.Instantiate(benchMemberTemplate, benchMemberList.transform);
                        memberScript = memberObject.GetComponent<BenchMemberList>();
                        memberObject.SetActive(true);

                        var enemy = new EnemyCharacter();

                        memberScript.DisplayEnemy(enemy);
                        orderMemberList.Add(memberScript);
                    }
                    else
                    {
                        // Bench position members go under the bench list and all others under the
                        // starting list, but both are appended to orderMemberList in the enemy
                        // order's sequence.
                        if (member.Position == Position.Index.Bench)
                        {
                            memberObject = GameObjectUtil.Instantiate(benchMemberTemplate, benchMemberList.transform);
                            memberScript = memberObject.GetComponent<BenchMemberList>();
                        }
                        else
                        {
                            memberObject = GameObjectUtil.Instantiate(startingMemberTemplate, startingMemberList.transform);
                            memberScript = memberObject.GetComponent<OrderMemberList>();
                        }

                        memberObject.SetActive(true);
                        memberScript.MyBattingOrder = member.battingOrder;

                        // 投手
                        var pitcherTurn = member.PitcherTurn;
                        // PitcherTurn is tested as bit flags in the order Starter, Relief, Stopper
                        // and the first match wins, so a member flagged Starter and Relief fills
                        // only the starter slot; a later member with the same role overwrites the
                        // earlier one in that slot.
                        if ((pitcherTurn & PitcherTurn.Starter) > 0)
                        {
                            pitcherList.starter.DisplayEnemy(member.GetCharacter());
                        }
                        else if ((pitcherTurn & PitcherTurn.Relief) > 0)
                        {
                            pitcherList.reseiver.DisplayEnemy(member.GetCharacter());
                        }
                        else if ((pitcherTurn & PitcherTurn.Stopper) > 0)
                        {
                            pitcherList.closer.DisplayEnemy(member.GetCharacter());
                        }

                        memberScript.DisplayEnemy(member);
                        orderMemberList.Add(memberScript);

                        // キャプテン表示
                        if (member.id == enemyOrder.captainId)
                        {
                            // The captain is matched on the member's id, not on its characterId.
                            memberScript.DisplayCaptainImage(true);
                        }
                    }
                }

                // ステータス切り替えを初期状態に
                this.flipModeIndex = 0;

                // The captain's characterId, as text, decides below whether the display modes are
                // cut down.
                var captain = enemyOrder.GetCaptain().characterId;

                // 特定の敵キャプテンやイベント・ストーリー戦では表示切替を制限
                if (Regex.IsMatch(captain.ToString(), "^9") || (enemyOrder.MatchType == MatchCommon.MatchType.EventMatch || enemyOrder.MatchType == MatchCommon.MatchType.StoryMatch))
                {
                    // Replaces the six-mode list with two entries, so the switch button alternates
                    // Normal and Status; the match is on captain ids whose decimal text begins
                    // with 9, or on event and story match types.
                    this.flipModes = new List<CharacterStatusList.Mode>()
                    {
                        CharacterStatusList.Mode.Normal,
                        CharacterStatusList.Mode.Status,
                    };
                }

                // Both possible lists begin with Normal, so the enemy view always opens in Normal
                // mode.
                this.statusMode = this.flipModes[this.flipModeIndex];

                // Unlike SetFlipStatus, the relief and closer slots are included only when they
                // hold a Model, since they stay empty when no enemy member has that role.
                this.displaySwitchEnemyButton.OnOneClick(() =>
                {
                    // With the two-mode list, index 1 steps to (1 + 1) % 2 = 0, so the view
                    // returns to Normal.
                    this.flipModeIndex = (this.flipModeIndex + 1) % this.flipModes.Count;
                    var mode = this.flipModes[this.flipModeIndex];

                    List<CharacterListItemRectangular> modelList = new List<CharacterListItemRectangular>();
                    modelList.AddRange(this.orderMemberList.Select(a => a.CharacterImageListItem).ToList());
                    modelList.Add(this.pitcherList.starter.CharacterListItemRectangular);

                    if (this.pitcherList.reseiver.CharacterListItemRectangular.Model != null)
                    {
                        modelList.Add(this.pitcherList.reseiver.CharacterListItemRectangular);
                    }

                    if (this.pitcherList.closer.CharacterListItemRectangular.Model != null)
                    {
                        modelList.Add(this.pitcherList.closer.CharacterListItemRectangular);
                    }

                    foreach (var model in modelList)
                    {
                        model.SetMode(mode, false);
                        model.SetStatusOnCharacterListScene(mode);
                        model.ShowLevel(mode == CharacterStatusList.Mode.Normal);
                    }

                    this.statusMode = mode;
                });

                // Passing true makes ChangePitcherOrder and ChangeBattingOrder only switch panels,
                // with no masks, redraws or effects.
                this.pitcherButton.OnOneClick(() =>
                {
                    this.ChangePitcherOrder(true);
                });

                this.battingOrderButton.OnOneClick(() =>
                {
                    this.ChangeBattingOrder(true);
                });

                this.enemyConfirmButton.OnOneClick(() =>
                {
                    // The confirm button closes the enemy view through the shared back action
                    // rather than a scene change.
                    PersistentSingleton<BackActionManager>.I.BackAction();
                });

                // チーム得点の算出
                enemyOrder.CalculateTeamGradePoint();

                // In the enemy view the before text shows the enemy's own grade score, as there is
                // no earlier value to compare with.
                this.beforeTeamGradePointText.text = enemyOrder.teamGradeScore.ToString();

                // 差分保管の敵ステータス見積もり
                int remainder = enemyOrder.teamGradeScore - (enemyOrder.StatusEvaluateValue + enemyOrder.InbornSkillEvaluateValue + enemyOrder.SkillEvaluateValue);
                // Any part of the grade not covered by the three parts is folded into the status
                // figure, so the three shown numbers add up to the score; for example a score of
                // 1000 with parts 600, 200 and 150 leaves 50 and shows status as 650.
                statusEvaluateText.text = (enemyOrder.StatusEvaluateValue + remainder).ToString();
                // The change arrows stay hidden because the enemy view has no baseline to compare
                // against.
                this.statusEvaluateChangeArrow.enabled = false;
                this.inbornSkillEvaluateText.text = enemyOrder.InbornSkillEvaluateValue.ToString();
                this.inbornSkillEvaluateChangeArrow.enabled = false;
                this.skillEvaluateText.text = enemyOrder.SkillEvaluateValue.ToString();
                this.skillEvaluateChangeArrow.enabled = false;

                // チーム評価の表示
                teamEvaluate.SetImage(enemyOrder.teamGradeScore);
                teamEvaluate.SetScaling(teamEvaluateImageScale);

                // Returning here leaves the save, clear, recommend, captain, record and team
                // effect buttons without handlers in the enemy view.
                return;
            }

            // While the tutorial is unfinished only the items are laid out; pitcher slots are not
            // filled through SetPitcherOrder and no button handlers or delayed skill effect are
            // set up.
            if (!TutorialData.GetTutorialFinished())
            {
                foreach (var member in this.orderCompositionScene.MyOrder.GetStartingMemberList())
                {
                    GameObject startingMember = GameObjectUtil.Instantiate(this.startingMemberTemplate, this.startingMemberList.transform);
                    OrderMemberList startingMemberScript = startingMember.GetComponent<OrderMemberList>();
                    startingMemberScript.MyBattingOrder = member.battingOrder;
                    startingMemberScript.Display(member);
                    this.orderMemberList.Add(startingMemberScript);
                    startingMember.SetActive(true);
                }

                foreach (var member in this.orderCompositionScene.MyOrder.GetBenchMemberList())
                {
                    GameObject benchMember = GameObjectUtil.Instantiate(this.benchMemberTemplate, this.benchMemberList.transform);
                    BenchMemberList benchMemberScript = benchMember.GetComponent<BenchMemberList>();
                    benchMemberScript.MyBattingOrder = member.battingOrder;
                    benchMemberScript.Display(member);
                    this.orderMemberList.Add(benchMemberScript);
                    benchMember.SetActive(true);
                }

                //チーム総合力
                this.beforeTeamGradePointText.text = this.orderCompositionScene.MyOrder.OriginTotalStatusValue.ToString();
                // CalculateTeamGradePoint's return value feeds the display directly, and the
                // display call also marks the panel modified.
                this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
                this.RefleshCaptainImage();
            }
            else
            {
                // In the normal path SetPitcherOrder runs for each member before Display, so the
                // pitcher slots and the members' pitcherTurn values are settled from the order as
                // it is laid out.
                foreach (var member in this.orderCompositionScene.MyOrder.GetStartingMemberList())
                {
                    GameObject startingMember = GameObjectUtil.Instantiate(this.startingMemberTemplate, this.startingMemberList.transform);
                    OrderMemberList startingMemberScript = startingMember.GetComponent<OrderMemberList>();
                    startingMemberScript.MyBattingOrder = member.battingOrder;
                    this.SetPitcherOrder(member);
                    startingMemberScript.Display(member);
                    this.orderMemberList.Add(startingMemberScript);
                    startingMember.SetActive(true);
                }

                foreach (var member in this.orderCompositionScene.MyOrder.GetBenchMemberList())
                {
                    GameObject benchMember = GameObjectUtil.Instantiate(this.benchMemberTemplate, this.benchMemberList.transform);
                    BenchMemberList benchMemberScript = benchMember.GetComponent<BenchMemberList>();
                    benchMemberScript.MyBattingOrder = member.battingOrder;
                    this.SetPitcherOrder(member);
                    benchMemberScript.Display(member);
                    this.orderMemberList.Add(benchMemberScript);
                    benchMember.SetActive(true);
                }

                // SaveOrder checks the order first and only hands it to the scene when both checks
                // pass.
                this.orderSavebutton.OnOneClick(this.SaveOrder);

                this.pitcherButton.OnOneClick(() =>
                {
                    this.ChangePitcherOrder();
                });

                this.battingOrderButton.OnOneClick(() =>
                {
                    this.ChangeBattingOrder();
                });

                this.orderClearButton.OnOneClick(() =>
                {
                    var argument = new OkCancelDialog.Argument()
                    {
                        title = Localize.I.Get("orderClearTitle"),
                        description = Localize.I.Get("orderClearBody"),
                        cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
                        okButton = new OkCancelDialog.ButtonParameter()
                        {
                            color = OkCancelDialog.ButtonColor.Yellow,
                            text = Localize.I.Get("orderClear")
                        }
                    };

                    // The order is cleared only when the dialog result is true, that is when the
                    // yellow clear button is pressed.
                    DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(argument)
                    .Subscribe(result =>
                    {
                        if (result)
                        {
                            this.ClearOrder();
                        }
                    });
                });

                this.orderRecommendButton.OnOneClick(() =>
                {
                    // A Cancel result is ignored; any other choice starts the recommendation
                    // coroutine, which itself returns at once if a run is already in progress.
                    DialogBase<OrderRecommendDialog, int, OrderRecommendEnum>.OpenAsObservable()
                    .Subscribe(recommendEnum =>
                    {
                        if (recommendEnum != OrderRecommendEnum.Cancel)
                        {
                            StartCoroutine(this.CalculateRecommendMember(recommendEnum));
                        }
                    });
                });

                this.teamEffectButton.OnOneClick(() =>
                {
                    // With no team skills a dialog with only an OK button is shown; otherwise the
                    // skill id list is passed to the team skill list dialog.
                    if (this.orderCompositionScene.MyOrder.HasTeamSkillList.Count == 0)
                    {
                        var argument = new OkCancelDialog.Argument()
                        {
                            title = Localize.I.Get("OrderCompositionTeamEffect"),
                            description = Localize.I.Get("NoTeamEffectBody"),
                            okButton = OkCancelDialog.ButtonParameter.Ok(),
                            cancelButton = null,
                        };

                        DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(argument).Subscribe();
                    }
                    else
                    {
                        DialogBase<OrderTeamSkillListDialog, List<int>>.Open(this.orderCompositionScene.MyOrder.HasTeamSkillList);
                    }
                });

                // ステータス切り替えを初期状態に
                this.flipModeIndex = 0;
                // In the player view the mode starts as Normal, the first of the six modes.
                this.statusMode = this.flipModes[this.flipModeIndex];

                this.displaySwitchButton.OnOneClick(() =>
                {
                    this.flipModeIndex = (this.flipModeIndex + 1) % this.flipModes.Count;
                    var mode = this.flipModes[this.flipModeIndex];

                    // SetFlipStatus applies the mode to every member item and to all three pitcher
                    // slots, whether or not they are shown.
                    this.SetFlipStatus(mode);

                    this.statusMode = mode;
                });

                // キャプテンを変更
                this.captainChangeButton.OnOneClick(() =>
                {
                    // The captain dialog opens only when at least one starting slot holds a
                    // character (nonzero id); otherwise a dialog with only a close button explains
                    // why.
                    if (this.orderCompositionScene.MyOrder.GetStartingMemberList().Any(a => a.id != 0))
                    {
                        DialogBase<CaptainChangeDialog, MyOrder, ulong>.OpenAsObservable(this.orderCompositionScene.MyOrder)
                        .Subscribe(captainId =>
                        {
                            // The returned id is stored before the markers are redrawn; the voice
                            // and the modified flag follow only when the resulting captain
                            // character has a nonzero id.
                            this.orderCompositionScene.MyOrder.CaptainId = captainId;
                            this.RefleshCaptainImage();
                            var captainCharacter = this.orderCompositionScene.MyOrder.GetCaptainCharacter();
                            if (captainCharacter.id != 0)
                            {
                                PersistentSingleton<AudioManager>.I.PlayVoiceCard(captainCharacter.Character.CharacterMaster.soundId, "voice_013", false);
                                this.isModified = true;
                            }
                        });
                    }
                    else
                    {
                        var argument = new OkCancelDialog.Argument()
                        {
                            title = Localize.I.Get("CaptainChangeDialogHasNoStartingMemberTitle"),
                            description = Localize.I.Get("CaptainChangeDialogHasNoStartingMemberBody"),
                            cancelButton = new OkCancelDialog.ButtonParameter()
                            {
                                color = OkCancelDialog.ButtonColor.White,
                                text = Localize.I.Get("Close"),
                            },
                            okButton = null,
                        };

                        DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open(argument);
                    }
                });

                this.orderRecordButton.OnOneClick(() =>
                {
                    // Starting members, then bench members, plus the captain id, are handed
                    // through TempDataManager to an additively loaded OrderSetScene.
                    OrderSetScene.OrderSetTemplate order = new OrderSetScene.OrderSetTemplate();
                    order.characters = this.orderCompositionScene.MyOrder.GetStartingMemberList();
                    order.characters.AddRange(this.orderCompositionScene.MyOrder.GetBenchMemberList());
                    order.captainId = this.orderCompositionScene.MyOrder.CaptainId;
                    TempDataManager.OrderSetData.overrideOrderData = order;
                    SceneBase<OrderSetScene>.ChangeScene(SceneOption.Additive);
                });

                // The stored TeamGradePoint is shown here instead of a fresh calculation; the
                // display call sets isModified, which is reset to false further down.
                this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.TeamGradePoint);

                this.beforeTeamGradePointText.text = this.orderCompositionScene.MyOrder.OriginTotalStatusValue.ToString();

                // After the delay PlayTeamSkillEffect compares the skill count with the number in
                // the count text and plays the increase effect only if it grew.
                Observable.Timer(TimeSpan.FromMilliseconds(teamSkillDelayMillSec))
                    .Subscribe(_ =>
                    {
                        this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));
                    });

                this.RefleshCaptainImage();
                // Each pitcher slot is tagged with the one role it stands for, which stays fixed
                // after setup.
                this.SetPitcherTurnToListItem();
                this.isModified = false;

                // チーム得点の算出
                this.orderCompositionScene.MyOrder.CalculateTeamGradePoint();
            }
        }

        /// <summary>
        /// Applies a display mode to every member item and all three pitcher slots; the level is
        /// shown only in Normal mode.
        /// </summary>
        private void SetFlipStatus(CharacterStatusList.Mode mode)
        {
            List<CharacterListItemRectangular> modelList = new List<CharacterListItemRectangular>();
            modelList.AddRange(this.orderMemberList.Select(a => a.CharacterImageListItem).ToList());
            modelList.Add(this.pitcherList.starter.CharacterListItemRectangular);
            modelList.Add(this.pitcherList.reseiver.CharacterListItemRectangular);
            modelList.Add(this.pitcherList.closer.CharacterListItemRectangular);

            foreach (var model in modelList)
            {
                model.SetMode(mode, false);
                model.SetStatusOnCharacterListScene(mode);
                model.ShowLevel(mode == CharacterStatusList.Mode.Normal);
            }
        }

        /// <summary>
        /// Applies a mode only to the items at the given one-based batting orders. One value below
        /// 1 or above the item count makes the whole call do nothing, so with twelve items the
        /// orders 3 and 13 update neither item.
        /// </summary>
        private void SetFlipStatusbyBattingOrder(CharacterStatusList.Mode mode, params int[] battingOrder)
        {
            if (battingOrder.Any(a => a < 1) || battingOrder.Any(a => a > orderMemberList.Count))
            {
                // 範囲外の場合無視
                return;
            }

            List<CharacterListItemRectangular> modelList = new List<CharacterListItemRectangular>();
            foreach (var order in battingOrder)
            {
                // Items are reached by batting order minus one, and those with no image item are
                // skipped.
                var target = this.orderMemberList[order - 1].CharacterImageListItem;
                if (target != null)
                {
                    modelList.Add(target);
                }
            }

            foreach (var model in modelList)
            {
                model.SetMode(mode, false);
                model.SetStatusOnCharacterListScene(mode);
                model.ShowLevel(mode == CharacterStatusList.Mode.Normal);
            }
        }

        /// <summary>
        /// Only the three pitcher slots are updated; ReviewPitcherItem calls this after rebuilding
        /// them so their content matches statusMode.
        /// </summary>
        private void SetFlipStatusPitcherItem(CharacterStatusList.Mode mode)
        {
            List<CharacterListItemRectangular> modelList = new List<CharacterListItemRectangular>();
            modelList.Add(this.pitcherList.starter.CharacterListItemRectangular);
            modelList.Add(this.pitcherList.reseiver.CharacterListItemRectangular);
            modelList.Add(this.pitcherList.closer.CharacterListItemRectangular);

            foreach (var model in modelList)
            {
                model.SetMode(mode, false);
                model.SetStatusOnCharacterListScene(mode);
                model.ShowLevel(mode == CharacterStatusList.Mode.Normal);
            }
        }

        /// <summary>
        /// Restores the panel on return from another view: canvases are enabled again, the grade
        /// recalculated, every item redrawn from MyOrder, the captain and pitcher slots refreshed
        /// and the skill effect run. The stored mode is turned into an index by casting and modulo,
        /// so a mode value of 7 with six modes gives index 1.
        /// </summary>
        public void UnmaskMethod()
        {
            this.MemberListMask(true);
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.RedrawCharacterItem();
            this.RefleshCaptainImage();
            this.ReviewPitcherItem();
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));
            this.flipModeIndex = (int)TempDataManager.OrderReplaceData.currentMode % this.flipModes.Count;
            this.SetFlipStatus(TempDataManager.OrderReplaceData.currentMode);
        }

        /// <summary>
        /// Checks the order and, only if both checks pass, clears the temporary order data and lets
        /// the scene save it; each failure plays a sound and opens a dialog with only a close
        /// button.
        /// </summary>
        private void SaveOrder()
        {
            // ベンチメンバーを除いたオーダーメンバー
            List<TeamCharacter> starting = this.orderCompositionScene.MyOrder.GetStartingMemberList();
            // Exactly nine filled starting slots are required; both fewer and more stop the save.
            if (starting.Count(a => a.id != 0) != 9)
            {
                var argument = new OkCancelDialog.Argument()
                {
                    title = Localize.I.Get("OrderSaveErrorTitle"),
                    description = Localize.I.Get("OrderSaveErrorNotFillBody"),
                    cancelButton = new OkCancelDialog.ButtonParameter()
                    {
                        color = OkCancelDialog.ButtonColor.White,
                        text = Localize.I.Get("Close"),
                        se = "se_004"
                    },
                    okButton = null,
                };

                PersistentSingleton<AudioManager>.I.PlaySe("se_005");
                DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open(argument);
                return;
            }

            // 投手ポジションの選手が投手でない場合
            TeamCharacter teambattingOrder = starting.FirstOrDefault(a => a.Position == Position.Index.Pitcher);
            // The first starting member in the Pitcher position must be a pitcher character; if no
            // starting member holds that position, this check passes.
            if (teambattingOrder != null && !teambattingOrder.Character.IsPitcher())
            {
                var argument = new OkCancelDialog.Argument()
                {
                    title = Localize.I.Get("OrderSaveErrorTitle"),
                    description = Localize.I.Get("OrderSaveErrorNotPitcherBody"),
                    cancelButton = new OkCancelDialog.ButtonParameter()
                    {
                        color = OkCancelDialog.ButtonColor.White,
                        text = Localize.I.Get("Close"),
                        se = "se_004"
                    },
                    okButton = null,
                };

                PersistentSingleton<AudioManager>.I.PlaySe("se_005");
                DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open(argument);
                return;
            }

            // The temporary order data is cleared before the scene saves the order.
            TempDataManager.OrderData.Clear();
            this.orderCompositionScene.SaveOrder();
        }

        /// <summary>
        /// Called after the scene has saved: shows the stored grade point against the current
        /// baseline and writes the baseline into the before text.
        /// </summary>
        public void RefleshAfterSave()
        {
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.TeamGradePoint);
            this.beforeTeamGradePointText.text = this.orderCompositionScene.MyOrder.OriginTotalStatusValue.ToString();
        }

        /// <summary>
        /// The order is cleared first, then each item shows whatever the cleared order holds at its
        /// batting order. The pitcher slots' batting orders are set to 0 before ReviewPitcherItem
        /// rebuilds them from the order.
        /// </summary>
        private void ClearOrder()
        {
            this.orderCompositionScene.MyOrder.ClearOrder();

            foreach (var member in this.orderMemberList)
            {
                member.Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(member.MyBattingOrder));
            }

            this.RefleshCaptainImage();
            this.pitcherList.starter.MyBattingOrder = 0;
            this.pitcherList.reseiver.MyBattingOrder = 0;
            this.pitcherList.closer.MyBattingOrder = 0;
            this.ReviewPitcherItem();
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.GetTeamSkillList()));
            // The grade is recalculated first and the stored TeamGradePoint is displayed after it.
            this.orderCompositionScene.MyOrder.CalculateTeamGradePoint();
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.TeamGradePoint);
        }

        /// <summary>
        /// Shows the batting order panel and hides the pitcher panel; for the player it also
        /// removes the masks from all bench items.
        /// </summary>
        private void ChangeBattingOrder(bool isEnemy = false)
        {
            this.pitcherSetting.SetActive(false);
            this.battingOrderSetting.SetActive(true);

            if (isEnemy)
            {
                return;
            }

            // ベンチメンバーのマスク表示
            foreach (var member in this.orderMemberList)
            {
                if (member.IsBenchMember())
                {
                    // Passing false, false and 0 clears the mask of every bench item, whatever it
                    // holds.
                    member.SetMask(false, false, 0);
                }
            }

            // 一フレームずらさないとマスクが間に合わず、マスク下になる事がある
            Observable.TimerFrame(frameCount: 1, delayTiming: FrameCountType.Update)
                .Subscribe(_ =>
                {
                    this.SetFlipStatus(statusMode);
                });

            // The skill effect only plays when the skill count has grown since the count text was
            // last set.
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));
        }

        /// <summary>
        /// Shows the pitcher panel; for the player each bench item is masked by whether its slot is
        /// filled, whether it holds a pitcher and its pitcher turn.
        /// </summary>
        private void ChangePitcherOrder(bool isEnemy = false)
        {
            this.pitcherSetting.SetActive(true);
            this.battingOrderSetting.SetActive(false);

            if (isEnemy)
            {
                return;
            }

            // ベンチメンバーのマスク表示
            foreach (var member in this.orderMemberList)
            {
                if (member.IsBenchMember())
                {
                    member.SetMask(this.orderCompositionScene.MyOrder.GetOrderCharacter(member.MyBattingOrder).id != 0, this.orderCompositionScene.MyOrder.IsPitcher(member.MyBattingOrder), this.orderCompositionScene.MyOrder.GetOrderCharacter(member.MyBattingOrder).pitcherTurn);
                }
            }

            // 一フレームずらさないとマスクが間に合わず、マスク下になる事がある
            Observable.TimerFrame(frameCount: 1, delayTiming: FrameCountType.Update)
                .Subscribe(_ =>
                {
                    this.SetFlipStatus(statusMode);
                });

            // ReviewPitcherItem rebuilds the three slots and, with the pitcher panel now active,
            // refreshes the bench masks once more.
            this.ReviewPitcherItem();
        }

        /// <summary>
        /// Opens the replace scene for the dragged slot; a batting order of 0 gives -1 and returns,
        /// as does one past the item count. The order's save list and the current mode are written
        /// to TempDataManager before the additive scene change.
        /// </summary>
        public void ChangeReplaceScene()
        {
            int battingOrder = this.draggingCharacterBattingOrder - 1;
            if (battingOrder < 0 || battingOrder >= this.orderMemberList.Count)
            {
                return;
            }

            TempDataManager.OrderData.orderList = this.orderCompositionScene.MyOrder.GetTeamCharacterSaveList();
            TempDataManager.OrderData.statusListMode = this.statusMode;

            SceneBase<OrderReplaceScene, TeamCharacter>.ChangeScene(this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder), SceneOption.Additive);
        }

        /// <summary>
        /// Puts a member into the matching pitcher slot and narrows its pitcherTurn to that one
        /// role. The Pitcher position wins over the flags and sets Starter; otherwise Relief is
        /// tried before Stopper, so a member flagged Relief and Stopper becomes Relief only.
        /// Members with none of these are left as they are.
        /// </summary>
        public void SetPitcherOrder(TeamCharacter teamCharacter)
        {
            // The flags are read before any branch rewrites pitcherTurn.
            PitcherTurn teamPitcherTurn = teamCharacter.PitcherTurn;
            if (teamCharacter.id == 0)
            {
                // 選手枠空き
                return;
            }

            if (teamCharacter.Position == Position.Index.Pitcher)
            {
                // 通常の投手
                teamCharacter.pitcherTurn = (int)PitcherTurn.Starter;
                this.pitcherList.starter.Display(teamCharacter.Character);
                this.pitcherList.starter.MyBattingOrder = teamCharacter.battingOrder;
            }
            else if ((teamPitcherTurn & PitcherTurn.Relief) > 0)
            {
                teamCharacter.pitcherTurn = (int)PitcherTurn.Relief;
                this.pitcherList.reseiver.Display(teamCharacter.Character);
                this.pitcherList.reseiver.MyBattingOrder = teamCharacter.battingOrder;
            }
            else if ((teamPitcherTurn & PitcherTurn.Stopper) > 0)
            {
                teamCharacter.pitcherTurn = (int)PitcherTurn.Stopper;
                this.pitcherList.closer.Display(teamCharacter.Character);
                this.pitcherList.closer.MyBattingOrder = teamCharacter.battingOrder;
            }
        }

        /// <summary>
        /// For each role the first matching member in TeamCharacterList is used: the starter by
        /// Pitcher position, relief and closer by their flag bit. A filled match goes through
        /// SetPitcherOrder; otherwise the slot is hidden and its batting order set to 0.
        /// </summary>
        public void ReviewPitcherItem()
        {
            var members = this.orderCompositionScene.MyOrder.TeamCharacterList;

            TeamCharacter starter = members.FirstOrDefault(a => a.Position == Position.Index.Pitcher);
            if (starter != null && starter.id != 0)
            {
                // 選手枠が埋まっている場合
                this.SetPitcherOrder(starter);
            }
            else
            {
                this.pitcherList.starter.CharacterListItemRectangular.gameObject.SetActive(false);
                this.pitcherList.starter.MyBattingOrder = 0;
            }

            TeamCharacter reseiver = members.FirstOrDefault(a => (a.PitcherTurn & PitcherTurn.Relief) == PitcherTurn.Relief);
            if (reseiver != null && reseiver.id != 0)
            {
                // 選手枠が埋まっている場合
                this.SetPitcherOrder(reseiver);
            }
            else
            {
                this.pitcherList.reseiver.CharacterListItemRectangular.gameObject.SetActive(false);
                this.pitcherList.reseiver.MyBattingOrder = 0;
            }

            TeamCharacter closer = members.FirstOrDefault(a => (a.PitcherTurn & PitcherTurn.Stopper) == PitcherTurn.Stopper);
            if (closer != null && closer.id != 0)
            {
                // 選手枠が埋まっている場合
                this.SetPitcherOrder(closer);
            }
            else
            {
                this.pitcherList.closer.CharacterListItemRectangular.gameObject.SetActive(false);
                this.pitcherList.closer.MyBattingOrder = 0;
            }

            // ベンチメンバーのマスク表示
            if (this.pitcherSetting.activeSelf)
            {
                // Bench masks are refreshed only while the pitcher panel is visible, since the
                // batting order panel shows bench items unmasked.
                Observable.ToObservable(this.orderMemberList)
                .Where(a => a.IsBenchMember() == true)
                .Subscribe(a =>
                {
                    a.SetMask(this.orderCompositionScene.MyOrder.GetOrderCharacter(a.MyBattingOrder).id != 0, this.orderCompositionScene.MyOrder.IsPitcher(a.MyBattingOrder), this.orderCompositionScene.MyOrder.GetOrderCharacter(a.MyBattingOrder).pitcherTurn);
                });
            }

            // The rebuilt pitcher slots get the current display mode so their content matches the
            // other items.
            this.SetFlipStatusPitcherItem(statusMode);
        }

        /// <summary>
        /// Fixed roles for the three slots; called once in the normal player setup.
        /// </summary>
        public void SetPitcherTurnToListItem()
        {
            this.pitcherList.starter.PitcherTurn = PitcherTurn.Starter;
            this.pitcherList.reseiver.PitcherTurn = PitcherTurn.Relief;
            this.pitcherList.closer.PitcherTurn = PitcherTurn.Stopper;
        }

        /// <summary>
        /// Stores the one-based slot that later drop handlers and OverwritePitcherPosition read.
        /// </summary>
        public void SetDraggingBattingOrder(int order)
        {
            this.draggingCharacterBattingOrder = order;
        }

        /// <summary>
        /// Stores the drag kind that SwapCharacter and SwapPosition check; with no argument it
        /// resets to None, which both reject.
        /// </summary>
        public void SetDraggingType(DraggingType type = DraggingType.None)
        {
            this.draggingType = type;
        }

        /// <summary>
        /// Turns the plus button raycast on or off for every member item together.
        /// </summary>
        public void SetPlusButtonsRaycast(bool isSet)
        {
            foreach (var motherScript in this.orderMemberList)
            {
                motherScript.SetPlusButtonRaycast(isSet);
            }
        }

        /// <summary>
        /// Swaps the dragged slot's character with the drop slot's, given as a one-based batting
        /// order. Nothing is redrawn if no slot is dragged, the dragged slot is empty, the drag is
        /// not a character drag or MyOrder refuses the swap; otherwise both items, the captain, the
        /// pitcher roles, the grade and the skill effect are refreshed.
        /// </summary>
        public void SwapCharacter(int dropCharacterBattingOrder)
        {
            if (this.draggingCharacterBattingOrder == 0)
            {
                return;
            }

            if (this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder).id == 0)
            {
                return;
            }

            if (this.draggingType != DraggingType.Character)
            {
                return;
            }

            bool isSuccess = this.orderCompositionScene.MyOrder.SwapCharacter(this.draggingCharacterBattingOrder, dropCharacterBattingOrder);

            if (!isSuccess)
            {
                return;
            }

            this.orderMemberList[this.draggingCharacterBattingOrder - 1].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder));
            this.orderMemberList[dropCharacterBattingOrder - 1].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(dropCharacterBattingOrder));

            // The status figures of both swapped items are set again for the current mode.
            this.orderMemberList[this.draggingCharacterBattingOrder - 1].CharacterImageListItem.SetStatusOnCharacterListScene(this.statusMode);
            this.orderMemberList[dropCharacterBattingOrder - 1].CharacterImageListItem.SetStatusOnCharacterListScene(this.statusMode);

            this.RefleshCaptainImage();

            // The check runs after the swap; when both slots now hold pitchers, their pitcher
            // turns are also exchanged, which also redraws the pitcher slots and grade.
            if (this.orderCompositionScene.MyOrder.IsPitcher(this.draggingCharacterBattingOrder) && this.orderCompositionScene.MyOrder.IsPitcher(dropCharacterBattingOrder))
            {
                this.SwapPitcherTurn(dropCharacterBattingOrder);
            }

            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));
            // The pitcher slots are rebuilt here only while the pitcher panel is visible.
            if (this.pitcherSetting.activeSelf)
            {
                this.ReviewPitcherItem();
            }

            // Both changed items get the current display mode again.
            this.SetFlipStatusbyBattingOrder(statusMode, new int[] { this.draggingCharacterBattingOrder, dropCharacterBattingOrder });
        }

        /// <summary>
        /// Swaps the fielding positions of the dragged and drop slots under the same guards as
        /// SwapCharacter but for a position drag; MyOrder's result is not checked, and there is no
        /// pitcher turn swap or pitcher slot rebuild.
        /// </summary>
        public void SwapPosition(int dropCharacterBattingOrder)
        {
            if (this.draggingCharacterBattingOrder == 0)
            {
                return;
            }

            if (this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder).id == 0)
            {
                return;
            }

            if (this.draggingType != DraggingType.Position)
            {
                return;
            }

            this.orderCompositionScene.MyOrder.SwapPosition(this.draggingCharacterBattingOrder, dropCharacterBattingOrder);
            this.orderMemberList[this.draggingCharacterBattingOrder - 1].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder));
            this.orderMemberList[dropCharacterBattingOrder - 1].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(dropCharacterBattingOrder));

            this.RefleshCaptainImage();
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));

            this.SetFlipStatusbyBattingOrder(statusMode, new int[] { this.draggingCharacterBattingOrder, dropCharacterBattingOrder });
        }

        /// <summary>
        /// Puts the given character into the dragged slot, then redraws that item, the captain, the
        /// pitcher slots whatever panel is shown, the grade and the skill effect.
        /// </summary>
        public void SetCharacter(ulong characterId)
        {
            this.orderCompositionScene.MyOrder.SetOrderCharacter(this.draggingCharacterBattingOrder, characterId);
            this.orderMemberList[this.draggingCharacterBattingOrder - 1].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder));
            this.RefleshCaptainImage();
            this.ReviewPitcherItem();
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.HasTeamSkillList));
        }

        /// <summary>
        /// Exchanges pitcher turns between the dragged and drop slots in MyOrder, passing
        /// PitcherTurn.None as the third argument, then rebuilds the pitcher slots and grade.
        /// </summary>
        public void SwapPitcherTurn(int dropCharacterBattingOrder)
        {
            this.orderCompositionScene.MyOrder.SwapPitcherTurn(this.draggingCharacterBattingOrder, dropCharacterBattingOrder, PitcherTurn.None);
            this.ReviewPitcherItem();

            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
        }

        /// <summary>
        /// Sets a pitcher turn on the dragged slot, or on setbattingOrder when setDraggingCharacter
        /// is false. None on a member that already has no turn returns at once. Starter then swaps
        /// the dragged slot with the current starting pitcher; otherwise, if the dragged slot is in
        /// the Pitcher position, it is swapped with the first empty bench slot. Both swaps go
        /// through SwapCharacter and so need a character drag.
        /// </summary>
        public void OverwritePitcherPosition(PitcherTurn pitcherTurn, bool setDraggingCharacter = true, int setbattingOrder = 0)
        {
            if (pitcherTurn == PitcherTurn.None)
            {
                // 非設定の場合、非投手のみ変更可能にする
                if (this.orderCompositionScene.MyOrder.GetOrderCharacter(setDraggingCharacter ? this.draggingCharacterBattingOrder : setbattingOrder).PitcherTurn == PitcherTurn.None)
                {
                    // 既に役割なしの場合、変更しない
                    return;
                }
            }

            this.orderCompositionScene.MyOrder.OverwritePitcherTurn(setDraggingCharacter ? this.draggingCharacterBattingOrder : setbattingOrder, pitcherTurn);

            if (pitcherTurn == PitcherTurn.Starter)
            {
                // 投手の場合、現在ドラッグ中の選手と入れ替える
                MyOrder myOrder = this.orderCompositionScene.MyOrder;

                // SwapCharacter moves the dragged member into the starting Pitcher position slot,
                // subject to its own guards.
                TeamCharacter starter = myOrder.GetStartingMemberList().FirstOrDefault(a => a.Position == Position.Index.Pitcher);

                if (starter != null)
                {
                    // 条件が合えばFlipする
                    this.SwapCharacter(starter.battingOrder);
                }
            }
            else if (this.orderCompositionScene.MyOrder.GetOrderCharacter(this.draggingCharacterBattingOrder).Position == Position.Index.Pitcher)
            {
                // 投手から外す場合、空きベンチ枠と入れ替える
                MyOrder myOrder = this.orderCompositionScene.MyOrder;

                // The first empty bench slot (id 0) receives the member leaving the Pitcher
                // position.
                TeamCharacter bencherInvalid = myOrder.GetBenchMemberList().FirstOrDefault(a => a.id == 0);

                if (bencherInvalid != null)
                {
                    // 条件が合えばFlipする
                    this.SwapCharacter(bencherInvalid.battingOrder);
                }
                else
                {
                    // ベンチ空きがないと何も起きないので、再描画まで
                    this.ReviewPitcherItem();
                }
            }
            else
            {
                // 投手の役割付き投手出なければ再描画まで
                this.ReviewPitcherItem();
            }

            // The grade and skill effect are refreshed in every branch, including after the swaps
            // that have already refreshed them.
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.GetTeamSkillList()));
        }

        /// <summary>
        /// Enables or disables the canvas of every member item and all three pitcher slots
        /// together; UnmaskMethod passes true.
        /// </summary>
        public void MemberListMask(bool canvasEnabled)
        {
            Observable.ToObservable(this.orderMemberList)
                .Subscribe(a =>
                {
                    a.MyCanvas.enabled = canvasEnabled;
                });

            this.pitcherList.starter.MyCanvas.enabled = canvasEnabled;
            this.pitcherList.reseiver.MyCanvas.enabled = canvasEnabled;
            this.pitcherList.closer.MyCanvas.enabled = canvasEnabled;
        }

        /// <summary>
        /// Adds a RaycastIgnorer component to the canvas object of every member item and each
        /// pitcher slot.
        /// </summary>
        public void MemberListRaycastIgnore()
        {
            Observable.ToObservable(this.orderMemberList)
                .Subscribe(a =>
                {
                    a.MyCanvas.gameObject.AddComponent<RaycastIgnorer>();
                });

            this.pitcherList.starter.MyCanvas.gameObject.AddComponent<RaycastIgnorer>();
            this.pitcherList.reseiver.MyCanvas.gameObject.AddComponent<RaycastIgnorer>();
            this.pitcherList.closer.MyCanvas.gameObject.AddComponent<RaycastIgnorer>();
        }

        /// <summary>
        /// チーム総合力画像の表示
        /// </summary>
        public void DisplayTeamGrade(int teamGradePoint)
        {
            // The passed point is compared with OriginTotalStatusValue: higher shows orange with
            // an up arrow, equal gray with a stay arrow, lower blue with a down arrow, so the
            // arrow is always shown. The three part values are read from MyOrder, not from the
            // parameter.
            this.afterTeamGradePointText.text = teamGradePoint.ToString();

            if (this.orderCompositionScene.MyOrder.OriginTotalStatusValue < teamGradePoint)
            {
                this.afterTeamGradePointText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
                this.teamGradeChangeArrow.sprite = this.upArrow;
                this.teamGradeChangeArrow.enabled = true;
            }
            else if (this.orderCompositionScene.MyOrder.OriginTotalStatusValue == teamGradePoint)
            {
                this.afterTeamGradePointText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Gray1).color;
                this.teamGradeChangeArrow.sprite = this.stayArrow;
                this.teamGradeChangeArrow.enabled = true;
            }
            else
            {
                this.afterTeamGradePointText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Blue).color;
                this.teamGradeChangeArrow.sprite = this.downArrow;
                this.teamGradeChangeArrow.enabled = true;
            }

            this.statusEvaluateText.text = this.orderCompositionScene.MyOrder.StatusEvaluateValue.ToString();
            // Each part gets an up or down arrow against its own origin value, or none when
            // unchanged.
            this.ToggleUpDownImage(this.statusEvaluateChangeArrow, this.orderCompositionScene.MyOrder.OriginStatusEvaluateValue, this.orderCompositionScene.MyOrder.StatusEvaluateValue);

            this.inbornSkillEvaluateText.text = this.orderCompositionScene.MyOrder.InbornSkillEvaluateValue.ToString();
            this.ToggleUpDownImage(this.inbornSkillEvaluateChangeArrow, this.orderCompositionScene.MyOrder.OriginInbornSkillEvaluateValue, this.orderCompositionScene.MyOrder.InbornSkillEvaluateValue);

            this.skillEvaluateText.text = this.orderCompositionScene.MyOrder.SkillEvaluateValue.ToString();
            this.ToggleUpDownImage(this.skillEvaluateChangeArrow, this.orderCompositionScene.MyOrder.OriginSkillEvaluateValue, this.orderCompositionScene.MyOrder.SkillEvaluateValue);

            this.teamEvaluate.SetImage(teamGradePoint);
            this.teamEvaluate.SetScaling(teamEvaluateImageScale);

            // Any grade display marks the panel modified, even when every value equals its origin.
            this.isModified = true;
        }

        /// <summary>
        /// キャプテン表示の更新
        /// </summary>
        public void RefleshCaptainImage()
        {
            // Updates each item's captain marker from MyOrder. When no item holds the captain and
            // at least one starting slot is filled, a captain is chosen and written to
            // MyOrder.CaptainId.
            bool orderHasCaptain = false;

            // キャプテン表示の切替
            Observable.ToObservable(this.orderMemberList)
                .Subscribe(a =>
                {
                    bool hasCaptain = this.orderCompositionScene.MyOrder.IsCaptainBattingOrder(a.MyBattingOrder);
                    a.DisplayCaptainImage(hasCaptain);
                    // Once any item reports the captain the flag stays true for the rest of the
                    // pass.
                    orderHasCaptain = orderHasCaptain ? orderHasCaptain : hasCaptain;
                });

            // オーダーにキャプテンが存在する場合は以降の処理を行わない
            if (orderHasCaptain)
            {
                return;
            }

            // With no filled starting slot no captain is chosen and the markers stay cleared.
            if (this.orderCompositionScene.MyOrder.GetStartingMemberList().Count(a => a.id != 0) == 0)
            {
                return;
            }

            // オーダーメンバー
            List<TeamCharacter> starting = this.orderCompositionScene.MyOrder.GetStartingMemberList();

            // 投手枠割り当てのある選手をキャプテンへ
            TeamCharacter checkPitcher = starting.FirstOrDefault(a => a.pitcherTurn > 0);
            // Only the first starter with a nonzero pitcherTurn is considered; if that slot is
            // empty the fallback below picks the first filled starter instead.
            if (checkPitcher != null && checkPitcher.id != 0)
            {
                // 投手枠割り当てのある開いていない場合
                this.orderMemberList[checkPitcher.battingOrder - 1].DisplayCaptainImage(true);
                this.orderCompositionScene.MyOrder.CaptainId = checkPitcher.id;
                return;
            }

            // 付け忘れがなければ実行されない選手有帯へのキャプテン割当
            TeamCharacter invalidCheck = starting.FirstOrDefault(a => a.id != 0);
            // Fallback: the first filled starting slot becomes captain.
            if (invalidCheck != null)
            {
                this.orderMemberList[invalidCheck.battingOrder - 1].DisplayCaptainImage(true);
                this.orderCompositionScene.MyOrder.CaptainId = invalidCheck.id;
                return;
            }
        }

        /// <summary>
        /// チームスキル演出
        /// </summary>
        private IEnumerator PlayTeamSkillEffect(List<int> skillIdList)
        {
            // The count text holds the last shown skill count. When the new count is larger, the
            // effect object is turned off for one frame and on again so it replays, and a sound
            // plays; otherwise the number is just updated. For example 3 to 5 plays the effect, 5
            // to 2 does not.
            if (skillIdList.Count > int.Parse(this.teamSkillCountText.text))
            {
                this.teamEffectObject.SetActive(false);
                yield return null;
                this.teamSkillCountText.text = skillIdList.Count.ToString();
                this.teamEffectObject.SetActive(true);

                // 増加演出音
                PersistentSingleton<AudioManager>.I.PlaySe("se_030");
            }
            else
            {
                this.teamSkillCountText.text = skillIdList.Count.ToString();
            }
        }

        /// <summary>
        /// 投手の役割割当画面からの戻りで再描画
        /// </summary>
        public void RedrawCharacterItem()
        {
            // With no order nothing is redrawn.
            if (this.orderCompositionScene.MyOrder == null)
            {
                return;
            }

            // Starting then bench members are matched to the items by index; each item's batting
            // order is set again from its member and the pitcher slots are refilled through
            // SetPitcherOrder before display.
            List<TeamCharacter> memberList = this.orderCompositionScene.MyOrder.GetStartingMemberList();
            memberList.AddRange(this.orderCompositionScene.MyOrder.GetBenchMemberList());

            for (int i = 0; i < memberList.Count; i++)
            {
                this.orderMemberList[i].MyBattingOrder = memberList[i].battingOrder;
                this.SetPitcherOrder(memberList[i]);
                this.orderMemberList[i].Display(memberList[i]);
            }
        }

        /// <summary>
        /// Same value as the IsModified property.
        /// </summary>
        public bool GetModified()
        {
            return this.isModified;
        }

        /// <summary>
        /// Shows the up sprite when the value rose and the down sprite when it fell, and hides the
        /// image when equal; for example 500 to 520 shows up, 520 to 500 shows down.
        /// </summary>
        private void ToggleUpDownImage(Image targetImage, int originValue, int modifiedValue)
        {
            if (originValue < modifiedValue)
            {
                targetImage.sprite = this.upEvaluate;
                targetImage.enabled = true;
            }
            else if (originValue == modifiedValue)
            {
                targetImage.enabled = false;
            }
            else
            {
                targetImage.sprite = this.downEvaluate;
                targetImage.enabled = true;
            }
        }

        public void SetEvaluateImage(float scale = 0f)
        {
        }

        /// <summary>
        /// オーダー自動編成の位置入れ替えアニメーションを走らせる
        /// </summary>
        /// <returns>The replace animation.</returns>
        private IEnumerator CalculateRecommendMember(OrderRecommendEnum recommendEnum)
        {
            // A run already in progress makes this return at once. A transparent loading screen
            // covers the panel while MyOrder computes the recommended composition in its own
            // coroutine.
            if (this.autoCompositionIsCaluculating)
            {
                yield break;
            }

            this.autoCompositionIsCaluculating = true;

            // ロード画面表示
            LoadingScreen.Handler loadingScreenHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
            loadingScreenHandler.Show(LoadingScreen.ScreenType.Transparent);

            // The coroutine's progress callback writes its value into the flag, and the loop below
            // ends once it reports false.
            this.StartCoroutine(this.orderCompositionScene.MyOrder.ReplaceRecommendComposition(recommendEnum, inProgress =>
            {
                this.autoCompositionIsCaluculating = inProgress;
            }));

            // Polls once per frame, so the redraw below sees the finished composition.
            while (this.autoCompositionIsCaluculating)
            {
                yield return null;
            }

            // Every item is redrawn from the slot with batting order index plus one.
            for (int i = 0; i < orderMemberList.Count; i++)
            {
                this.orderMemberList[i].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(i + 1));
            }

            this.RefleshCaptainImage();
            if (this.pitcherSetting.activeSelf)
            {
                // The pitcher slots are rebuilt only while the pitcher panel is visible.
                this.ReviewPitcherItem();
            }

            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
            this.StartCoroutine(this.PlayTeamSkillEffect(this.orderCompositionScene.MyOrder.GetTeamSkillList()));

            // ロード画面非表示
            loadingScreenHandler.Hide();

            // The current display mode is applied again to all items, since the redraws above
            // replaced their content.
            this.SetFlipStatus(this.statusMode);

            this.autoCompositionIsCaluculating = false;
        }

        /// <summary>
        /// Tutorial flow chained by nested subscriptions: a finger points at the recommend button,
        /// the recommend dialog opens, a loading screen is shown for 1000 ms, then a prepared
        /// composition is loaded, two commentary entries follow after a delay, a finger points at
        /// the save button, and the scene saves for the tutorial. Each step starts only when the
        /// previous one emits.
        /// </summary>
        public void TutorialB()
        {
            // 自動編成ボタンを指し示す指表示
            var data = new GuideFingerData()
            {
                direction = GuideFingerData.Direction.Down,
                target = this.orderRecommendButton.gameObject,
            };
            DialogBase<TutorialGuideFingerDialog, GuideFingerData, Unit>.OpenAsObservable(data)
                .Subscribe(finger =>
                {
                    //--------------------
                    // 条件選択ダイアログ・遷移
                    //--------------------
                    DialogBase<OrderRecommendDialog, int, OrderRecommendEnum>.OpenAsObservable()
                    .Subscribe(condition =>
                    {
                        //--------------------
                        // 自動編成演出
                        //--------------------
                        LoadingScreen.Handler loadingScreenHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
                        loadingScreenHandler.Show(LoadingScreen.ScreenType.Transparent);

                        Observable.Timer(TimeSpan.FromMilliseconds(1000.0))
                            .Subscribe(__ =>
                            {
                                loadingScreenHandler.Hide();

                                //--------------------
                                // 自動編成されたので再表示
                                //--------------------
                                this.TutorialBAutoCompose();

                                //--------------------
                                // 頼友の解説、保存指さしの順で表示
                                //--------------------

                                // 解説ダイアログ
                                var commentList = new List<CommentaryData>() {
                                    new CommentaryData("order7", CommentaryPattern.String, false, false, CommentaryPosition.Bottom),
                                    new CommentaryData("order8", CommentaryPattern.String, false, false, CommentaryPosition.Bottom),
                                };

                                TutorialCommentaryDialog.OpenAsObservableWithDelay(commentList, 1.0f)
                                    .Subscribe(save =>
                                    {
                                        // 保存ボタンを指し示す指表示
                                        var dataSave = new GuideFingerData()
                                        {
                                            direction = GuideFingerData.Direction.Down,
                                            target = this.orderSavebutton.gameObject,
                                        };
                                        DialogBase<TutorialGuideFingerDialog, GuideFingerData, Unit>.OpenAsObservable(dataSave)
                                            .Subscribe(fg =>
                                            {
                                                // 保存
                                                this.orderCompositionScene.SaveTutorial();
                                            });
                                    });
                            });
                    });
                });
        }

        /// <summary>
        /// Loads the prepared tutorial team, sets it as the player's team, builds a new MyOrder
        /// from its order and redraws every item, the captain marker and the grade.
        /// </summary>
        private void TutorialBAutoCompose()
        {
            PlayerTeam teamData = TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderBComposed);
            if (teamData == null)
            {
                UnityEngine.Debug.LogError("チュートリアル用オーダーデータがありません");
            }

            Minerel.Manager.Player.Team.Set(teamData);
            this.orderCompositionScene.MyOrder = Minerel.Manager.Player.Team.Get.order.CreateMyOrder();

            // Each item is redrawn from the slot with batting order index plus one.
            for (int i = 0; i < orderMemberList.Count; i++)
            {
                this.orderMemberList[i].Display(this.orderCompositionScene.MyOrder.GetOrderCharacter(i + 1));
            }

            this.RefleshCaptainImage();
            this.DisplayTeamGrade(this.orderCompositionScene.MyOrder.CalculateTeamGradePoint());
        }

        /// <summary>
        /// Serializable holder for the three role slots, set in the inspector; starter, reseiver
        /// and closer are shown for the Starter, Relief and Stopper roles.
        /// </summary>
        [Serializable]
        public class PitcherList
        {
            public PitcherAppointmentList starter;
            public PitcherAppointmentList reseiver;
            public PitcherAppointmentList closer;
        }

        /// <summary>
        /// None is the default of SetDraggingType and is rejected by both swap handlers.
        /// </summary>
        public enum DraggingType
        {
            None,
            Character,
            Position,
        }
    }
}
