/*
 * Lets the player spend a fixed number of excess cards on stat buttons before a levelup, and
 * previews the stats that would result. Show stores the argument, works out the character's
 * fielder and pitcher statuses now and at the estimated level, and sets up the button panel. Start
 * wires the buttons and a per-frame observable, which redraws the preview whenever the selection
 * changes, but only after Show has set props and levelup. OK passes the selection, converted by
 * ToParam, to the start callback only when exactly excessCardCount cards are chosen. Hide clears
 * the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// Dialog whose argument type is Argument and whose result type parameter is int.
    /// </summary>
    public class ExcessConfirmDialog : DialogBase<ExcessConfirmDialog, ExcessConfirmDialog.Argument, int>
    {
        public class Argument
        {
            public Character baseCharacter;
            public int estimateLevel;
            public int excessCardCount;
            public Action<Dictionary<string, int>> start;
        }

        public class LevelupStatus
        {
            public FielderStatus beforeFielder;
            public FielderStatus afterFielder;
            public PitcherStatus beforePitcher;
            public PitcherStatus afterPitcher;
        }

        [SerializeField]
        OmniButton okOmniButton;
        [SerializeField]
        Button okButton;
        [SerializeField]
        Button cancelButton;
        [SerializeField]
        Button clearButton;
        [SerializeField]
        Text description;
        [SerializeField]
        Text excessCount;
        [SerializeField]
        LevelupResultStatus resultStatuses;
        [SerializeField]
        ExcessConfirmDialogButtons editing;

        /// <summary>
        /// Filled by Show. Holds the statuses before the level change and at the estimated level;
        /// AfterFielder and AfterPitcher add excess bonuses on top of the "after" values.
        /// </summary>
        LevelupStatus levelup;
        /// <summary>
        /// Null until Show runs, so the update observable skips frames until then.
        /// </summary>
        Argument props;

        public void Start()
        {
            // Starts with an empty selection, so the first preview shows no excess bonuses.
            editing.Clear();

            cancelButton.OnOneClick(Close);
            clearButton.OnOneClick(() => editing.Clear());
            okButton.OnOneClick(() =>
            {
                // The dialog closes either way; the callback fires only when the selection count
                // matches exactly.
                if (CanSubmit())
                {
                    props.start(editing.selected.ToParam());
                }
                Close();
            });

            //条件が変わるごとにアップデート
            this
                .UpdateAsObservable()
                .Select(_ => editing.selected)
                .Where(a => a != null && props != null && levelup != null)
                .DistinctUntilChanged()
                .Subscribe(_ => UpdateUi());

            // Runs after the buttons and the observable are wired, so a selection change made
            // during the button panel's start-up is still picked up by the next frame's update.
            editing.Start();
        }

        public static void Show(Character baseCharacter, int estimateLevel, int excessCardCount, Action<Dictionary<string, int>> action)
        {
            Open(new Argument
            {
                baseCharacter = baseCharacter,
                estimateLevel = estimateLevel,
                excessCardCount = excessCardCount,
                start = action
            });
        }

        public override void Show(Argument arg)
        {
            props = arg;

            var c = props.baseCharacter;
            // The "after" statuses are taken at estimateLevel, so the preview shows level gain
            // plus excess gain.
            levelup = new LevelupStatus
            {
                beforeFielder = c.FielderStatus,
                afterFielder = c.GetFielderStatusLevelAt(arg.estimateLevel),
                beforePitcher = c.PitcherStatus,
                afterPitcher = c.GetPitcherStatusLevelAt(arg.estimateLevel),
            };

            editing.SetActivePitcherExcessButtons(c.IsPitcher());
            // Shows the buttons using the character's current excesses and the per-point
            // increments from its master data.
            editing.ShowButtons(c.Excesses, c.CharacterMaster.CharacterExcess);
        }

        public override void Hide()
        {
            // Clears the selection so that reopening the dialog does not keep earlier picks.
            editing.Clear();
            base.Hide();
        }

        void UpdateUi()
        {
            okOmniButton.SwitchToggle(CanSubmit());
            // Shows how many cards are left to assign. For example, with 3 cards and 1 selected,
            // it shows 2.
            description.text = string.Format(Localize.I.Get("LevelUpCanExceedCount"), props.excessCardCount - editing.selected.Count());
            var master = props.baseCharacter.CharacterMaster.CharacterExcess;
            {
                resultStatuses.AfterFielder(levelup.beforeFielder, AfterFielder(editing.selected, master));
                resultStatuses.TogglePitcherStatus(props.baseCharacter.IsPitcher());
                if (props.baseCharacter.IsPitcher())
                {
                    resultStatuses.AfterPitcher(levelup.beforePitcher, AfterPitcher(editing.selected, master));
                }

                var excesses = props.baseCharacter.Excesses;
                // The displayed total is the character's existing excess count plus the pending
                // selection.
                excessCount.text = string.Format(Localize.I.Get("LevelUpCurrentExceedCount"), excesses.Show(excesses.Count() + editing.selected.Count()));
                editing.ShowCurrentExcesses();

                // Passes false once the exact count is reached and true before that, so the
                // buttons' toggle state follows whether submitting is possible.
                editing.ToggleFielderExcessButtons(!CanSubmit());
                if (props.baseCharacter.IsPitcher())
                {
                    editing.TogglePitcherExcessButtons(!CanSubmit());
                }
                Debug.Log("Excesses Count :" + excesses.Count() + editing.selected.Count());
            }
        }

        /// <summary>
        /// Each selected count is multiplied by the master's per-point increment and added to the
        /// level-adjusted stat. For example, an after-level meet of 40, with 2 meet selected and
        /// master.meet of 3, gives 46.
        /// </summary>
        FielderStatus AfterFielder(Excesses selectedCount, Model.Master.CharacterExcess master)
        {
            var n = new FielderStatus();
            var f = levelup.afterFielder;
            n.meet = f.meet + (selectedCount.meet * master.meet);
            n.power = f.power + (selectedCount.power * master.power);
            n.agility = f.agility + (selectedCount.agility * master.agility);
            n.defence = f.defence + (selectedCount.defence * master.defence);
            return n;
        }

        /// <summary>
        /// Same rule as AfterFielder, for the three pitcher stats.
        /// </summary>
        PitcherStatus AfterPitcher(Excesses selectedCount, Model.Master.CharacterExcess master)
        {
            var n = new PitcherStatus();
            var p = levelup.afterPitcher;
            n.ballSpeed = p.ballSpeed + (selectedCount.ballSpeed * master.ballSpeed);
            n.accuracy = p.accuracy + (selectedCount.accuracy * master.accuracy);
            n.stamina = p.stamina + (selectedCount.stamina * master.stamina);
            return n;
        }

        /// <summary>
        /// Needs exact equality, so selecting fewer or more cards than excessCardCount both give
        /// false.
        /// </summary>
        bool CanSubmit()
        {
            return props.excessCardCount == editing.selected.Count();
        }
    }
}
