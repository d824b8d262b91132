/*
 * Lists what a gacha can give, grouped by rarity, with per-character odds. Open fetches the lineup
 * over the network and then opens the dialog with it, or shows an error dialog. Show uses the
 * plain view when the lineup has no fixed-character set, and the tabbed view otherwise; in tab
 * mode, two button pairs switch between the normal odds and the fixed-character odds. Every redraw
 * clears the three rarity lists, writes the rarity odds text, and adds one row per character with
 * alternating backgrounds. The currentMode field steers every helper to either the view or the tab
 * widget set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
    /// <summary>
    /// ガチャ獲得ラインナップダイアログ
    /// </summary>
    public class GachaLineupDialog : DialogBase<GachaLineupDialog, GachaLineupDialog.Argument, int>
    {
        #region Argument
        /// <summary>
        /// Carries data from Open to Show: the gacha for the title and the fetched lineup.
        /// </summary>
        public class Argument
        {
            public Gacha gacha;
            public GachaLineup lineup;
        }
        #endregion

        #region Inner class
        /// <summary>
        /// root shows or hides a whole rarity section; characterList is the parent that rows are
        /// placed under.
        /// </summary>
        [Serializable]
        private struct GachaLineupCharacters
        {
            public GameObject root;
            public GameObject characterList;
        }

        enum Mode
        {
            View,
            Tab
        }

        [Serializable]
        struct ViewMode
        {
            [SerializeField] public GameObject view;
            [SerializeField] public ScrollRect scrollRect;
            [SerializeField] public Text rarityProbability;
            [SerializeField] public GachaLineupCharacters ssrCharacters;
            [SerializeField] public GachaLineupCharacters srCharacters;
            [SerializeField] public GachaLineupCharacters rCharacters;
        }

        [Serializable]
        struct TabMode
        {
            [SerializeField] public GameObject tab;
            [SerializeField] public ScrollRect scrollRect;
            [SerializeField] public Text rarityProbability;
            [SerializeField] public GachaLineupCharacters ssrCharacters;
            [SerializeField] public GachaLineupCharacters srCharacters;
            [SerializeField] public GachaLineupCharacters rCharacters;

            [SerializeField] public Button [] proportionButton;
            [SerializeField] public Button [] definitionButton;

            /// <summary>
            /// True while the fixed-character tab is selected. UpdateCharacterList reads it to
            /// choose which odds to show.
            /// </summary>
            public bool isDisplayFixedCharacters;
        }
        #endregion

        Mode currentMode;

        #region SerializeField
        [SerializeField] Text title;
        [SerializeField] GameObject GachaLineupCharacterPrefab;

        [SerializeField] ViewMode view;
        [SerializeField] TabMode tab;
        #endregion

        Argument argument;

        /// <summary>
        /// ガチャ獲得ラインナップダイアログを開く
        /// </summary>
        /// <param name="gacha">ガチャ</param>
        public static void Open(Gacha gacha)
        {
            // The task and its callbacks are built before Connect. The dialog opens only from
            // OnSuccess, once task.GachaLineup has been read.
            var task = new GachasLineupTask(new string[] { gacha.id.ToString() });
            var info = new NetworkManager.TaskListInfo(task);

            info.OnSuccess += () =>
            {
                Argument arg = new Argument();
                arg.gacha = gacha;
                arg.lineup = task.GachaLineup;
                DialogBase<GachaLineupDialog, Argument>.Open(arg);
            };

            info.OnError += (response) =>
            {
                // On failure, an OK dialog titled with the gacha name shows the response's error
                // message.
                DialogUtil.showOkDialog(String.Format(NonMonoSingleton<Localize>.I.Get("GachaLineupDialogTitleFormat"), gacha.title), response.errorMessage, null, NonMonoSingleton<Localize>.I.Get("Confirm"), true, false);
            };
            PersistentSingleton<NetworkManager>.I.Connect(info);
        }

        public override void Show(Argument arg)
        {
            argument = arg;
            // A lineup with no fixCharacters has only one set of odds, so no tabs are needed.
            currentMode = arg.lineup.fixCharacters == null ? Mode.View : Mode.Tab;
            view.view.SetActive(currentMode == Mode.View);
            tab.tab.SetActive(currentMode == Mode.Tab);

            if (currentMode == Mode.Tab)
            {
                // Tab mode always starts on the normal odds, whichever tab was chosen before.
                tab.isDisplayFixedCharacters = false;
                SetTabMode();
            }

            this.title.text = String.Format(NonMonoSingleton<Localize>.I.Get("GachaLineupDialogTitleFormat"), arg.gacha.title);

            // Every section starts visible; SetCharacters then hides any section with no
            // characters.
            SetActiveCharactersRoot(true);
            DestroyCharactersList();
            UpdateCharacterList(argument.gacha, argument.lineup);
        }

        private void SetTabMode()
        {
            // In each button array, index 0 takes the clicks. SetActiveTabButton shows index 0 for
            // the tab that is not current and index 1 for the current tab.
            SetActiveTabButton(false);
            // The proportion tab shows the normal odds: it clears the flag, then rebuilds the
            // lists.
            tab.proportionButton[0].OnOneClick(() =>
            {
                SetActiveTabButton(false);
                DestroyCharactersList();
                UpdateCharacterList(argument.gacha, argument.lineup);
            });

            // The definition tab shows the fixed-character odds: it sets the flag, then rebuilds
            // the lists.
            tab.definitionButton[0].OnOneClick(() =>
            {
                SetActiveTabButton(true);
                DestroyCharactersList();
                UpdateCharacterList(argument.gacha, argument.lineup);
            });
        }

        private void SetActiveCharactersRoot(bool isActive)
        {
            switch (currentMode)
            {
                case Mode.View:
                    view.ssrCharacters.root.SetActive(isActive);
                    view.srCharacters.root.SetActive(isActive);
                    view.rCharacters.root.SetActive(isActive);
                    break;

                case Mode.Tab:
                    tab.ssrCharacters.root.SetActive(isActive);
                    tab.srCharacters.root.SetActive(isActive);
                    tab.rCharacters.root.SetActive(isActive);
                    break;
            }
        }

        private void UpdateCharacterList(Gacha gacha, GachaLineup lineup)
        {
            switch (currentMode)
            {
                case Mode.View:
                    {
                        view.rarityProbability.text = GetRarityProbabilityText(lineup.rarities);
                        SetCharacters(view.ssrCharacters, lineup.ssRareCharacters);
                        SetCharacters(view.srCharacters, lineup.sRareCharacters);
                        SetCharacters(view.rCharacters, lineup.rareCharacters);
                    }
                    break;

                case Mode.Tab:
                    if (tab.isDisplayFixedCharacters)
                    {
                        // The fixed-character set has its own rarity odds and its own three
                        // character lists.
                        tab.rarityProbability.text = GetRarityProbabilityText(lineup.fixCharacters.rarities);
                        SetCharacters(tab.ssrCharacters, lineup.fixCharacters.ssRareCharacters);
                        SetCharacters(tab.srCharacters, lineup.fixCharacters.sRareCharacters);
                        SetCharacters(tab.rCharacters, lineup.fixCharacters.rareCharacters);
                    }
                    else
                    {
                        tab.rarityProbability.text = GetRarityProbabilityText(lineup.rarities);
                        SetCharacters(tab.ssrCharacters, lineup.ssRareCharacters);
                        SetCharacters(tab.srCharacters, lineup.sRareCharacters);
                        SetCharacters(tab.rCharacters, lineup.rareCharacters);
                    }
                    break;
            }
        }


        private void DestroyCharactersList()
        {
            switch (currentMode)
            {
                case Mode.View:
                    {
                        GameObjectUtil.DestroyChild(view.ssrCharacters.characterList.transform);
                        GameObjectUtil.DestroyChild(view.srCharacters.characterList.transform);
                        GameObjectUtil.DestroyChild(view.rCharacters.characterList.transform);
                    }
                    break;

                case Mode.Tab:
                    GameObjectUtil.DestroyChild(tab.ssrCharacters.characterList.transform);
                    GameObjectUtil.DestroyChild(tab.srCharacters.characterList.transform);
                    GameObjectUtil.DestroyChild(tab.rCharacters.characterList.transform);
                    break;
            }
        }

        private string GetRarityProbabilityText(Dictionary<string, float> probabilityDictionary)
        {
            List<string> probabilityList = new List<string>();

            // Entries are ordered by the upper-cased key parsed as a RarityEnum value, in
            // descending enum order. A key that is not an enum name makes Enum.Parse throw.
            var q = from  item in probabilityDictionary
                     orderby Enum.Parse(typeof(Minerel.Model.RarityEnum), item.Key.ToUpper()) descending
                     select item;
            foreach (var item in q)
            {
                // Pads after the rarity name to line up the percentages with (6 - length) * 2
                // spaces. For example, "ssr" gets 6 spaces and "r" gets 10.
                probabilityList.Add(String.Format("{0}{1}{2}%", item.Key.ToUpper(), new String(' ', (6 - item.Key.Length) * 2), item.Value.ToString()));
            }
            // The joined lines, one per rarity, fill the localized format's placeholder.
            return String.Format(NonMonoSingleton<Localize>.I.Get("RarityProbabilitiesFormat"), string.Join("\n", probabilityList.ToArray()));
        }

        private void SetCharacters(GachaLineupCharacters characters, List<GachaCharacterProbability> probabilities)
        {
            // Clears the list again, so this method works even when the caller has not cleared it.
            GameObjectUtil.DestroyChild(characters.characterList.transform);
            // An empty rarity hides its whole section.
            characters.root.SetActive(probabilities.Count > 0);
            if (probabilities.Count > 0)
            {
                // Starts true so the first row gets a background and the rows alternate after it:
                // rows 1, 3 and 5 have it, rows 2 and 4 do not.
                Boolean backgroundIsShow = true;
                foreach (GachaCharacterProbability character in probabilities)
                {
                    GameObject characterListItem = UnityEngine.Object.Instantiate(GachaLineupCharacterPrefab);
                    characterListItem.SetActive(true);
                    characterListItem.GetComponent<GachaLineupCharacterListItem>().SetGachaCharacterProbability(character, backgroundIsShow);
                    backgroundIsShow = !backgroundIsShow;
                    // Passing false keeps the prefab's local layout instead of its world position.
                    characterListItem.transform.SetParent(characters.characterList.transform, false);
                }
            }
        }

        public override void Hide()
        {
            // Both lists go back to the top (1 is top), so the next opening starts at the first
            // rows whichever mode was used.
            view.scrollRect.verticalNormalizedPosition = 1.0f;
            tab.scrollRect.verticalNormalizedPosition = 1.0f;
        }

        private void SetActiveTabButton(Boolean isDisplayFixedCharacters)
        {
            // The plain view has no tabs, so the call does nothing there.
            if (currentMode != Mode.Tab)
            {
                return;
            }

            tab.isDisplayFixedCharacters = isDisplayFixedCharacters;
            tab.proportionButton[0].gameObject.SetActive(tab.isDisplayFixedCharacters);
            tab.proportionButton[1].gameObject.SetActive(!tab.isDisplayFixedCharacters);
            tab.definitionButton[0].gameObject.SetActive(!tab.isDisplayFixedCharacters);
            tab.definitionButton[1].gameObject.SetActive(tab.isDisplayFixedCharacters);
        }
    }
}
