/*
 * Fills one row of an event match list and sends a tap either to a victory-condition dialog or to
 * the match confirmation scene. InitItem writes the match's title, act cost, new/cleared markers
 * and first-win reward icon, then hands off to Item, which looks up the win condition and wires
 * both buttons. Both button paths call DetailLoad and wait frame by frame on isDetailLoaded before
 * using the shared detail field, which is fetched once over the network and then reused. Ids of
 * matches whose dialog has been passed are kept in player prefs, so the dialog shows once per
 * match before the button goes straight to confirmation.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Master;
using Minerel.Match;
using VictoryCondition = Minerel.Match.VictoryCondition;
using Minerel.Model;
using static Minerel.Model.CinderellaMatch;
using Minerel.Network;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene {
    /// <summary>
    /// Each row builds its buttons from the EventMatch and EventMatchMatch given to InitItem and
    /// keeps the fetched detail for later taps.
    /// </summary>
    public class MatchEventTopListItem : MonoBehaviour {
        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private GameObject clearIcon;

        [SerializeField]
        private Text eventName;

        [SerializeField]
        private Text actPoint;

        [SerializeField]
        private GameObject prefabGiftableObjectIcon;

        [SerializeField]
        private GameObject giftableObjectIconParent;

        /// <summary>
        /// Only one of this marker and firstRewardUnacquired is switched on, by whether the match
        /// is won, and only when a reward icon is actually placed.
        /// </summary>
        [SerializeField]
        private GameObject firstRewardAcquired;

        [SerializeField]
        private GameObject firstRewardUnacquired;

        /// <summary>
        /// Receives the condition data only when the condition type is shown; otherwise it is left
        /// untouched.
        /// </summary>
        [SerializeField]
        private MatchTopVictoryConditionState victoryConditionState;

        [SerializeField]
        private Button victoryConditionInformationButton;

        [SerializeField]
        private Button matchButton;

        /// <summary>
        /// Set by DetailLoad and never cleared, so after the first load every later wait on it
        /// completes on its next frame.
        /// </summary>
        private bool isDetailLoaded = false;

        /// <summary>
        /// Cached result of the network request; while it is null, each DetailLoad call issues a
        /// new request.
        /// </summary>
        private EventMatchDetail detail;

        /// <summary>
        /// A null eventMatch or match stops everything, but a missing UI reference only logs and
        /// skips that one element, so the rest of the row still fills in.
        /// </summary>
        public void InitItem(EventMatch eventMatch, EventMatchMatch match) {
            if (eventMatch == null) {
                Debug.LogError("eventMatch is null");
                return;
            }
            if (match == null) {
                Debug.LogError("match is null");
                return;
            }
            if (eventName == null) {
                Debug.LogError("eventName is null");
            }
            else {
                eventName.text = match.title;
            }
            if (actPoint == null) {
                Debug.LogError("actPoint is null");
            }
            else {
                actPoint.text = match.requireAct.ToString();
            }
            if (newIcon == null) {
                Debug.LogError("newIcon is null");
            }
            else {
                // The new marker shows until the match has been played at least once.
                newIcon.SetActive(!match.isPlayed);
            }
            if (clearIcon == null) {
                Debug.LogError("clearIcon is null");
            }
            else {
                clearIcon.SetActive(match.isWon);
            }
            // The reward type and id are taken from firstWinReward without a null check, so
            // match.firstWinReward must be set.
            SetGiftableObjectIcon(match.isWon, match.firstWinReward.giftableType, match.firstWinReward.giftableId);
            Item(eventMatch, match);
        }

        /// <summary>
        /// A null giftableType means the match has no first-win reward, and the parent, icon and
        /// both acquired markers then keep whatever active state they already have.
        /// </summary>
        private void SetGiftableObjectIcon(bool isWon, string giftableType, int giftableId) {
            if (giftableType == null)
                return;

            GameObject parent = giftableObjectIconParent;
            if (parent == null) {
                Debug.LogError("parent is null");
            } else {
                // A new icon is instantiated on each call, so calling InitItem twice on the same
                // row would stack icons under the parent.
                GameObject icon = GameObjectUtil.Instantiate(prefabGiftableObjectIcon, parent.transform, null);
                if (icon == null) {
                    Debug.LogError("icon is null");
                } else {
                    icon.GetComponent<GiftableObjectIcon>().Set(giftableType, giftableId, 1, false);
                    // Turns off the icon's raycast blocker so taps on the reward pass through to
                    // the row instead of stopping at the icon.
                    SetRaycastTargetOff(icon);
                    RectTransform parentRectTransform = parent.GetComponent<RectTransform>();
                    RectTransform iconRectTransform = icon.GetComponent<RectTransform>();
                    if (parentRectTransform == null) {
                        Debug.LogError("parentRectTransform is null");
                    } else if (iconRectTransform == null) {
                        Debug.LogError("iconRectTransform is null");
                    } else {
                        // Scales the icon so its rect fills the parent: a 100x80 parent and a
                        // 200x160 icon give a scale of 0.5 by 0.5, with z set to 0.
                        Vector3 localScale = new Vector3(
                            parentRectTransform.rect.width / iconRectTransform.rect.width,
                            parentRectTransform.rect.height / iconRectTransform.rect.height,
                            0);
                        icon.transform.localScale = localScale;
                        parent.SetActive(true);
                        icon.SetActive(true);
                        if (isWon) {
                            if (firstRewardAcquired == null) {
                                Debug.LogError("firstRewardAcquired is null");
                            } else {
                                firstRewardAcquired.SetActive(true);
                            }
                        } else {
                            if (firstRewardUnacquired == null) {
                                Debug.LogError("firstRewardUnacquired is null");
                            } else {
                                firstRewardUnacquired.SetActive(true);
                            }
                        }
                    }
                }
            }
        }

        private static void SetRaycastTargetOff(GameObject icon) {
            RaycastBlocker raycastBlocker = icon.GetComponentInChildren<RaycastBlocker>();
            if (raycastBlocker != null) {
                raycastBlocker.enabled = false;
            }
        }

        /// <summary>
        /// One pref string holding comma-wrapped match ids, such as ",42,57,", for matches whose
        /// victory-condition dialog has been passed.
        /// </summary>
        private static string ShowedDialog {
            get {
                return PrefUtil.GetString("AlreadyShowEventVictoryConditionDialog");
            }
            set {
                PrefUtil.SetString("AlreadyShowEventVictoryConditionDialog", value);
            }
        }

        /// <summary>
        /// Builds the list so that every id has a comma on both sides: an empty store becomes ",",
        /// then adding 42 gives ",42,", and adding 57 after that gives ",42,57,".
        /// </summary>
        private static void AddShowedDialog(string value) {
            if (IsShowedDialog(value)) {
                return;
            }
            string stored = ShowedDialog;
            if (string.IsNullOrEmpty(stored)) {
                stored = stored + ",";
            }
            stored = stored + value + ",";
            ShowedDialog = stored;
        }

        /// <summary>
        /// Wrapping the id in commas keeps partial matches out, so id 4 is not found in ",42,".
        /// </summary>
        private static bool IsShowedDialog(string id) {
            return ShowedDialog.Contains("," + id + ",");
        }

        /// <summary>
        /// The defaults (OneWin, not shown, no data) stay in force when the condition master list
        /// or the entry is missing, and in that case the match button goes straight to
        /// confirmation.
        /// </summary>
        private void Item(EventMatch eventMatch, EventMatchMatch match) {
            if (eventMatch == null) {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (match == null) {
                Debug.LogError("match is null");
                return;
            }

            VictoryCondition.Common.Type type = VictoryCondition.Common.Type.OneWin;
            bool isShow = false;
            VictoryCondition.Data data = null;

            if (Minerel.Manager.Master.EventMatchWinCondition.ObjectList == null) {
                Debug.LogError("Master.EventMatchWinCondition.ObjectList is null");
            } else {
                // The id is cast from the match's field to int for the master lookup.
                Minerel.Model.Master.EventMatchWinCondition eventMatchWinCondition = Minerel.Manager.Master.EventMatchWinCondition.Get((int)match.eventMatchWinConditionId);
                if (eventMatchWinCondition == null) {
                    Debug.LogError("victoryCondition is null");
                } else {
                    type = VictoryCondition.Common.GetType(eventMatchWinCondition.matchWinConditionId, eventMatchWinCondition.requireConditionClearStreak);
                    // When IsShow is false, no data is built, the information button is hidden and
                    // only the match button is wired.
                    isShow = VictoryCondition.Common.IsShow(type);
                    if (isShow) {
                        VictoryCondition.Common.GetDataArgument getDataArgument = new VictoryCondition.Common.GetDataArgument();
                        getDataArgument.type = type;
                        getDataArgument.matchWinConditionId = eventMatchWinCondition.matchWinConditionId;
                        getDataArgument.requireConditionClearStreak = eventMatchWinCondition.requireConditionClearStreak;
                        getDataArgument.currentWinStreak = (int)match.currentWinStreak;
                        // School name, suffix and captain are left empty here; ToDialog and
                        // TransitionToMatchConfirmation fill teamName and characterId into the
                        // same data object once the match detail arrives.
                        getDataArgument.schoolName = null;
                        getDataArgument.schoolSuffix = 0;
                        getDataArgument.characterId = 0;
                        getDataArgument.winConditionHint = eventMatchWinCondition.winConditionHint;
                        getDataArgument.userHint = eventMatchWinCondition.userHint;
                        getDataArgument.isPromotionOccurring = false;
                        data = VictoryCondition.Common.GetData(getDataArgument);
                        victoryConditionState.Show(data);
                    }
                    if (victoryConditionInformationButton == null) {
                        Debug.LogError("victoryConditionInformationButton is null");
                    } else {
                        victoryConditionInformationButton.gameObject.SetActive(isShow);
                        if (isShow) {
                            // The information button always opens the dialog, whether or not it
                            // has been seen before.
                            victoryConditionInformationButton.OnOneClick(delegate {
                                ToDialog(eventMatch, match, type, data);
                            }
                            );
                        }
                    }
                }
            }
            if (matchButton == null) {
                Debug.LogError("button is null");
            } else {
                matchButton.OnOneClick(delegate {
                    // The dialog is forced on the first tap only; once
                    // TransitionToMatchConfirmation records the match id, later taps skip it.
                    if (isShow && !IsShowedDialog(match.id.ToString())) {
                        ToDialog(eventMatch, match, type, data);
                    }
                    else {
                        TransitionToMatchConfirmation(eventMatch, match, type, data);
                    }
                }
                );
            }
        }

        /// <summary>
        /// Loads the detail and then waits on Update until isDetailLoaded is true; FirstOrDefault
        /// takes that first frame only, so the callback runs once per call.
        /// </summary>
        private void ToDialog(EventMatch eventMatch, EventMatchMatch match, VictoryCondition.Common.Type type, VictoryCondition.Data data) {
            DetailLoad(eventMatch, match);
            this.UpdateAsObservable().Where(_ => isDetailLoaded)
            .FirstOrDefault()
            .Subscribe(_ => {
                if (data != null && detail != null) {
                    // The school suffix is an index into the shared suffix table, so it must lie
                    // within that table's range.
                    data.teamName = detail.schoolName + SharedConstants.I.schoolSuffixes[detail.schoolSuffix];
                    data.characterId = GetCaptainId(detail);
                }
                VictoryConditionDialog(eventMatch, match, type, data);
            }
            );
        }

        /// <summary>
        /// With a detail already cached, this only sets the flag; otherwise it starts an
        /// EventMatchTopTask for this event and match and sets the flag in its success handler.
        /// </summary>
        private void DetailLoad(EventMatch eventMatch, EventMatchMatch match) {
            if (detail == null) {
                EventMatchTopTask eventMatchTopTask = new EventMatchTopTask(eventMatch.id.ToString(), match.id.ToString());
                if (eventMatchTopTask == null) {
                    Debug.LogError("task is null.");
                } else {
                    NetworkManager.TaskListInfo taskListInfo = new NetworkManager.TaskListInfo(eventMatchTopTask);
                    if (taskListInfo == null) {
                        Debug.LogError("taskinfo is null.");
                    } else {
                        taskListInfo.OnSuccess += delegate {
                            // The flag is set before the null check, so waiters proceed even when
                            // the server returned no detail, and they must handle a null detail
                            // themselves.
                            isDetailLoaded = true;
                            if (eventMatchTopTask.MatchDetail == null) {
                                Debug.LogError("task.MatchDetail is null.");
                            }
                            detail = eventMatchTopTask.MatchDetail;
                        };
                        PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
                    }
                }
            }
            else {
                isDetailLoaded = true;
            }
        }

        private void VictoryConditionDialog(EventMatch eventMatch, EventMatchMatch match, VictoryCondition.Common.Type type, VictoryCondition.Data data) {
            if (eventMatch == null) {
                Debug.LogError("eventMatch is null");
                return;
            }
            if (match == null) {
                Debug.LogError("match is null");
                return;
            }
            // The captain's character id is turned into the character id whose assets are
            // downloaded, and the dialog opens only after that download succeeds.
            int idx = Awakening.GetUpperLimitAwakeningCharacterId(data.characterId);
            List<int> captainIds = new List<int>();
            captainIds.Add(idx);
            AssetBundleManager.DownloadCharacterAssetsByCharacterIds(captainIds, delegate {
                Minerel.GUI.DialogBase<MatchVictoryConditionDialog, VictoryCondition.Data, bool>.OpenAsObservable(data).Subscribe(delegate (bool isNext) {
                    // A true result from the dialog continues to match confirmation; any other
                    // result leaves the list screen as it is.
                    if (isNext) {
                        TransitionToMatchConfirmation(eventMatch, match, type, data);
                    }
                }
                );
            }, delegate (Exception e) {
                // On download failure, the dialog is not opened and the character id is logged
                // with the exception.
                Debug.LogError("キャプテンキャラクターが存在しない？, characterId: " + data.characterId);
                Debug.LogException(e);
            }, LoadingScreen.ScreenType.Transparent);
        }

        /// <summary>
        /// The order of checks matters: character capacity first, then act points, and only then
        /// the network wait, so a blocked player triggers no detail request.
        /// </summary>
        private void TransitionToMatchConfirmation(EventMatch eventMatch, EventMatchMatch match, VictoryCondition.Common.Type type, VictoryCondition.Data data) {
            if (eventMatch == null) {
                Debug.LogError("eventMatch is null");
                return;
            }
            if (match == null) {
                Debug.LogError("match is null");
                return;
            }

            // With the character store full, the capacity warning dialog opens and the transition
            // ends.
            if (!Player.Character.CanGetCharacter(Player.User.Get.user.characterCapacity)) {
                DialogBase<CharacterCapacityWarningDialog>.Open();
                return;
            }

            // The act cost is charged only when willConsumeAct is set: requireAct 10 gives 10 with
            // the flag on and 0 with it off.
            int act = (int)(match.willConsumeAct ? match.requireAct : 0u);
            if (MatchNotEnoughAct.NotEnoughAct(act)) {
                return;
            }

            DetailLoad(eventMatch, match);
            this.UpdateAsObservable().Where(_ => isDetailLoaded)
            .FirstOrDefault()
            .Subscribe(_ => {
                // Without details there is no opponent to confirm, so the transition stops here.
                if (detail == null) {
                    Debug.LogError("detail is null");
                    return;
                }
                // Records the match as passed before the scene change, so the match button skips
                // the dialog from now on.
                AddShowedDialog(match.id.ToString());
                if (data != null && detail != null) {
                    data.teamName = detail.schoolName + SharedConstants.I.schoolSuffixes[detail.schoolSuffix];
                    data.characterId = GetCaptainId(detail);
                }
                MatchConfirmationUser opponentMatchConfirmationUser = detail.GetOpponentMatchConfirmationUser();

                MatchConfirmationScene.Argument match_confirmation = new MatchConfirmationScene.Argument();
                match_confirmation.opponent = opponentMatchConfirmationUser;
                match_confirmation.stadiumId = detail.stadiumId;
                match_confirmation.weather = detail.weather;
                match_confirmation.actPoint = act;
                match_confirmation.victoryConditionType = type;
                match_confirmation.victoryConditionState = data != null ? data.conditionState : null;
                match_confirmation.matchType = MatchCommon.MatchType.EventMatch;
                // The argument is filled with fixed event-match values: the weak slot, with no
                // promotion and no youth rank limit.
                match_confirmation.slot = Slot.Weak;
                match_confirmation.isPromotionOccurring = false;
                match_confirmation.isPromotionMatch = false;
                match_confirmation.isYouthRankUpperLimit = false;
                // The event id is passed as a nullable uint, while the match id and the event's
                // total point are copied as they are.
                match_confirmation.eventId = new uint?(eventMatch.id);
                match_confirmation.eventMatchId = match.id;
                match_confirmation.eventTotalEvaluationPoint = eventMatch.totalPoint;
                Minerel.GUI.SceneBase<MatchConfirmationScene, MatchConfirmationScene.Argument>.ChangeScene(match_confirmation, Minerel.GUI.SceneOption.None);
            }
            );
        }

        /// <summary>
        /// Returns 0 when the detail, order or character list is missing or no character matches
        /// the captain; callers get 0 rather than null.
        /// </summary>
        private int GetCaptainId(EventMatchDetail detail) {
            int characterid = 0;
            if (detail == null) {
                Debug.LogError("detail is null");
            } else if (detail.order == null) {
                Debug.LogError("detail.order is null");
            } else if (detail.order.characters == null) {
                Debug.LogError("detail.order.characters is null");
            } else {
                // Matches on the order entry id, not on characterId: with entries id 5 (character
                // 1001) and id 7 (character 1002) and captainId 7, the result is 1002.
                EnemyCharacter eventMatchDetailCharactor = detail.order.characters.FirstOrDefault(chara => chara.id == detail.order.captainId);
                if (eventMatchDetailCharactor == null) {
                    Debug.LogError("character is null. キャプテンキャラクターが存在しない？ captainId: " + detail.order.captainId);
                } else {
                    characterid = eventMatchDetailCharactor.characterId;
                }
            }
            return characterid;
        }
    }
}
