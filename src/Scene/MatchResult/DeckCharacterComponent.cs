/*
 * Lays out the player team on the result screen and animates their experience gain.
 * AnimateExperienceGaining creates one slot prefab per starter and bench member at the matching
 * dummy anchor, starts each slot's LevelupGuage, and starts a looping sound effect. A 100 ms poll
 * then calls IsDeckMemberJobCompleted, which reads every gauge's IsCompleted, and stops the sound
 * once all are done. SkipDeckMemberAnimation forces every gauge to finish, so the next poll ends
 * the sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene.MatchResult
{
    public class DeckCharacterComponent : MonoBehaviour
    {
        /// <summary>
        /// Highest valid index into gameObjectDeckMembersDummy, checked by
        /// SetDeckMemberDummyActive.
        /// </summary>
        const int DeckMemberDummyIndexMax = 11;
        const string MatchResultDeckCharacterPrefabPath = "Prefabs/Match/MatchResultDeckCharacter";
        [SerializeField] private GameObject gameObjectDeck = null;
        [SerializeField] private GameObject[] gameObjectDeckMembersDummy = null;
        /// <summary>
        /// Slots created so far, in placement order. The list is null until
        /// AnimateExperienceGaining runs, and the completion check treats that as done.
        /// </summary>
        private List<GameObject> gameObjectDeckMembers;

        // for SE
        private IDisposable seMonitor;

        public void ShowDeckMember(bool value)
        {
            this.gameObjectDeck.SetActive(value);
        }

        public void AnimateExperienceGaining(int experienceGained)
        {
            // A fresh list on each call, so later checks see only the slots from this run.
            this.gameObjectDeckMembers = new List<GameObject>();

            // スタメン
            PlayerTeam team = PlayerTeamController.GetInstance().Get;
            if (team == null)
            {
                Debug.LogError("team data not found. [AnimateExperienceGaining]");
                return;
            }

            List<TeamCharacter> startingMembers = team.order.GetStartingMembers();
            if (startingMembers == null)
            {
                Debug.LogError("starting member data not found. [AnimateExperienceGaining]");
                return;
            }

            // One slot index is shared by starters and bench, so bench members continue right
            // after the last starter.
            int index = 0;
            foreach (TeamCharacter startingMember in startingMembers)
            {
                Debug.Log("starting member:" + startingMember.Character.characterId);
                this.InstantiateDeckCharacter(index, startingMember.Character, experienceGained);
                index++;
            }

            // Dummies 9 to 11 are shown as placeholders, and each bench member below hides the
            // dummy under its own slot. Example: two bench members after nine starters take
            // indices 9 and 10, so only dummy 11 stays visible.
            this.SetDeckMemberDummyActive(9, true);
            this.SetDeckMemberDummyActive(10, true);
            this.SetDeckMemberDummyActive(DeckMemberDummyIndexMax, true);

            // 控え
            List<TeamCharacter> benchMembers = team.order.GetBenchMembers();
            if (benchMembers != null)
            {
                foreach (TeamCharacter benchMember in benchMembers)
                {
                    Debug.Log("bench member:" + benchMember.Character.characterId);
                    this.InstantiateDeckCharacter(index, benchMember.Character, experienceGained);
                    this.SetDeckMemberDummyActive(index, false);
                    index++;
                }
            }

            // SE
            PersistentSingleton<AudioManager>.I.PlaySeWithLoopAndFade("se_097", false);
            // ロジックの監視
            this.seMonitor = Observable.Interval(TimeSpan.FromMilliseconds(100.0f))
                .Subscribe(routine =>
                    {
                        if (this.IsDeckMemberJobCompleted())
                        {
                            if (this.seMonitor != null)
                            {
                                this.seMonitor.Dispose();
                                this.seMonitor = null;
                            }
                            PersistentSingleton<AudioManager>.I.StopSe();
                        }
                    }
                )
                .AddTo(this);
        }

        /// <summary>
        /// Loads the slot prefab, parents it under the deck, moves it to the dummy at index, and
        /// starts its gauge with Initialize before Execute, because Initialize resets IsCompleted
        /// and the bar that Execute may complete at once. If the load or instantiate fails, nothing
        /// is added, so the slot is not tracked.
        /// </summary>
        private void InstantiateDeckCharacter(int index, Character character, int experienceGained)
        {
            GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(MatchResultDeckCharacterPrefabPath);
            if (prefab == null)
            {
                Debug.LogError("character prefab not found. [" + MatchResultDeckCharacterPrefabPath + "]");
                return;
            }

            // instantiate
            GameObject go = GameObjectUtil.Instantiate(prefab, this.gameObjectDeck.transform);
            if (go == null)
            {
                Debug.LogError("instantiating failure. [InstantiateDeckCharacter]");
                return;
            }

            // set position
            go.transform.position = this.gameObjectDeckMembersDummy[index].transform.position;

            // set value
            DeckCharacter deckCharacter = go.GetComponent<DeckCharacter>();
            if (deckCharacter != null)
            {
                deckCharacter.SetThumbnail(character);
                deckCharacter.LevelupGuage.Initialize();
                deckCharacter.LevelupGuage.Execute(character, experienceGained);
            }

            // 状態保持
            this.gameObjectDeckMembers.Add(go);
        }

        private void SetDeckMemberDummyActive(int index, bool value)
        {
            if (index < 0 || index > DeckMemberDummyIndexMax)
            {
                Debug.LogError("the index is out of range.[ShowBenchMemberEmpty]");
                return;
            }

            this.gameObjectDeckMembersDummy[index].SetActive(value);
        }

        /// <summary>
        /// Requires AnimateExperienceGaining to have built the member list. Each gauge's Finish
        /// jumps to its final level and marks it complete.
        /// </summary>
        public void SkipDeckMemberAnimation()
        {
            foreach (GameObject deckMember in this.gameObjectDeckMembers)
            {
                deckMember.GetComponentInChildren<LevelupGuage>().Finish();
            }
        }

        public bool IsDeckMemberJobCompleted()
        {
            // A hidden deck counts as done, so hiding the deck lets the poll stop the sound on its
            // next tick.
            if (!this.gameObjectDeck.activeSelf || this.gameObjectDeckMembers == null)
            {
                return true;
            }

            foreach (GameObject deckMember in this.gameObjectDeckMembers)
            {
                if (deckMember.GetComponentInChildren<LevelupGuage>().IsCompleted == false)
                {
                    return false;
                }
            }

            return true;
        }

    }
}
