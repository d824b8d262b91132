/*
 * Confirmation dialog for an awakening: it fills character and material requirement slots from
 * master data, warns when the selected character materials include rarity R or higher, and plays a
 * star effect after submission. Show must run first, since it builds the slot lists, creates the
 * effect and stores the caller's OnSubmit. Pressing submit hands PlayAnimation to that callback,
 * so the caller decides when the effect starts. When the effect finishes, the caller's
 * OnDialogClose runs and the dialog closes; back is ignored while the effect plays.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Tutorial;

namespace Minerel.Scene {
    public class AwakeningConfirmDialog : DialogBase<AwakeningConfirmDialog, AwakeningConfirmDialog.Argument, int> {
        [SerializeField] Button submitButton;
        [SerializeField] Button cancelButton;
        [SerializeField] GameObject rarityWarning;

        [SerializeField] List<PrefabPresenter> materialRequirementPresenters;
        List<MaterialRequirementListItem> materialRequirementList;
        [SerializeField] List<PrefabPresenter> characterRequirementPresenters;
        List<CharacterRequirementListItem> characterRequirementList;

        [SerializeField] Button debugStarEffectButton;
        [SerializeField] CanvasGroup fadeGroup;
        [SerializeField] GameObject materialStarEffectPrefab;
        AwakeningMaterialAnimation materialStarEffect;

        /// <summary>
        /// Caller's submit handler, called with PlayAnimation as its continuation; cleared in
        /// OnDisable.
        /// </summary>
        Action<Action> onClickSubmitButton;

        /// <summary>
        /// Set when the effect starts and cleared in its OnFinish; while true, OnBackEvent returns
        /// without closing.
        /// </summary>
        bool playingAnimation;

        public class Argument {
            public AwakeningMaterialSelectModeFooter.Selected characterMaterials;
            public int awakeningId;
            /// <summary>
            /// Receives an action that starts the effect; the caller runs it once its own work is
            /// done.
            /// </summary>
            public Action<Action> OnSubmit;

            /// <summary>
            /// When null, each material slot shows the required amount as its current amount.
            /// </summary>
            public PlayerItem playerItem;
            public Action OnDialogClose;
        }

        public override void OnBackEvent() {
            if (this.playingAnimation) {
                return;
            }
            base.OnBackEvent();
        }

        void Start() {
            submitButton.OnOneClick(() => {
                if (onClickSubmitButton != null) {
                    onClickSubmitButton(PlayAnimation);
                }
            });

            // After the tutorial, cancel closes the dialog. During the tutorial cancel is left
            // unwired, a guide finger points at submit, and when the guide dialog emits, the
            // submit callback runs directly.
            if (TutorialData.GetTutorialFinished()) {
                cancelButton.OnOneClick(Close);
            } else {
                var guide = new Dialog.GuideFingerData {
                    direction = Dialog.GuideFingerData.Direction.Down,
                    target = submitButton.gameObject
                };
                Dialog.TutorialGuideFingerDialog.OpenAsObservable(guide).Subscribe(_ => {
                    onClickSubmitButton(PlayAnimation);
                });
            }
        }

        void PlayAnimation() {
            // The dialog mask is hidden before the effect plays.
            Manager.DialogManager.HideDialogMask();
            playingAnimation = true;
            // Only active slots are passed, so slots hidden for missing requirements take no part
            // in the effect.
            materialStarEffect.Play(
                characterRequirementList.Where(a => a.gameObject.activeSelf).ToList(),
                materialRequirementList.Where(a => a.gameObject.activeSelf).ToList(),
                fadeGroup
            );
        }

        public override void Show(Argument arg) {
            // When the master has no entry for the id, Show logs and returns before the lists,
            // effect and callback are set up.
            var awakening = Master.Awakening.Get(arg.awakeningId);
            if (awakening == null) {
                Debug.LogError("awakening is null. id = " + arg.awakeningId);
                return;
            }

            // Slot lists are rebuilt from the presenters on every Show.
            materialRequirementList = materialRequirementPresenters.Select(a => a.GetContent<MaterialRequirementListItem>()).ToList();
            characterRequirementList = characterRequirementPresenters.Select(p => p.GetContent<CharacterRequirementListItem>()).ToList();

            var materialEffectObj = materialStarEffectPrefab.Instantiate(transform);
            materialStarEffect = materialEffectObj.GetComponent<AwakeningMaterialAnimation>();
            // Runs the caller's close callback, restores the fade group that was handed to the
            // effect to full opacity, clears the flag that blocks back, then closes.
            materialStarEffect.OnFinish = () => {
                arg.OnDialogClose();
                fadeGroup.alpha = 1.0f;
                playingAnimation = false;
                Close();
            };
            // The warning is shown only if HasRare finds a character at rarity R or above.
            rarityWarning.SetActive(HasRare(arg.characterMaterials));

            onClickSubmitButton = arg.OnSubmit;

            SetCharacterRequirements(awakening, arg.characterMaterials);
            SetMaterialRequirements(awakening, arg.playerItem);
        }

        bool HasRare(AwakeningMaterialSelectModeFooter.Selected materials) {
            if (materials == null) {
                return false;
            }

            // Returns true at the first selected character with rarity R or higher; a null
            // selection gives false.
            foreach (var id in materials.CharacterIds()) {
                var chara = Player.Character.GetCharacterById(id);
                if (chara.Rarity >= RarityEnum.R) {
                    return true;
                }
            }

            return false;
        }

        void SetCharacterRequirements(Awakening awakening, AwakeningMaterialSelectModeFooter.Selected materials) {
            var characterReqList = Master.AwakeningCharacterRequirement.GetByAwakeningId(awakening.id);

            // Slot i is paired with requirement i. With three slots and two requirements, indexing
            // the third requirement throws and the catch hides that slot; any other exception in a
            // slot hides it the same way.
            for (int i = 0; i < characterRequirementList.Count; i++) {
                try {
                    characterRequirementList[i].gameObject.SetActive(true);
                    var req = characterReqList[i];
                    Model.Character character = null;
                    // character stays null when no selected material fills this requirement.
                    if (materials.ContainsRequirement(req.id)) {
                        character = Player.Character.GetCharacterById(materials.GetCharacterId(req.id));
                    }

                    // Maximum passed to each slot is fixed at 1.
                    var max = 1;
                    characterRequirementList[i].SetCharacterRequirement(req, character, max);
                } catch (Exception e) {
                    characterRequirementList[i].gameObject.SetActive(false);
                    Debug.Log("[SetCharacterRequirements] " + e.ToString());
                }
            }
        }

        void SetMaterialRequirements(Awakening awakening, PlayerItem playerItem) {
            var materialReqList = Master.AwakeningMaterialRequirement.GetByAwakeningId(awakening.id);
            for (int i = 0; i < materialRequirementList.Count; i++) {
                materialRequirementList[i].gameObject.SetActive(true);
                // ElementAtOrDefault gives null past the end, so extra slots are hidden without an
                // exception.
                var req = materialReqList.ElementAtOrDefault(i);
                if (req != null) {
                    int currentAmount = 0;
                    // Shows the amount the player owns of this material, or 0 when none is held.
                    if (playerItem != null) {
                        var item = playerItem.GetByItemId(ItemType.AwakeningMaterial, req.awakeningMaterialId);
                        currentAmount = item != null ? item.amount : 0;
                    } else {
                        currentAmount = req.amount;
                    }
                    materialRequirementList[i].SetMaterialRequirement(req, currentAmount);
                } else {
                    materialRequirementList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Clearing the callback keeps a later submit from reaching a caller from an earlier Show.
        /// </summary>
        void OnDisable(){
            onClickSubmitButton = null;
        }
    }
}
